/*
 * A project start for the new-project wizard that needs no template, price lists, forest import or
 * custom pages. Its one initialization step adds a fresh McdaModel to the project.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Mcda;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ValueModel;

namespace Teldevex.Galrivik.ApplicationLayer.PlanBeslut.ProjectHandling
{
	/// <summary>
	/// PlanBeslut's own project start: a project holding a new multi-criteria model.
	/// </summary>
	public class PlanEvalStart : IProjectStart
	{
		/// <summary>
		/// A blank 32×32 bitmap serves as the icon.
		/// </summary>
		public Image TemplateIcon { get; } = new Bitmap(32, 32);
		public string Name => "PlanEval";
		public string Description => "PlanEval: evaluate forest plans by criteria and stakeholders' weights.";
		public bool OverwritePricelists => false;
		public bool HasCustomPages => false;
		public bool LoadFromTemplate => false;
		public bool ShowPricelistPage => false;
		public bool ShowImportForestPage => false;
		public ICollection<ICustomPage> GetCustomPages(IProject project) => new ICustomPage[0];
		public IEnumerable<Pricelist> GetDefaultPricelists() => Enumerable.Empty<Pricelist>();
		/// <summary>
		/// Each call adds another new McdaModel item to the given project.
		/// </summary>
		public void DoCustomInitialization(IProject project) => project.AddItem(new McdaModel());
	}
}
