/*
 * Defines how a start of the new-project wizard describes itself and what it adds, and provides
 * the plain blank start. In the wizard, ShowPricelistPage and ShowImportForestPage decide which
 * standard steps follow GetCustomPages' own steps. DoCustomInitialization runs after every step
 * has saved. A custom page shows its Control, reports input problems through IsValid and writes
 * its input into the project in Save.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.ValueModel;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard
{
	/// <summary>
	/// A way to start a new project, offered by the new-project wizard.
	/// </summary>
	public interface IProjectStart
	{
		Image TemplateIcon { get; }
		string Name { get; }
		string Description { get; }
		bool OverwritePricelists { get; }
		bool HasCustomPages { get; }
		bool LoadFromTemplate { get; }
		bool ShowPricelistPage { get; }
		bool ShowImportForestPage { get; }
		ICollection<ICustomPage> GetCustomPages(IProject project);
		IEnumerable<Pricelist> GetDefaultPricelists();
		void DoCustomInitialization(IProject project);
	}

	/// <summary>
	/// A page of the new-project wizard; Save writes its input into the new project.
	/// </summary>
	public interface ICustomPage
	{
		Control Control { get; }
		string Subtitle { get; }
		/// <summary>
		/// Returning false with a message makes the wizard show the message and stay on the page.
		/// </summary>
		bool IsValid(out string error);
		void Save(IProject project);
	}

	public class BlankProjectStart : IProjectStart
	{
		/// <summary>
		/// A blank 32 by 32 bitmap.
		/// </summary>
		public Image TemplateIcon { get; } = new Bitmap(32, 32);
		public string Name => "Blank project";
		public string Description => "An empty project. Import its forest now or leave it empty.";
		public bool OverwritePricelists => false;
		public bool HasCustomPages => false;
		public bool LoadFromTemplate => false;
		public bool ShowPricelistPage => true;
		public bool ShowImportForestPage => true;
		/// <summary>
		/// With no custom pages, the wizard offers only the price-list and import-forest steps.
		/// </summary>
		public ICollection<ICustomPage> GetCustomPages(IProject project) => new ICustomPage[0];
		public IEnumerable<Pricelist> GetDefaultPricelists() => Enumerable.Empty<Pricelist>();

		public void DoCustomInitialization(IProject project)
		{
		}
	}
}
