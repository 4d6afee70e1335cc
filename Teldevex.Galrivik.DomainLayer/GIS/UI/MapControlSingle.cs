// Stand-in: the GIS result map; it draws each treatment unit of the analysis area as a square of its
// area, shaded by its volume (m³/ha) at the end of the last simulation of the result type.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.RegionalFramework;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.UI;
using Teldevex.Galrivik.DomainLayer.ResultHandling;

namespace Teldevex.Galrivik.DomainLayer.GIS.UI
{
	public class MapControlSingle : ProjectPage
	{
		private readonly ResultType _resultType;

		public MapControlSingle(ResultType resultType)
		{
			_resultType = resultType;
			DoubleBuffered = true;
			BackColor = Color.White;
		}

		public bool SimulationTypeIsSelectable { get; set; }

		/// <summary>
		/// The units drawn with their hectares and final volume per hectare.
		/// </summary>
		public List<Tuple<string, double, double>> Units { get; private set; } = new List<Tuple<string, double, double>>();

		public override void RefreshPage()
		{
			var simulation = LastSimulation(Project, _resultType);
			Units = simulation == null ? new List<Tuple<string, double, double>>() : Service<InitialStateManager>.Get().TreatmentUnits.Select(u =>
			{
				var results = simulation.Results.Where(r => r.TreatmentUnitId == u.Id).ToList();
				int last = results.Count == 0 ? 0 : results.Max(r => r.Period);
				return Tuple.Create(u.Id, u.Hectares, results.Where(r => r.Period == last).Sum(r => r.Volume));
			}).ToList();
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Units.Count == 0)
			{
				e.Graphics.DrawString("No simulation results in the analysis area.", Font, Brushes.Black, 10, 10);
				return;
			}
			double max = Math.Max(1, Units.Max(u => u.Item3));
			double scale = Math.Min(Width, Height) / 2.0 / Math.Sqrt(Math.Max(1e-6, Units.Max(u => u.Item2)));
			float x = 10, y = 10, rowHeight = 0;
			foreach (var unit in Units)
			{
				float side = (float)Math.Max(40, Math.Sqrt(unit.Item2) * scale);
				if (x + side > Width - 10 && x > 10)
				{
					x = 10;
					y += rowHeight + 10;
					rowHeight = 0;
				}
				int shade = (int)(230 - 180 * unit.Item3 / max);
				using (var brush = new SolidBrush(Color.FromArgb(shade, 230 - (230 - shade) / 3, shade)))
					e.Graphics.FillRectangle(brush, x, y, side, side);
				e.Graphics.DrawRectangle(Pens.Black, x, y, side, side);
				e.Graphics.DrawString($"{unit.Item1}\n{unit.Item3:0} m³/ha", Font, Brushes.Black, x + 3, y + 3);
				x += side + 10;
				rowHeight = Math.Max(rowHeight, side);
			}
		}
	}
}
