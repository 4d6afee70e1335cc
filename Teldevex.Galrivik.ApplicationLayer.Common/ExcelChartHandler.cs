using System;
using System.Linq;
using System.Reflection;
using ZedGraph;

namespace Teldevex.Galrivik.ApplicationLayer.Common
{
	/// <summary>
	/// Opens a diagram in Excel, driven by late-bound COM: the pane's curves go to a new sheet (a row
	/// per x value, a column per curve) and a chart of the sheet is added to it.
	/// </summary>
	public static class ExcelChartHandler
	{
		// Excel's chart types: clustered columns, stacked columns, lines with markers.
		private const int ColumnClustered = 51, ColumnStacked = 52, LineMarkers = 65;

		public static void OpenChartInExcel(GraphPane pane)
		{
			Type type = Type.GetTypeFromProgID("Excel.Application");
			if (type == null)
				throw new InvalidOperationException("Microsoft Excel is not installed.");
			object excel = Activator.CreateInstance(type);
			object sheet = get(get(call(get(excel, "Workbooks"), "Add"), "Worksheets"), "Item", 1);
			var xs = pane.CurveList.SelectMany(c => Enumerable.Range(0, c.Points.Count).Select(i => c.Points[i].X)).Distinct().OrderBy(x => x).ToList();
			// A text axis (class diagrams) labels x = 0, 1, ... The corner cell stays empty, so that
			// Excel takes the first column for the categories.
			string[] labels = pane.XAxis.Type == AxisType.Text ? pane.XAxis.Scale.TextLabels : null;
			for (int r = 0; r < xs.Count; r++)
				set(get(sheet, "Cells", r + 2, 1), labels != null && xs[r] >= 0 && xs[r] < labels.Length ? labels[(int)xs[r]] : (object)xs[r]);
			for (int c = 0; c < pane.CurveList.Count; c++)
			{
				var curve = pane.CurveList[c];
				set(get(sheet, "Cells", 1, c + 2), curve.Label.Text);
				// A curve with two points at an x (before and after a treatment) shows the last.
				for (int i = 0; i < curve.Points.Count; i++)
					set(get(sheet, "Cells", xs.IndexOf(curve.Points[i].X) + 2, c + 2), curve.Points[i].Y);
			}
			bool bars = pane.CurveList.Count > 0 && pane.CurveList[0].IsBar;
			object chart = get(call(get(sheet, "Shapes"), "AddChart", bars ? (pane.BarSettings.Type == BarType.Stack ? ColumnStacked : ColumnClustered) : LineMarkers), "Chart");
			call(chart, "SetSourceData", get(sheet, "UsedRange"));
			set(chart, "HasTitle", true);
			set(get(chart, "ChartTitle"), "Text", pane.Title.Text);
			set(excel, "Visible", true);
		}

		private static object get(object o, string name, params object[] args) => o.GetType().InvokeMember(name, BindingFlags.GetProperty, null, o, args);

		private static void set(object range, object value) => set(range, "Value2", value);

		private static void set(object o, string name, object value) => o.GetType().InvokeMember(name, BindingFlags.SetProperty, null, o, new[] { value });

		private static object call(object o, string name, params object[] args) => o.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, o, args);
	}
}
