/*
 * Drives StandVis end to end through its WinForms UI. Each test gets a fresh service setup, a
 * shown MainForm, and a standwise project imported from the Forest text into its own temp folder.
 * Menus, toolbars and dialog buttons are found by their visible text, and results are read back
 * from the table grid, the ZedGraph panes and the written files. Modal dialogs are answered
 * through dialog<T>, which hooks Application.Idle while the click is blocked. The static services,
 * the column list, the clipboard and the working folder are shared, and the assembly disables test
 * parallelization.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teldevex.Galrivik.ApplicationLayer.StandVis;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram;
using Teldevex.Galrivik.ApplicationLayer.StandVis.ProjectHandling;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Table;
using Teldevex.Galrivik.ApplicationLayer.StandVis.UI;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.Forest.UI;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling.UI;
using Teldevex.Galrivik.DomainLayer.Diagram;
using Xunit;
using ZedGraph;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StandVis.Tests
{
	// U1 holds 100 pines of 20 cm and 20 m a hectare (31.416 m³/ha) on 0.04 ha, U2 spruces. A period is
	// 5 years of 1.5 % growth of diameter and height, so the volume grows by 1.015^15 a period.
	public partial class JobTests : IDisposable
	{
		/// <summary>
		/// A unit line holds the id, North and the area in hectares. Each tree line after it holds
		/// species, stems a hectare, diameter in cm, height in m and age, the same fields the saved
		/// tree list's header names.
		/// </summary>
		internal const string Forest = "unit;U1;North;0.04\ntree;Pine;100;20;20;60\ntree;Birch;50;10;10;30\nunit;U2;North;0.02\ntree;Spruce;200;20;20;50\n";
		/// <summary>
		/// Volume a hectare is π·(d/2)²·stems·height·0.5, with d in metres. For pines that is
		/// π·0.01·100·20·0.5 ≈ 31.416, for birches π·0.0025·50·10·0.5 ≈ 1.963, together 33.379
		/// m³/ha.
		/// </summary>
		private const double PineVolume = Math.PI * 0.01 * 100 * 20 * 0.5, BirchVolume = Math.PI * 0.0025 * 50 * 10 * 0.5;
		/// <summary>
		/// About 1.2502, the factor that each period step multiplies a volume by.
		/// </summary>
		private static readonly double PeriodGrowth = Math.Pow(1.015, 15);
		/// <summary>
		/// The Guid makes a folder of its own for each test instance, and Dispose deletes it with
		/// everything in it.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "standvis-tests-" + Guid.NewGuid().ToString("N"));
		private readonly MainForm _form;
		private readonly Project _project;

		/// <summary>
		/// The steps run in order. Services are started before the form exists. Show and DoEvents
		/// let the form handle its pending messages before the wizard runs. The table columns are
		/// set last: volume before treatment, stems after treatment, and removed stems.
		/// </summary>
		public JobTests()
		{
			Directory.CreateDirectory(_dir);
			startServices();
			_form = new MainForm();
			_form.Show();
			Application.DoEvents();
			_project = newProject(_form, file("forest.txt", Forest));
			setColumns(column(typeof(StandData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT), column(typeof(StandData), "NoOfStems", TreatmentUnitResultType.AFTER_TREATMENT),
				column(typeof(ThinningData), "RemovedStems", TreatmentUnitResultType.TREATMENT));
		}

		public void Dispose()
		{
			_form.Dispose();
			Directory.Delete(_dir, true);
		}

		// The service setup of StandVisMain.Main.
		internal static void startServices()
		{
			// Called again for each test instance, by this constructor and by RuleTests.
			ControlTableManager.LoadControlTables();
			ControlTableManager.AddControlTable(typeof(SpeciesClassControlTable));
			ServiceManager.Instance.LoadServices();
			PluginLoader.GeneratePluginTypesDict();
			ServiceManager.Instance.GetService<IForestService>().IncludeInNewProjects = true;
			var results = ServiceManager.Instance.GetService<IResultService>();
			results.IncludeInNewProjects = false;
			results.AddToProjectsWhenMissing = true;
			ServiceManager.Instance.AddService(new StandWiseDiagramManager());
			ServiceManager.Instance.ActivateServices();
		}

		/// <summary>
		/// Walks the project wizard. The standwise start must be preselected and Next must succeed.
		/// The ImportForestPage then gets the forest file, and Finish must succeed before the
		/// wizard's project is returned.
		/// </summary>
		private static Project newProject(MainForm form, string forestFile)
		{
			var wizard = form.CreateProjectWizard();
			Assert.IsType<StandwiseStart>(wizard.SelectedStart);
			Assert.True(wizard.Next());
			wizard.Pages.OfType<ImportForestPage>().Single().FileName = forestFile;
			Assert.True(wizard.Finish());
			return wizard.Project;
		}

		private string file(string name, string text)
		{
			string path = Path.Combine(_dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// GetProperty returns null for a name the type lacks, and that null is passed on to
		/// ColumnHandler.
		/// </summary>
		internal static ColumnHandler column(Type type, string property, TreatmentUnitResultType phase, Teldevex.Galrivik.DomainLayer.CommonForestModels.SpeciesGroupCode? species = null) =>
			new ColumnHandler(type.GetProperty(property), species, phase);

		// The table's columns, as the column dialog leaves them.
		internal static void setColumns(params ColumnHandler[] columns)
		{
			// Clears and refills the returned list in place. Nothing is assigned back or written
			// to the store here.
			var list = ColumnManager.LoadColumnsFromStore();
			list.Clear();
			list.AddRange(columns);
		}

		/// <summary>
		/// A direct child of type T is preferred. Otherwise each child's subtree is searched in
		/// order, depth first, and the result is null if nothing matches.
		/// </summary>
		internal static T find<T>(Control parent) where T : Control =>
			parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(find<T>).FirstOrDefault(c => c != null);

		/// <summary>
		/// Compares texts with '&amp;' mnemonics removed and descends depth first into the
		/// drop-downs of menu items. The result is null when no item matches, so click then throws
		/// on PerformClick.
		/// </summary>
		private static ToolStripItem item(ToolStripItemCollection items, string text) =>
			items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text.Replace("&", "") == text)
				?? items.OfType<ToolStripMenuItem>().Select(i => item(i.DropDownItems, text)).FirstOrDefault(i => i != null);

		private void click(string text) => item(_form.MainMenuStrip.Items, text).PerformClick();

		private string status => find<StatusStrip>(_form).Items[0].Text;

		/// <summary>
		/// Reads the table's private _treatmentManager and returns its TreatmentUnit, or null when
		/// the field holds no TreatmentManager.
		/// </summary>
		private TreatmentUnit unit => ((TableViewControl)find<TableViewControl>(_form)).GetType().GetField("_treatmentManager", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(find<TableViewControl>(_form)) is Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling.TreatmentManager m ? m.TreatmentUnit : null;

		private void choose(string unitId)
		{
			var tree = find<ProjectAreaControl>(_form).Tree;
			// Only second-level nodes of the project tree are searched, and Single requires the
			// unit id to occur once. DoEvents then handles pending messages before the test reads
			// the pages.
			tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == unitId);
			Application.DoEvents();
		}

		private static DataGridView grid(Control page) => find<GalrivikDataGridView>(page);

		// The table's value of the variable in the period, null for an empty cell or no such period.
		internal static double? cell(Control table, string variable, int period)
		{
			var g = grid(table);
			var column = g.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.HeaderText == "Period " + period);
			// The variable is matched against the second cell of each row, and Single throws when
			// that row is missing or repeated.
			var row = g.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == variable);
			// Cells are parsed with the current culture. Before the first Next period there is no
			// "Period 1" column, so period 1 gives null.
			return column == null || string.IsNullOrEmpty((string)row.Cells[column.Index].Value) ? (double?)null : double.Parse((string)row.Cells[column.Index].Value, CultureInfo.CurrentCulture);
		}

		private double? cell(string variable, int period) => cell(find<TableViewControl>(_form), variable, period);

		// Runs click; the first dialog of type T that shows is handed to answer. True if one showed.
		internal static bool dialog<T>(Action click, Action<T> answer) where T : Form
		{
			bool shown = false;
			EventHandler idle = null;
			// A modal dialog's message loop raises Application.Idle, so this handler runs while
			// click is still blocked in ShowDialog.
			idle = (s, e) =>
			{
				var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !(f is MainForm));
				if (form == null)
					return;
				// Unhooking before answer runs keeps the handler from handling the same dialog
				// twice. It also lets a dialog<T> call nested in answer hook its own handler.
				Application.Idle -= idle;
				shown = true;
				answer(form);
			};
			Application.Idle += idle;
			try
			{
				click();
			}
			finally
			{
				// Runs when no dialog showed, so the handler can't fire later, in another test.
				Application.Idle -= idle;
			}
			return shown;
		}

		/// <summary>
		/// Climbs from the first child control to its form, then searches every descendant of the
		/// form. The match is a Button whose text, without '&amp;', equals text, and First throws
		/// when there is none.
		/// </summary>
		private static void press(Control form, string text) =>
			find<Control>(form).FindForm().Controls.Cast<Control>().SelectMany(all).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();

		/// <summary>
		/// The control itself first, then all its descendants, depth first.
		/// </summary>
		private static IEnumerable<Control> all(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));

		[Fact]
		public void NewStandwiseProjectOpensItsPagesAndMergesTheTableMenu()
		{
			var tabs = find<TabControl>(_form);
			Assert.Equal(new[] { "Start", "Table", "Saved simulations", "3D view" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
			Assert.Equal("Table", tabs.SelectedTab.Text);
			Assert.NotNull(item(_form.MainMenuStrip.Items, "Copy table"));
			Assert.True(item(_form.MainMenuStrip.Items, "Table").Visible);
			// Invokes MainForm's private GetProjectStarts to check both project starts and their
			// order.
			Assert.Equal(new[] { "Standwise", "Blank project" }, ((IEnumerable<IProjectStart>)typeof(MainForm).GetMethod("GetProjectStarts", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, null)).Select(s => s.Name));

			// A treatment needs a unit.
			click("Next period");
			Assert.Equal("Choose a treatment unit in the Area Selection window.", status);
		}

		[Fact]
		public void ChoosingAUnitShowsItAndNextPeriodThinAndBackChangeTheTable()
		{
			choose("U1");
			// Period 0 shows 33.379 at one decimal, 33.4. Period 1 has no column yet.
			Assert.Equal(Math.Round(PineVolume + BirchVolume, 1), cell("Volume BEFORE_TREATMENT", 0));
			Assert.Null(cell("Volume BEFORE_TREATMENT", 1));

			click("Next period");
			// 33.379 × 1.2502 ≈ 41.730, shown as 41.7.
			Assert.Equal(Math.Round((PineVolume + BirchVolume) * PeriodGrowth, 1), cell("Volume BEFORE_TREATMENT", 1));
			Assert.Null(cell("Stems AFTER_TREATMENT", 1));

			click("Thin (30 % of the stems)");
			// (100 + 50) × 0.7 = 105 stems remain and 45 are removed.
			Assert.Equal(105, cell("Stems AFTER_TREATMENT", 1));
			Assert.Equal(45, cell("Removed stems", 1));

			// The first Back undoes the thinning, and the second undoes the period step.
			click("Back");
			Assert.Null(cell("Removed stems", 1));
			click("Back");
			Assert.Null(cell("Volume BEFORE_TREATMENT", 1));
			Assert.Equal(0, unit.CurrentPeriod);
		}

		[Fact]
		public void ChangeMaxPeriodsBacksTheUnitUpToTheNewHorizonAndNextPeriodStopsThere()
		{
			choose("U1");
			for (int i = 0; i < 4; i++)
				click("Next period");
			Assert.Equal(4, unit.CurrentPeriod);

			Assert.True(dialog<ChangeMaxPeriodsForm>(() => click("Change max periods..."), d =>
			{
				// The dialog opens at the current horizon of 10 periods.
				Assert.Equal(10, find<NumericUpDown>(d).Value);
				find<NumericUpDown>(d).Value = 3;
				// The unit is past the new horizon: the question is answered Yes.
				Assert.True(dialog<Form>(() => ((Button)d.AcceptButton).PerformClick(), q => press(q, "Yes")));
			}));

			Assert.Equal(3, AnalysisArea.Of(_project).MaxPeriods);
			// With the horizon at 3 the unit is expected back at period 2, and Next period no
			// longer moves it.
			Assert.Equal(2, unit.CurrentPeriod);
			Assert.Null(cell("Volume BEFORE_TREATMENT", 3));
			click("Next period");
			Assert.Equal(2, unit.CurrentPeriod);
			Assert.StartsWith("The planning horizon is reached", status);
		}

		[Fact]
		public void SpeciesClassesEditedNameTheTablesSpeciesClassRows()
		{
			setColumns(column(typeof(SpeciesClassData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT), column(typeof(StandData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT));
			choose("U1");
			// Without a number of decimals a value keeps three.
			Assert.Equal(Math.Round(PineVolume, 3), cell("Pine Volume BEFORE_TREATMENT", 0));

			Assert.True(dialog<SpeciesClassEditorForm>(() => click("Species classes..."), d =>
			{
				// Row 0 becomes Conifers and takes Birch too, and row 2 gets the other broadleaf
				// species. Row 1 is removed before OK, so the Broadleaves row is expected to be 0.
				d.Grid.Rows[0].Cells[0].Value = "Conifers";
				d.Grid.Rows[0].Cells[1].Value = "Pine, Spruce, Birch";
				d.Grid.Rows[2].Cells[1].Value = "Oak, Beech, OtherBroadleaf";
				d.Grid.Rows.RemoveAt(1);
				press(d, "OK");
			}));
			// Conifers now hold pine and birch: 31.416 + 1.963 = 33.379 at three decimals.
			Assert.Equal(Math.Round(PineVolume + BirchVolume, 3), cell("Conifers Volume BEFORE_TREATMENT", 0));
			click("Next period");

			Assert.Equal(Math.Round((PineVolume + BirchVolume) * PeriodGrowth, 3), cell("Conifers Volume BEFORE_TREATMENT", 1));
			Assert.Equal(0, cell("Broadleaves Volume BEFORE_TREATMENT", 1));
			// The rows of the columns after the species classes keep their own labels (S2).
			var volume = grid(find<TableViewControl>(_form)).Rows.Cast<DataGridViewRow>().Last();
			// The stand volume column comes after the species class rows, so it is the grid's last
			// row.
			Assert.Equal(new object[] { "Stand", "Volume BEFORE_TREATMENT", "m³/ha" }, volume.Cells.Cast<DataGridViewCell>().Take(3).Select(c => c.Value));
		}

		[Fact]
		public void SaveTreeListWritesEveryTreeWithItsStemsInsideTheUnit()
		{
			choose("U1");
			string path = Path.Combine(_dir, "trees.txt");
			Assert.True(dialog<Form>(() => click("Save tree list..."), d =>
			{
				// Mono's file dialog: the file name box holds the proposed name.
				all(d).OfType<ComboBox>().Single(c => c.Text == "Treelist U1.txt").Text = path;
				press(d, "Save");
			}));

			var lines = File.ReadAllLines(path);
			Assert.Equal("Unit;Species;Stems/ha;Diameter cm;Height m;Age;Positions [x*y];", lines[0]);
			// A header line, then one line for each tree record of U1: pine and birch.
			Assert.Equal(3, lines.Length);
			Assert.StartsWith("U1;Pine;100;20;20;60;[", lines[1]);
			// 100 stems a hectare on 0.04 ha: 4 pines, inside the unit's square of 20 m.
			var positions = lines[1].Split(';').Last().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Trim('[', ']').Split('*').Select(v => double.Parse(v, CultureInfo.CurrentCulture)).ToArray()).ToList();
			Assert.Equal(4, positions.Count);
			// The unit's 0.04 ha is 400 m², a square 20 m on a side. Each [x*y] pair is parsed
			// with the current culture.
			Assert.All(positions, p => Assert.True(p[0] >= 0 && p[0] <= 20 && p[1] >= 0 && p[1] <= 20));
		}

		[Fact]
		public void SavedSimulationsProgramIsAppliedToTheOtherUnit()
		{
			choose("U1");
			click("Next period");
			click("Thin (30 % of the stems)");
			click("Next period");
			click("Save simulation");

			// The simulation, its thinnings and its unit are kept in the project file.
			_project.Save(Path.Combine(_dir, "p.gproj"));
			var loaded = Project.Load(Path.Combine(_dir, "p.gproj"));
			var simulation = loaded.GetItem<ResultStore>().Simulations.Single();
			// The saved program holds its one thinning, at period 1.
			Assert.Equal(new[] { 1 }, simulation.Treatments.Select(t => t.Period));
			// The simulation points to the unit's OriginalTreatmentUnitGuid, read back from the
			// loaded file.
			Assert.Equal(loaded.GetItem<ForestData>().TreatmentUnits[0].OriginalTreatmentUnitGuid, simulation.TreatmentUnitGuid);

			var saved = find<SavedSimulationViewControl>(_form);
			var list = find<ResultListControl>(saved);
			Assert.Equal(new object[] { "U1 1" }, list.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
			list.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == "View selected row").PerformClick();
			var viewer = find<AlternativeViewerControl>(saved);
			// The viewer lists periods 1 and 2, and the first row's fourth cell shows the 30 %
			// share.
			Assert.Equal(new object[] { 1, 2 }, viewer.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
			Assert.Equal("30", viewer.Grid.Rows[0].Cells[3].Value);

			choose("U2");
			// Choosing U2 empties the list of U1's simulations.
			Assert.Equal(0, list.Grid.Rows.Count);
			// The viewer's last toolbar item applies the viewed program to U2. U2 steps to period
			// 1 and loses 30 % of its 200 stems, keeping 140 and removing 60.
			viewer.Toolstrip.Items.Cast<ToolStripItem>().Last().PerformClick();

			Assert.Equal("U2", unit.Id);
			Assert.Equal(1, unit.CurrentPeriod);
			Assert.Equal(140, cell("Stems AFTER_TREATMENT", 1));
			Assert.Equal(60, cell("Removed stems", 1));
		}

		[Fact]
		public void TableCopiesItselfToTheClipboardAndShowsItsHelp()
		{
			choose("U1");
			click("Copy table");
			Assert.Contains("Volume BEFORE_TREATMENT", Clipboard.GetText());

			var table = find<TableViewControl>(_form);
			var help = find<ToolStrip>(table).Items.Cast<ToolStripItem>().Last();
			Assert.True(dialog<Form>(() => help.PerformClick(), d =>
			{
				Assert.Equal("Help - TablePanel", d.Text);
				Assert.StartsWith("The table shows", find<TextBox>(d).Text);
				d.Close();
			}));
		}

		// Checks the diagrams of those names in the diagram selection (View > Diagrams...) and views them.
		private void viewDiagrams(params string[] names)
		{
			click("Diagrams...");
			var selection = Application.OpenForms.OfType<DiagramSelection>().Single();
			var list = find<CheckedListBox>(selection);
			// FindIndex returns -1 for an unknown name, and SetItemChecked then throws.
			foreach (string name in names)
				list.SetItemChecked(list.Items.Cast<IDiagram>().ToList().FindIndex(d => d.Name == name), true);
			press(selection, "View diagram");
			// Viewing the diagrams is expected to uncheck every item in the selection.
			Assert.Empty(list.CheckedItems);
			selection.Close();
		}

		private GraphPane pane(string title) =>
			find<ZedGraphControl>(find<TabControl>(_form).TabPages.Cast<TabPage>().Single(p => p.Text == title)).GraphPane;

		// The points of the pane's curves (x, y rounded to a decimal), by curve label.
		private static Dictionary<string, (double, double)[]> points(GraphPane pane) =>
			pane.CurveList.ToDictionary(c => c.Label.Text, c => Enumerable.Range(0, c.Points.Count).Select(i => (c.Points[i].X, Math.Round(c.Points[i].Y, 1))).ToArray());

		// Clicks the item of the diagram's context menu, as ZedGraph builds it when it opens.
		private void diagramMenu(string title, params string[] path)
		{
			var graph = find<ZedGraphControl>(find<TabControl>(_form).TabPages.Cast<TabPage>().Single(p => p.Text == title));
			graph.ContextMenuStrip.Show(graph, new System.Drawing.Point(10, 10));
			var items = graph.ContextMenuStrip.Items;
			// Each text but the last names a submenu to open, and the last is clicked. Closing the
			// menu afterwards lets the next call show it again.
			foreach (string text in path.Take(path.Length - 1))
				items = ((ToolStripMenuItem)item(items, text)).DropDownItems;
			item(items, path.Last()).PerformClick();
			graph.ContextMenuStrip.Close();
		}

		[Fact]
		public void PeriodDiagramsShowTheTablesVolumesThroughAThinning()
		{
			setColumns(column(typeof(StandData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT), column(typeof(StandData), "Volume", TreatmentUnitResultType.AFTER_TREATMENT));
			choose("U1");
			click("Next period");
			click("Thin (30 % of the stems)");
			click("Next period");
			// The diagrams are opened at period 2 and then follow one more step, so they hold
			// periods 0 to 3.
			viewDiagrams("Volume", "Volume per species class");
			click("Next period");

			// One curve, with the volume before and after the thinning at period 1.
			var volume = points(pane("Volume"))["Volume"];
			Assert.Equal(new[] { (0.0, cell("Volume BEFORE_TREATMENT", 0)), (1, cell("Volume BEFORE_TREATMENT", 1)), (1, cell("Volume AFTER_TREATMENT", 1)),
				(2, cell("Volume BEFORE_TREATMENT", 2)), (3, cell("Volume BEFORE_TREATMENT", 3)) }, volume.Select(p => (p.Item1, (double?)p.Item2)));
			// 33.379 × 1.2502³ × 0.7 ≈ 33.379 × 1.954 × 0.7 ≈ 45.66, shown as 45.7.
			Assert.Equal(Math.Round((PineVolume + BirchVolume) * Math.Pow(PeriodGrowth, 3) * 0.7, 1), volume.Last().Item2);

			// A stacked bar per species class and period.
			var classes = points(pane("Volume per species class"));
			Assert.Equal(new[] { "Pine", "Spruce", "Broadleaves", "Other" }, classes.Keys);
			Assert.Equal(Math.Round(PineVolume, 1), classes["Pine"][0].Item2);
			// Birches alone at period 3: 1.963 × 1.954 × 0.7 ≈ 2.69, shown as 2.7.
			Assert.Equal(Math.Round(BirchVolume * Math.Pow(PeriodGrowth, 3) * 0.7, 1), classes["Broadleaves"][3].Item2);
			// U1 has no spruces, so each of its bars is 0.
			Assert.All(classes["Spruce"], p => Assert.Equal(0, p.Item2));
		}

		[Fact]
		public void ClassDiagramBinsTheStemsOfAPeriodByDiameterAndMovesThroughThePeriods()
		{
			choose("U1");
			click("Next period");
			click("Thin (30 % of the stems)");
			click("Next period");
			viewDiagrams("Stems by diameter");
			// Period 2: pines of 23.2 cm and birches of 11.6 cm in classes of 5 cm, 70 % of them left.
			var stems = pane("Stems by diameter");
			Assert.Equal("Stems by diameter, st/ha, period 2", stems.Title.Text);
			Assert.Equal(new[] { 0, 0, 35, 0, 70, 0, 0, 0, 0, 0.0 }, points(stems)["Stems"].Select(p => p.Item2));
			// Classes are 5 cm wide from 0, so bin 2 holds 10 to 15 cm.
			Assert.Equal("10-", stems.XAxis.Scale.TextLabels[2]);

			// Two steps back from period 2 reach period 0: 50 birches of 10 cm in bin 2 and 100
			// pines of 20 cm in bin 4.
			diagramMenu("Stems by diameter", "Previous Period");
			diagramMenu("Stems by diameter", "Previous Period");
			Assert.Equal("Stems by diameter, st/ha, period 0", stems.Title.Text);
			Assert.Equal(new[] { 0, 0, 50, 0, 100, 0, 0, 0, 0, 0.0 }, points(stems)["Stems"].Select(p => p.Item2));
			diagramMenu("Stems by diameter", "Next Period");
			Assert.Equal(new[] { 0, 0, 35, 0, 70, 0, 0, 0, 0, 0.0 }, points(stems)["Stems"].Select(p => p.Item2));

			// A step goes to the unit's period.
			click("Next period");
			Assert.Equal("Stems by diameter, st/ha, period 3", stems.Title.Text);
			// At period 3 the pines measure 20 × 1.2502 ≈ 25.0 cm, which is bin 5, 25 to 30.
			Assert.Equal(70, points(stems)["Stems"][5].Item2);
		}

		[Fact]
		public void SavedSeriesStayWhileTheUnitChangesAndAreShownAloneRemovedAndCleared()
		{
			choose("U1");
			viewDiagrams("Volume");
			// The dialog proposes the diagram's name. Renamed Unthinned, the saved series keeps
			// period 0's single point.
			Assert.True(dialog<CopySeriesDialog>(() => diagramMenu("Volume", "Save last data series"), d =>
			{
				Assert.Equal("Volume", d.SeriesName);
				d.SeriesName = "Unthinned";
				press(d, "OK");
			}));
			click("Next period");
			var volume = pane("Volume");
			// The saved series stays at 1 point while the live one grows to 2 with the step.
			Assert.Equal(new[] { 1, 2 }, points(volume).Values.Select(p => p.Length));
			Assert.Equal(new[] { "Unthinned", "Volume" }, points(volume).Keys);

			diagramMenu("Volume", "Show only copied data series");
			Assert.Equal(new[] { "Unthinned" }, points(volume).Keys);
			diagramMenu("Volume", "Show all data series");
			Assert.Equal(new[] { "Unthinned", "Volume" }, points(volume).Keys);

			// Remove series asks for confirmation, which is answered Yes.
			Assert.True(dialog<Form>(() => diagramMenu("Volume", "Remove series", "Unthinned"), q => press(q, "Yes")));
			Assert.Equal(new[] { "Volume" }, points(volume).Keys);

			// A second save with the proposed name adds a curve, and clearing then removes every
			// saved series.
			Assert.True(dialog<CopySeriesDialog>(() => diagramMenu("Volume", "Save last data series"), d => press(d, "OK")));
			Assert.Equal(2, volume.CurveList.Count);
			diagramMenu("Volume", "Clears all saved data series");
			Assert.Equal(new[] { "Volume" }, points(volume).Keys);
		}

		[Fact]
		public void DiagramTypeChangesTheCurvesToBars()
		{
			choose("U1");
			viewDiagrams("Volume");
			Assert.IsType<LineItem>(pane("Volume").CurveList.Single());
			diagramMenu("Volume", "Diagram type", "H28");
			// Bars don't join the columns: a bar before and one after the thinnings (none yet).
			Assert.All(pane("Volume").CurveList, c => Assert.IsType<BarItem>(c));
			// The axis starts before period 0's bar, as for a diagram made with bars.
			Assert.Equal(-1, pane("Volume").XAxis.Scale.Min);
			// The bar before treatment at period 0 is 33.379, rounded to 33.4.
			Assert.Equal(new[] { Math.Round(PineVolume + BirchVolume, 1), 0 }, pane("Volume").CurveList.Select(c => Math.Round(c.Points[0].Y, 1)));
		}

		[Fact]
		public void AClosedDiagramSelectionNoLongerFollowsTheActiveProject()
		{
			click("Diagrams...");
			var selection = Application.OpenForms.OfType<DiagramSelection>().Single();
			selection.Close();
			Assert.True(selection.IsDisposed);
			// Reads the delegate stored in ProjectService's ActiveProjectChanged field. The
			// closed, disposed selection must not be among its targets.
			var handlers = (Delegate)typeof(ProjectService).GetField("ActiveProjectChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Service<ProjectService>.Get());
			Assert.DoesNotContain(handlers.GetInvocationList(), h => h.Target == selection);
		}

		[Fact]
		public void ChosenColumnsAreStoredAndReadBack()
		{
			choose("U1");
			var table = find<TableViewControl>(_form);
			Assert.True(dialog<SelectTableColumnsForm>(() => find<ToolStrip>(table).Items[0].PerformClick(), d =>
			{
				var results = find<ResultControl>(d);
				// Only two properties stay checked: mean height after treatment and birch volume
				// per species before treatment.
				results.UncheckAllNodes();
				results.CheckProperty(typeof(StandData).GetProperty("MeanHeight"), TreatmentUnitResultType.AFTER_TREATMENT, null, false, false);
				results.CheckProperty(typeof(StandData).GetProperty("VolumePerSpecies"), TreatmentUnitResultType.BEFORE_TREATMENT, Teldevex.Galrivik.DomainLayer.CommonForestModels.SpeciesGroupCode.Birch, false, false);
				press(d, "OK");
			}));
			// 1.963 at one decimal is 2.0.
			Assert.Equal(Math.Round(BirchVolume, 1), cell("Volume per species BEFORE_TREATMENT Birch", 0));

			// Read again from the configuration.
			typeof(ColumnManager).GetField("_columns", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The names are sorted, so the order they were stored in doesn't matter.
			Assert.Equal(new[] { "Stand.Mean height AFTER_TREATMENT", "Stand.Volume per species BEFORE_TREATMENT Birch" },
				ColumnManager.LoadColumnsFromStore().Select(c => c.FullName).OrderBy(n => n));
		}
	}
}
