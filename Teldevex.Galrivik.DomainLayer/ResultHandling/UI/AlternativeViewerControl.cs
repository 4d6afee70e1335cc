using System;
using System.Linq;
using System.Windows.Forms;

namespace Teldevex.Galrivik.DomainLayer.ResultHandling.UI
{
	/// <summary>
	/// One treatment unit's periods of a simulation: the volume after the treatments, the harvest
	/// (m³/ha) and the thinnings; a tool strip above for the page's buttons.
	/// </summary>
	public class AlternativeViewerControl : UserControl
	{
		private readonly DataGridView _grid = RegionalFramework.UI.ProjectPage.NewGrid();

		public AlternativeViewerControl()
		{
			foreach (var column in new[] { "Period", "Volume m³/ha", "Harvest m³/ha", "Thinning %" })
				_grid.Columns.Add(column, column);
			Controls.Add(_grid);
			Controls.Add(Toolstrip);
		}

		public ToolStrip Toolstrip { get; } = new ToolStrip();

		public DataGridView Grid => _grid;

		/// <summary>
		/// Shows the unit's periods of the simulation, from the first period given on.
		/// </summary>
		public void LoadAlternative(Simulation simulation, Guid treatmentUnitGuid, int firstPeriod)
		{
			_grid.Rows.Clear();
			if (simulation.TreatmentUnitGuid != treatmentUnitGuid)
				return;
			foreach (var period in simulation.Results.GroupBy(r => r.Period).Where(p => p.Key >= firstPeriod).OrderBy(p => p.Key))
				_grid.Rows.Add(period.Key, period.Sum(r => r.Volume).ToString("F1"), period.Sum(r => r.Harvest).ToString("F1"),
					string.Join(", ", simulation.Treatments.Where(t => t.Period == period.Key).Select(t => (t.Share * 100).ToString("F0"))));
		}
	}
}
