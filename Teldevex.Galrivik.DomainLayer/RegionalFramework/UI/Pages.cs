/*
 * Pages of the active project. Each ProjectPage takes the active project when it is built and
 * listens to its PropertyChanged. It calls RefreshPage on load and on every change, so a change
 * made on one page, such as a settings edit, a new simulation or a deletion, refreshes every open
 * page. The initial-state page lists InitialStateManager's units with their key figures and buffer
 * zones, and the settings page edits RegionalSettings and runs the simulation. The report page
 * multiplies a simulation's per-hectare results by unit hectares to get totals per period, shown
 * as a table and a ZedGraph diagram. The results page shows the units of the simulation selected
 * in its ResultListControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.HabitatModel;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.StandReports;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.UI
{
	/// <summary>
	/// A page of the active project: RefreshPage runs when it loads and whenever the project changes.
	/// </summary>
	public abstract class ProjectPage : UserControl
	{
		protected ProjectPage()
		{
			// The project is fixed at construction. A page built while no project is active keeps
			// a null Project, and its RefreshPage then shows nothing or returns.
			Project = Service<BaseLayer.Projects.IProjectService>.Get().ActiveProject as Project;
			if (Project != null)
				Project.PropertyChanged += projectChanged;
		}

		protected Project Project { get; }

		public abstract void RefreshPage();

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			RefreshPage();
		}

		/// <summary>
		/// Unsubscribing keeps the project from calling RefreshPage on a disposed page.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (Project != null)
				Project.PropertyChanged -= projectChanged;
			base.Dispose(disposing);
		}

		private void projectChanged(object sender, PropertyChangedEventArgs e) => RefreshPage();

		/// <summary>
		/// Read-only grid with no new-row line and no row headers; columns size to their cells.
		/// </summary>
		protected internal static DataGridView NewGrid() =>
			new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };

		/// <summary>
		/// Columns are cleared and rebuilt on every fill, each with the same string as name and
		/// header. Doubles are rounded to one decimal for display (12.36 shows 12.4), and other
		/// values, null included, pass through unchanged.
		/// </summary>
		protected static void Fill(DataGridView grid, string[] columns, object[][] rows)
		{
			grid.Rows.Clear();
			grid.Columns.Clear();
			foreach (var c in columns)
				grid.Columns.Add(c, c);
			foreach (var row in rows)
				grid.Rows.Add(row.Select(v => v is double d ? Math.Round(d, 1) : v).ToArray());
		}

		/// <summary>
		/// The simulation of that type stored last in the project, or null.
		/// </summary>
		public static Simulation LastSimulation(Project project, ResultType type) =>
			project?.GetItem<ResultStore>()?.Simulations.LastOrDefault(s => s.ResultType == type);
	}

	/// <summary>
	/// The analysis area's treatment units with their key figures, at the inventory year or, once
	/// grown, at the start year; Buffer zones computes the hectares near each unit's edge.
	/// </summary>
	public class InitialStateContainerControl : ProjectPage
	{
		/// <summary>
		/// Shared manager; its Project can differ from this page's, and RefreshPage checks for
		/// that.
		/// </summary>
		private readonly InitialStateManager _manager;
		private readonly DataGridView _grid = NewGrid();
		private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 22 };
		/// <summary>
		/// Buffer width in metres: 20 at first, at most 1000.
		/// </summary>
		private readonly NumericUpDown _width = new NumericUpDown { Maximum = 1000, Value = 20 };

		public InitialStateContainerControl(InitialStateManager manager)
		{
			_manager = manager;
			var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
			var buffer = new Button { Text = "Buffer zones", AutoSize = true };
			// The NumericUpDown's decimal value is converted to double for the calculation.
			buffer.Click += (s, e) => CalculateBufferZones((double)_width.Value);
			bar.Controls.AddRange(new Control[] { new Label { Text = "Buffer width (m):", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, _width, buffer });
			Controls.Add(_grid);
			Controls.Add(bar);
			Controls.Add(_title);
		}

		public event EventHandler OnNewBufferZoneResults;

		public DataGridView Grid => _grid;

		/// <summary>
		/// Stores the buffer zone of every unit of the analysis area and raises OnNewBufferZoneResults.
		/// </summary>
		public void CalculateBufferZones(double width)
		{
			if (Project == null)
				return;
			// BufferZone treats a unit as a square. For example, 1 ha gives a 100 m side, a 20 m
			// width leaves a 60 m inner square of 0.36 ha, and the buffer zone is 0.64 ha.
			var result = new BufferZoneResult { Width = width, Values = _manager.TreatmentUnits.Select(u => new UnitValue { TreatmentUnitId = u.Id, Value = RegionalSimulator.BufferZone(u, width) }).ToList() };
			// Replace removes any earlier BufferZoneResult, so the project holds one. The event's
			// sender is the new result.
			RegionalSimulator.Replace(Project, result);
			OnNewBufferZoneResults?.Invoke(result, EventArgs.Empty);
		}

		public override void RefreshPage()
		{
			// When the manager points at another project or at none, the page is left as it is.
			if (Project == null || _manager.Project != Project)
				return;
			// Units come grown to the start year wherever the StartYearSimulation has them, and as
			// inventoried otherwise.
			var units = _manager.TreatmentUnits.ToList();
			var buffer = Project.GetItem<BufferZoneResult>();
			// The title says "Start" once a StartYearSimulation exists, and "Inventory" before
			// that.
			_title.Text = $"{(Project.GetItem<StartYearSimulation>() == null ? "Inventory" : "Start")} year {_manager.Year}: {units.Count} treatment units, "
				+ $"{units.Sum(u => u.Hectares):0.#} ha, {units.Sum(u => KeyFigures.Volume(u) * u.Hectares):0} m³";
			// Mean age is weighted by stems: 200 stems aged 40 and 100 stems aged 70 give (8000 +
			// 7000) / 300 = 50. A unit with no stems shows 0. The buffer cell is null when there
			// is no result or no value for the unit.
			Fill(_grid, new[] { "Unit", "Hectares", "Stems/ha", "Basal area m²/ha", "Volume m³/ha", "Volume m³", "Mean age", "Buffer zone ha" },
				units.Select(u => new object[]
				{
					u.Id, u.Hectares, u.Trees.Sum(t => t.Stems), u.Trees.Sum(KeyFigures.BasalArea), KeyFigures.Volume(u), KeyFigures.Volume(u) * u.Hectares,
					u.Trees.Sum(t => t.Stems) > 0 ? u.Trees.Sum(t => t.Age * t.Stems) / u.Trees.Sum(t => t.Stems) : 0,
					buffer?.Values.FirstOrDefault(v => v.TreatmentUnitId == u.Id)?.Value
				}).ToArray());
		}
	}

	/// <summary>
	/// The project's simulation settings, editable; Generate runs the regional simulation with them.
	/// </summary>
	public class SettingsContainerControl : ProjectPage
	{
		private readonly UpdateStatus _updateStatus;
		private readonly ToolStripProgressBar _progressBar;
		private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.NoSort };

		public SettingsContainerControl(UpdateStatus updateStatus, ToolStripProgressBar progressBar)
		{
			_updateStatus = updateStatus;
			_progressBar = progressBar;
			// Each edit goes through Project.NotifyChanged with the property's name, which
			// refreshes every open ProjectPage.
			_grid.PropertyValueChanged += (s, e) => Project.NotifyChanged(_grid.SelectedObject, e.ChangedItem.PropertyDescriptor.Name);
			var generate = new Button { Text = "Generate", Dock = DockStyle.Bottom };
			generate.Click += (s, e) => Generate();
			Controls.Add(_grid);
			Controls.Add(generate);
		}

		public RegionalSettings Settings => _grid.SelectedObject as RegionalSettings;

		public void Generate()
		{
			// The progress bar is reset before the command reports progress through _updateStatus.
			_progressBar.Value = 0;
			// The simulation runs within this call, and the command adds its result to the
			// project's ResultStore.
			new RegionalSimulationCommand(_updateStatus).Do();
		}

		public override void RefreshPage()
		{
			// The settings object is set only once. Later refreshes keep the same object, and
			// RegionalSettings.Of adds one to the project if it has none.
			if (Project != null && _grid.SelectedObject == null)
				_grid.SelectedObject = RegionalSettings.Of(Project);
		}
	}

}

namespace Teldevex.Galrivik.DomainLayer.ReportHandling.UI
{
	using RegionalFramework.UI;

	/// <summary>
	/// Tables and Diagrams: a simulation's volume per species class, total volume and harvest (m³) of
	/// the simulated units per period, with the Monte Carlo spread, as a table and a diagram.
	/// </summary>
	public class ReportContainerControl : ProjectPage
	{
		/// <summary>
		/// Selecting an entry calls show for that simulation.
		/// </summary>
		private readonly ComboBox _simulations = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
		private readonly DataGridView _grid = NewGrid();
		private readonly ZedGraphControl _graph = new ZedGraphControl { Dock = DockStyle.Fill };

		/// <summary>
		/// When showResults is false, the list stays empty and the page shows "No simulation".
		/// </summary>
		public ReportContainerControl(bool showResults)
		{
			ShowResults = showResults;
			_grid.Dock = DockStyle.Top;
			_grid.Height = 200;
			_simulations.SelectedIndexChanged += (s, e) => show(_simulations.SelectedItem as Simulation);
			Controls.Add(_graph);
			Controls.Add(new Splitter { Dock = DockStyle.Top });
			Controls.Add(_grid);
			Controls.Add(_simulations);
		}

		public bool ShowSimulationTypeControl { get; set; }
		public bool ShowResults { get; set; }
		public bool IncludeOptimization { get; set; }

		public DataGridView Grid => _grid;
		public GraphPane Pane => _graph.GraphPane;

		public override void RefreshPage()
		{
			// Only simulations of type tResultSimulation are listed.
			var sims = ShowResults ? Project?.GetItem<ResultStore>()?.Simulations.Where(s => s.ResultType == ResultType.tResultSimulation).ToArray() ?? new Simulation[0] : new Simulation[0];
			_simulations.Items.Clear();
			_simulations.Items.AddRange(sims);
			// Items were just cleared, so setting the newest index raises SelectedIndexChanged,
			// which runs show.
			if (sims.Length > 0)
				_simulations.SelectedIndex = sims.Length - 1;
			else
				show(null);
		}

		private void show(Simulation simulation)
		{
			var pane = _graph.GraphPane;
			pane.CurveList.Clear();
			pane.Title.Text = simulation == null ? "No simulation" : simulation.Name;
			pane.XAxis.Title.Text = "Year";
			pane.YAxis.Title.Text = "m³";
			if (simulation == null || Project == null)
			{
				Fill(_grid, new string[0], new object[0][]);
				_graph.Invalidate();
				return;
			}
			// Results hold per-hectare values keyed by unit id. Every result's unit must be among
			// the forest's units, since the dictionary lookup in sum has no fallback.
			var hectares = Project.GetItem<ForestData>().TreatmentUnits.ToDictionary(u => u.Id, u => u.Hectares);
			var classes = SpeciesClassControlTable.Of(Project).Classes;
			var monteCarlo = Project.GetItem<MonteCarloResult>();
			var periods = simulation.Results.GroupBy(r => r.Period).OrderBy(g => g.Key).ToList();
			// Year = StartYear + period × PeriodLength. With a start of 2024 and 5-year periods,
			// period 3 gives 2039.
			double[] years = periods.Select(g => (double)simulation.StartYear + g.Key * simulation.PeriodLength).ToArray();
			// For each period, sums value × unit hectares over the results that pass the filter,
			// which turns per-hectare figures into m³ for the area.
			Func<Func<PeriodResult, bool>, Func<PeriodResult, double>, double[]> sum = (which, value) =>
				periods.Select(g => g.Where(which).Sum(r => value(r) * hectares[r.TreatmentUnitId])).ToArray();
			// One series per species class, counting results whose species group belongs to that
			// class.
			var byClass = classes.Select(c => sum(r => c.Species.Contains(r.SpeciesGroup), r => r.Volume)).ToList();
			double[] total = sum(r => true, r => r.Volume), harvest = sum(r => true, r => r.Harvest);
			// The Monte Carlo spread is used only when its period count matches this simulation's,
			// so a result computed with other settings is left out rather than misaligned.
			var mc = monteCarlo?.Periods.Count == periods.Count ? monteCarlo.Periods : null;

			var columns = new[] { "Period", "Year" }.Concat(classes.Select(c => c.Name + " m³")).Concat(new[] { "Total m³", "Harvest m³" });
			if (mc != null)
				columns = columns.Concat(new[] { "Monte Carlo mean m³", "min m³", "max m³" });
			// Each row holds period, year, volume per class, total, harvest and, when present, the
			// Monte Carlo mean, min and max.
			Fill(_grid, columns.ToArray(), periods.Select((g, i) => new object[] { g.Key, (int)years[i] }.Concat(byClass.Select(v => (object)v[i]))
				.Concat(new object[] { total[i], harvest[i] }).Concat(mc == null ? new object[0] : new object[] { mc[i].Mean, mc[i].Min, mc[i].Max }).ToArray()).ToArray());

			// Filling the grid can show the page and select the simulation again, which runs show
			// once more inside this call; clearing here keeps each curve once.
			pane.CurveList.Clear();
			// A class whose volume is zero in every period is left out of the diagram but stays in
			// the table.
			for (int c = 0; c < classes.Count; c++)
				if (byClass[c].Any(v => v > 0))
					pane.AddCurve(classes[c].Name, years, byClass[c], classes[c].DrawingColor, SymbolType.Circle);
			pane.AddCurve("Total", years, total, Color.Black, SymbolType.Square);
			// Harvest is drawn as bars at the same years as the curves.
			pane.AddBar("Harvest", years, harvest, Color.SaddleBrown);
			if (mc != null)
			{
				pane.AddCurve("Monte Carlo min", years, mc.Select(p => p.Min).ToArray(), Color.Gray, SymbolType.None).Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
				pane.AddCurve("Monte Carlo max", years, mc.Select(p => p.Max).ToArray(), Color.Gray, SymbolType.None).Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
			}
			// AxisChange rescales the axes to the new curves before Invalidate repaints.
			_graph.AxisChange();
			_graph.Invalidate();
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.ResultHandling.UI
{
	using RegionalFramework;
	using RegionalFramework.UI;

	/// <summary>
	/// The stored results: the list of simulations and, on its own tab, the treatment units of the
	/// selected one (volume per period, harvest and habitat value).
	/// </summary>
	public class ResultsContainerControl : ProjectPage
	{
		private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
		/// <summary>
		/// This tab is in the control only while ShowAllTreatmentUnitsTab is true.
		/// </summary>
		private readonly TabPage _unitsTab = new TabPage("All treatment units");
		private readonly DataGridView _units = NewGrid();

		public ResultsContainerControl()
		{
			var list = new TabPage("Simulations");
			list.Controls.Add(ResultListControl);
			ResultListControl.Dock = DockStyle.Fill;
			// Changing the selected simulation refreshes this page's units grid.
			ResultListControl.SelectionChanged += (s, e) => RefreshPage();
			_unitsTab.Controls.Add(_units);
			_tabs.TabPages.Add(list);
			Controls.Add(_tabs);
		}

		public ResultListControl ResultListControl { get; } = new ResultListControl();

		public DataGridView UnitsGrid => _units;

		public bool ShowAllTreatmentUnitsTab
		{
			get => _tabs.TabPages.Contains(_unitsTab);
			set
			{
				// Adding only when absent keeps the tab from appearing twice.
				if (value && !ShowAllTreatmentUnitsTab)
					_tabs.TabPages.Add(_unitsTab);
				else if (!value)
					_tabs.TabPages.Remove(_unitsTab);
			}
		}

		public override void RefreshPage()
		{
			// SelectedSimulation falls back to the list's last simulation when no row is current.
			var simulation = ResultListControl.SelectedSimulation;
			if (simulation == null || Project == null)
			{
				Fill(_units, new string[0], new object[0][]);
				return;
			}
			var habitat = Project.GetItem<HabitatResult>();
			var periods = simulation.Results.Select(r => r.Period).Distinct().OrderBy(p => p).ToList();
			// Lists the forest's units that have results in this simulation. Their values stay per
			// hectare and are not multiplied by area.
			var units = Project.GetItem<ForestData>().TreatmentUnits.Where(u => simulation.Results.Any(r => r.TreatmentUnitId == u.Id));
			Fill(_units, new[] { "Unit", "Hectares" }.Concat(periods.Select(p => $"{simulation.StartYear + p * simulation.PeriodLength} m³/ha")).Concat(new[] { "Harvest m³/ha", "Habitat value" }).ToArray(),
				units.Select(u =>
				{
					var results = simulation.Results.Where(r => r.TreatmentUnitId == u.Id).ToList();
					// Each period column sums the unit's volume per hectare over species groups.
					// Harvest is summed over all periods and groups, and the habitat cell is null
					// without a value.
					return new object[] { u.Id, u.Hectares }.Concat(periods.Select(p => (object)results.Where(r => r.Period == p).Sum(r => r.Volume)))
						.Concat(new object[] { results.Sum(r => r.Harvest), habitat?.Values.FirstOrDefault(v => v.TreatmentUnitId == u.Id)?.Value }).ToArray();
				}).ToArray());
		}
	}

	/// <summary>
	/// The project's simulations of ResultType with their start and end volume and harvest (m³);
	/// the toolbar deletes the selected one.
	/// </summary>
	public class ResultListControl : ProjectPage
	{
		private readonly DataGridView _grid = NewGrid();
		private readonly ToolStrip _toolbar = new ToolStrip { Visible = false };
		private readonly ComboBox _type = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(ResultType)), Visible = false };
		/// <summary>
		/// Simulations in grid row order; SelectedSimulation maps a row index into this array.
		/// </summary>
		private Simulation[] _shown = new Simulation[0];
		private Guid? _treatmentUnitGuid;

		public ResultListControl()
		{
			_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_grid.MultiSelect = false;
			// Forwards grid selection changes, which ResultsContainerControl uses to refresh.
			_grid.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
			_toolbar.Items.Add("Delete", null, (s, e) => DeleteSelected());
			_toolbar.Items.Add("View selected row", null, (s, e) => viewSelectedRow());
			// The chosen type is stored in ResultType and filters the list on the next
			// RefreshPage.
			_type.SelectedIndexChanged += (s, e) => ResultType = (ResultType)_type.SelectedItem;
			Controls.Add(_grid);
			Controls.Add(_type);
			Controls.Add(_toolbar);
		}

		public event EventHandler SelectionChanged;

		/// <summary>
		/// Raised by the toolbar's View selected row with the selected simulation.
		/// </summary>
		public event EventHandler<ResultHeaderEventArgs> ViewSelectedRow;

		public class ResultHeaderEventArgs : EventArgs
		{
			public ResultHeaderEventArgs(IList<object> resultHeaders) => ResultHeaders = resultHeaders;
			public IList<object> ResultHeaders { get; }
		}

		/// <summary>
		/// Shows only the simulations of this treatment unit (null: of all).
		/// </summary>
		public Guid? TreatmentUnitGuid
		{
			get => _treatmentUnitGuid;
			set
			{
				_treatmentUnitGuid = value;
				RefreshPage();
			}
		}

		public bool UseOptimizationsAsSimulations { get; set; }
		public ResultType ResultType { get; set; }
		public bool ShowToolbar { get => _toolbar.Visible; set => _toolbar.Visible = value; }
		public bool ShowSimulationTypeControl { get => _type.Visible; set => _type.Visible = value; }
		public bool ShowResultTypes { get => ShowSimulationTypeControl; set => ShowSimulationTypeControl = value; }

		public DataGridView Grid => _grid;

		public Simulation SelectedSimulation =>
			_grid.CurrentRow != null && _grid.CurrentRow.Index < _shown.Length ? _shown[_grid.CurrentRow.Index] : _shown.LastOrDefault();

		private void viewSelectedRow()
		{
			var simulation = SelectedSimulation;
			// With no selection, the event carries an empty list.
			ViewSelectedRow?.Invoke(this, new ResultHeaderEventArgs(simulation == null ? new object[0] : new object[] { simulation }));
		}

		public void DeleteSelected()
		{
			var simulation = SelectedSimulation;
			if (simulation == null)
				return;
			var store = Project.GetItem<ResultStore>();
			store.Simulations.Remove(simulation);
			// NotifyChanged raises PropertyChanged, which refreshes this list and every other open
			// ProjectPage.
			Project.NotifyChanged(store, nameof(ResultStore.Simulations));
		}

		public override void RefreshPage()
		{
			// Keeps simulations of the chosen ResultType and, when TreatmentUnitGuid is set, only
			// those for that unit.
			_shown = Project?.GetItem<ResultStore>()?.Simulations.Where(s => s.ResultType == ResultType && (TreatmentUnitGuid == null || s.TreatmentUnitGuid == TreatmentUnitGuid)).ToArray() ?? new Simulation[0];
			var hectares = Project?.GetItem<ForestData>()?.TreatmentUnits.ToDictionary(u => u.Id, u => u.Hectares);
			Fill(_grid, new[] { "Simulation", "Start year", "Periods", "Units", "Volume at start m³", "Volume at end m³", "Harvest m³" },
				_shown.Select(s =>
				{
					// Number of the last period. A simulation without results gives 0.
					double last = s.Results.Count == 0 ? 0 : s.Results.Max(r => r.Period);
					// Per-hectare values times unit hectares. A unit the forest no longer has
					// counts as 0 ha.
					Func<Func<PeriodResult, bool>, Func<PeriodResult, double>, double> sum = (w, v) => s.Results.Where(w).Sum(r => v(r) * (hectares.TryGetValue(r.TreatmentUnitId, out double ha) ? ha : 0));
					return new object[] { s.Name, s.StartYear, last, s.Results.Select(r => r.TreatmentUnitId).Distinct().Count(),
						sum(r => r.Period == 0, r => r.Volume), sum(r => r.Period == last, r => r.Volume), sum(r => true, r => r.Harvest) };
				}).ToArray());
			// Makes the newest row current, which matches SelectedSimulation's fallback to the
			// last simulation.
			if (_shown.Length > 0 && _grid.Rows.Count > 0)
				_grid.CurrentCell = _grid.Rows[_grid.Rows.Count - 1].Cells[0];
		}
	}
}
