using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework
{
	/// <summary>
	/// The initial state of the active project's analysis area.
	/// </summary>
	public class InitialStateManager : IService
	{
		public IProject Project { get; private set; }
		public AnalysisArea AnalysisArea { get; private set; }

		public void SetProject(IProject project)
		{
			Project = project;
			AnalysisArea = project == null ? null : AnalysisArea.Of(project);
		}

		/// <summary>
		/// The analysis area's treatment units, as grown to the start year when they have been.
		/// </summary>
		public IEnumerable<TreatmentUnit> TreatmentUnits
		{
			get
			{
				var grown = Project?.GetItem<StartYearSimulation>();
				return (AnalysisArea?.TreatmentUnits ?? Enumerable.Empty<TreatmentUnit>())
					.Select(u => grown?.TreatmentUnits.FirstOrDefault(g => g.Id == u.Id) ?? u);
			}
		}

		/// <summary>
		/// The year TreatmentUnits describe.
		/// </summary>
		public int Year => Project?.GetItem<StartYearSimulation>()?.Year ?? RegionalSettings.Of(Project).InventoryYear;

		public void Activate()
		{
		}

		public void Deactivate() => SetProject(null);
	}
}
