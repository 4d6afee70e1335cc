using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.Projects;

namespace Teldevex.Galrivik.DomainLayer.Forest
{
	/// <summary>
	/// The part of the project's forest under analysis: the treatment units of the selected areas.
	/// </summary>
	public class AnalysisArea : IProjectItem
	{
		[XmlIgnore]
		public IProject Project { get; set; }

		public List<Guid> SelectedAreas { get; set; } = new List<Guid>();

		/// <summary>
		/// The number of periods (period 0 included) a treatment unit is stepped through.
		/// </summary>
		public int MaxPeriods { get; set; } = 10;

		public bool ForestDbValid => Project?.GetItem<ForestData>()?.IsValid == true;

		public IEnumerable<TreatmentUnit> TreatmentUnits
		{
			get
			{
				var forest = Project?.GetItem<ForestData>();
				if (forest == null)
					return Enumerable.Empty<TreatmentUnit>();
				var ids = new HashSet<string>(forest.Areas.Where(a => SelectedAreas.Contains(a.Id)).SelectMany(a => a.TreatmentUnitIds));
				return forest.TreatmentUnits.Where(u => ids.Contains(u.Id));
			}
		}

		/// <summary>
		/// The number of treatment units in the analysis area, counting no further than max.
		/// </summary>
		public int GetTreatmentUnitCount(int max) => TreatmentUnits.Take(max).Count();

		/// <summary>
		/// The project's analysis area, added to it if it has none.
		/// </summary>
		public static AnalysisArea Of(IProject project)
		{
			var area = project.GetItem<AnalysisArea>();
			if (area == null)
				project.AddItem(area = new AnalysisArea());
			return area;
		}
	}
}
