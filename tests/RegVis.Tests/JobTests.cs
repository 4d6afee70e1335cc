/*
 * End-to-end tests that drive the main form through its menu and toolbar items and check what the
 * regional simulation, Monte Carlo, habitat model, start-year growth and the user-defined,
 * category and species-class dialogs store in the project and show on its pages. The constructor
 * builds a fresh project from the Forest text, selects its areas and activates it, so each test
 * starts from the same state. The expected figures are derived from TreeVolume and PeriodGrowth.
 * Helpers click items by name, find pages by control type and read the status strip. dialog
 * answers a modal window from Application.Idle while the click that opened it is still running.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.ApplicationLayer.RegVis;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.ForestDomainHandling;
using Teldevex.Galrivik.DomainLayer.ForestDomainHandling.UI;
using Teldevex.Galrivik.DomainLayer.GIS.UI;
using Teldevex.Galrivik.DomainLayer.HabitatModel;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.RegionalFramework;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.UI;
using Teldevex.Galrivik.DomainLayer.ReportHandling.UI;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling.UI;
using Teldevex.Galrivik.DomainLayer.UserDefined;
using Teldevex.Galrivik.DomainLayer.UserDefined.UI;
using Xunit;
using static RegVis.Tests.ProjectTests;

namespace RegVis.Tests
{
	// Each tree class holds 31.416 m³/ha (100 stems of 20 cm and 20 m); default growth 1.5 % a year on
	// diameter and height, 5 periods of 5 years: the volume grows by 1.015^15 a period.
	public class JobTests : IDisposable
	{
		/// <summary>
		/// The text has three units. A1 lies in North, covers 10 ha and has a pine and a birch
		/// class. B1 lies in South, covers 4 ha and has spruce. C1 covers 1 ha and has an empty
		/// area field, so it lies in no area and stays outside the analysis area. Unit fields are
		/// id, area name and hectares; tree fields are species, stems, diameter, height and age.
		/// </summary>
		private const string Forest = "unit;A1;North;10\ntree;Pine;100;20;20;50\ntree;Birch;100;20;20;50\n"
			+ "unit;B1;South;4\ntree;Spruce;100;20;20;50\nunit;C1;;1\ntree;Pine;100;20;20;50\n";
		/// <summary>
		/// TreeVolume is π·0.1² m² of basal area per 20 cm stem × 100 stems × 20 m × 0.5 = 10π ≈
		/// 31.416. Volume follows diameter² × height, and each grows 1.5 % a year for 5 years, so
		/// PeriodGrowth = 1.015^(3·5) ≈ 1.2502.
		/// </summary>
		private static readonly double TreeVolume = Math.PI * 0.01 * 100 * 20 * 0.5, PeriodGrowth = Math.Pow(1.015, 15);
		private readonly MainForm _form;
		private readonly Project _project;

		public JobTests()
		{
			var projects = startServices();
			_form = showForm();
			_project = projects.NewProject("jobs");
			var forest = ForestFileReader.Read(new StringReader(Forest));
			// The services' new project already holds a ForestData (IncludeInNewProjects), so it
			// is removed before the test forest is added.
			_project.RemoveItem(_project.GetItem<ForestData>());
			_project.AddItem(forest);
			// Selecting every area puts A1 and B1 in the analysis area; C1, in no area, is left
			// out.
			AnalysisArea.Of(_project).SelectedAreas.AddRange(forest.Areas.Select(a => a.Id));
			// Activation comes last, once the forest and the selection are in place.
			projects.SetActiveProject(_project);
		}

		public void Dispose() => _form.Dispose();

		/// <summary>
		/// Looks in the main menu, including submenus, and then in the custom tool strip. A name
		/// found in neither gives a NullReferenceException, which fails the test.
		/// </summary>
		private void click(string name) => (item(_form.MainMenuStrip.Items, name) ?? item(_form.CustomToolStrip1.Items, name)).PerformClick();

		/// <summary>
		/// Depth-first search from the form for the first control of type T.
		/// </summary>
		private T page<T>() where T : Control => find<T>(_form);

		/// <summary>
		/// Text of the first item of the first status strip below the form, where the commands
		/// report their messages.
		/// </summary>
		private string status => find<StatusStrip>(_form).Items[0].Text;

		/// <summary>
		/// The most recently stored simulation; Last throws if Generate has stored none.
		/// </summary>
		private Simulation simulation => _project.GetItem<ResultStore>().Simulations.Last();

		/// <summary>
		/// Sums every result row of the unit and period, so A1 at period 0 gives 2 × 31.416 =
		/// 62.83.
		/// </summary>
		private double volume(string unit, int period) => simulation.Results.Where(r => r.TreatmentUnitId == unit && r.Period == period).Sum(r => r.Volume);

		// Runs click; the first dialog of type T that shows is handed to answer. True if one showed.
		private static bool dialog<T>(Action click, Action<T> answer) where T : Form
		{
			bool shown = false;
			EventHandler idle = null;
			// The handler runs each time a message loop goes idle, including the loop of a modal
			// dialog opened by click. It does nothing until a visible T exists.
			idle = (s, e) =>
			{
				var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form == null)
					return;
				// Unhooked before answer runs, so the dialog is answered only once, even when
				// answer leaves it open after a validation error.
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
				// Also unhooked here for the case where no T appeared, so the handler cannot fire
				// later in another test or dialog.
				Application.Idle -= idle;
			}
			// False when click returned without a T becoming visible, as when a command shows no
			// dialog.
			return shown;
		}

		/// <summary>
		/// Searches only buttons inside FlowLayoutPanels directly on the form; First throws if no
		/// button has that text.
		/// </summary>
		private static void press(Form form, string text) =>
			form.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).First(b => b.Text == text).PerformClick();

		/// <summary>
		/// The dialog's validation message; Single requires exactly one Label directly on the form.
		/// </summary>
		private static string error(Form form) => form.Controls.OfType<Label>().Single().Text;

		[Fact]
		public void CheckingAnAreaInTheAreaWindowDefinesTheAnalysisArea()
		{
			var tree = page<ProjectAreaControl>().Tree;
			// The area tree lists areas at the top level with their units below them; South holds
			// only B1.
			var south = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "South");
			Assert.Equal(new[] { "B1" }, south.Nodes.Cast<TreeNode>().Select(n => n.Text));

			// Unchecking an area drops its units from the analysis area and from the initial-state
			// grid.
			south.Checked = false;

			Assert.Equal(new[] { "A1" }, AnalysisArea.Of(_project).TreatmentUnits.Select(u => u.Id));
			Assert.Equal(new[] { "A1" }, page<InitialStateContainerControl>().Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
			// The tree is rebuilt from the project (AnalysisAreaChanged), keeping the selection.
			Assert.False(page<ProjectAreaControl>().Tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "South").Checked);

			// North's only unit is A1, so unchecking it deselects North too. South is already off,
			// so no area is left selected.
			tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "North").Nodes[0].Checked = false;
			Assert.Empty(AnalysisArea.Of(_project).SelectedAreas);
		}

		[Fact]
		public void InitialStateShowsKeyFiguresAndBufferZonesReachTheMainForm()
		{
			click("initialStateToolStripMenuItem");
			var initial = page<InitialStateContainerControl>();
			var a1 = initial.Grid.Rows.Cast<DataGridViewRow>().First();
			// A1's row holds the id and its 10 ha. It then shows 200 stems (two classes of 100)
			// and a basal area of 2π ≈ 6.3, since each class has π·0.1² × 100. It ends with a
			// volume of 62.8 per hectare and a total of 10 × 62.8 = 628.3.
			Assert.Equal(new object[] { "A1", 10.0, 200.0, Math.Round(2 * Math.PI, 1), Math.Round(2 * TreeVolume, 1), Math.Round(20 * TreeVolume, 1) },
				a1.Cells.Cast<DataGridViewCell>().Take(6).Select(c => c.Value));

			initial.CalculateBufferZones(20);

			// A1 is a square of 10 ha (316.2 m a side): all but its inner 276.2 m square lies within 20 m of its edge.
			Assert.Equal(10 - Math.Pow(Math.Sqrt(100000) - 40, 2) / 10000, _project.GetItem<BufferZoneResult>().Values[0].Value, 6);
			Assert.Equal("New buffer zone results", status);
		}

		[Fact]
		public void SettingsPageEditsTheProjectsSettingsAndItsGenerateUsesThem()
		{
			click("_viewSimulationSettingsToolStripMenuItem");
			var settings = page<SettingsContainerControl>();
			// Same instance: the page edits the project's settings object directly, so the change
			// below reaches Generate without any copy step.
			Assert.Same(RegionalSettings.Of(_project), settings.Settings);
			settings.Settings.Periods = 2;

			settings.Generate();

			// Two periods give result rows for periods 0, 1 and 2, with period 0 as the starting
			// state.
			Assert.Equal(new[] { 0, 1, 2 }, simulation.Results.Select(r => r.Period).Distinct());
			// Saving and reloading shows that the edited value is kept in the project file.
			string path = Path.GetTempFileName();
			_project.Save(path);
			Assert.Equal(2, Project.Load(path).GetItem<RegionalSettings>().Periods);
			File.Delete(path);
		}

		[Fact]
		public void GenerateSimulatesTheAnalysisAreaAndThinsUnitsPastTheHarvestVolume()
		{
			RegionalSettings.Of(_project).HarvestVolume = 100;

			click("generateToolStripMenuItem");

			Assert.Equal(new[] { "A1", "B1" }, simulation.Results.Select(r => r.TreatmentUnitId).Distinct());
			// A1 starts at 62.8 and grows to 78.5 and then 98.2. In period 3 it reaches 122.8,
			// past 100, so it is cut back to 100 and 22.8 is harvested. In period 4 it regrows to
			// 125.0 and 25.0 is harvested. B1 reaches only 31.4 × 1.2502^5 ≈ 96.0 and is never
			// thinned.
			Assert.Equal(2 * TreeVolume, volume("A1", 0), 6);
			Assert.Equal(2 * TreeVolume * PeriodGrowth * PeriodGrowth, volume("A1", 2), 6);
			Assert.Equal(100, volume("A1", 3), 6);
			Assert.Equal(2 * TreeVolume * Math.Pow(PeriodGrowth, 3) - 100, simulation.Results.Where(r => r.TreatmentUnitId == "A1" && r.Period == 3).Sum(r => r.Harvest), 6);
			Assert.Equal(100 * PeriodGrowth - 100, simulation.Results.Where(r => r.TreatmentUnitId == "A1" && r.Period == 4).Sum(r => r.Harvest), 6);
			Assert.Equal(TreeVolume * Math.Pow(PeriodGrowth, 5), volume("B1", 5), 6);
			Assert.Equal((DateTime.Today.Year - 5, 5), (simulation.StartYear, simulation.PeriodLength));
			// The progress bar ends full at 100.
			Assert.Equal(100, _form.Controls.OfType<StatusStrip>().Single().Items.OfType<ToolStripProgressBar>().Single().Value);
			Assert.StartsWith("Simulation 1: 2 treatment units over 5 periods", status);
		}

		[Fact]
		public void ACommandWithNoAnalysisAreaStoresNothing()
		{
			AnalysisArea.Of(_project).SelectedAreas.Clear();

			// Run directly rather than through menu items, so the commands' own handling of an
			// empty analysis area is what is tested. The simulation command's message argument
			// goes to the status text.
			new RegionalSimulationCommand((m, p) => find<StatusStrip>(_form).Items[0].Text = m).Do();
			new RegionalMonteCarloCommand(null).Do();
			new RunHabitatModelCommand().Do();

			Assert.Empty(_project.GetItem<ResultStore>().Simulations);
			Assert.Null(_project.GetItem<MonteCarloResult>());
			Assert.Null(_project.GetItem<HabitatResult>());
			Assert.Equal(RegionalSimulator.NoAreaMessage, status);
		}

		[Fact]
		public void RegionalAnalysisListsTheSimulationsAndTheirUnits()
		{
			click("generateToolStripButton");
			click("_runHabitatModelToolStripMenuItem");
			click("_viewSimulationResultsToolStripMenuItem");

			var results = page<ResultsContainerControl>();
			var row = results.ResultListControl.Grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
			// A1 gives 10 ha × 2 classes and B1 gives 4 ha × 1, so the tree classes cover 24
			// class-hectares. Start = 24 × 31.416 ≈ 754.0 and end = start × 1.2502^5 ≈ 2303.2.
			double start = 24 * TreeVolume, end = start * Math.Pow(PeriodGrowth, 5);
			Assert.Equal(new object[] { "Simulation 1", DateTime.Today.Year - 5, 5.0, 2, Math.Round(start, 1), Math.Round(end, 1), 0.0 }, row);
			var b1 = results.UnitsGrid.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
			// Units grid row 1 is B1: id, 4 ha and its starting volume per hectare, 31.4.
			Assert.Equal(new object[] { "B1", 4.0, Math.Round(TreeVolume, 1) }, b1.Take(3));
			// Habitat value of A1: half its volume is birch.
			Assert.Equal(Math.Round(TreeVolume * Math.Pow(PeriodGrowth, 5), 1), results.UnitsGrid.Rows[0].Cells[9].Value);

			// Deleting the selected simulation, the only one, empties both the store and the list.
			results.ResultListControl.DeleteSelected();
			Assert.Empty(_project.GetItem<ResultStore>().Simulations);
			Assert.Equal(0, results.ResultListControl.Grid.Rows.Count);
		}

		[Fact]
		public void MapIsEnabledBySimulationResultsAndShowsTheFinalVolumePerUnit()
		{
			var map = item(_form.MainMenuStrip.Items, "mapPageToolStripMenuItem");
			// Disabled until a simulation result exists, and the map page starts with no units.
			Assert.False(map.Enabled);
			Assert.Empty(page<MapControlSingle>().Units);

			click("generateToolStripMenuItem");
			click("mapPageToolStripMenuItem");

			Assert.True(map.Enabled);
			// Each unit is (id, area, final volume); C1 is absent because it is outside the
			// analysis area.
			Assert.Equal(new[] { ("A1", 10.0), ("B1", 4.0) }, page<MapControlSingle>().Units.Select(u => (u.Item1, u.Item2)));
			// B1's final volume is 31.416 × 1.2502^5 ≈ 96.0.
			Assert.Equal(TreeVolume * Math.Pow(PeriodGrowth, 5), page<MapControlSingle>().Units[1].Item3, 6);
		}

		[Fact]
		public void TablesAndDiagramsShowTheVolumesPerSpeciesClassOverThePeriods()
		{
			click("generateToolStripMenuItem");
			click("viewResultsAndDiagramsToolStripButton");

			var report = page<ReportContainerControl>();
			Assert.Equal(new[] { "Period", "Year", "Pine m³", "Spruce m³", "Broadleaves m³", "Other m³", "Total m³", "Harvest m³" },
				report.Grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
			// One row per period, 0 to 5.
			Assert.Equal(6, report.Grid.Rows.Count);
			var last = report.Grid.Rows[5].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
			double g = Math.Pow(PeriodGrowth, 5);
			// Period 5's year is the start year plus 25, that is the current year + 20. A1's 10 ha
			// of pine give 10 × 31.416 × 3.055 ≈ 959.7 and B1's 4 ha of spruce give 383.9. A1's
			// birch counts as Broadleaves and equals the pine.
			Assert.Equal(new object[] { 5, DateTime.Today.Year + 20, Math.Round(10 * TreeVolume * g, 1), Math.Round(4 * TreeVolume * g, 1), Math.Round(10 * TreeVolume * g, 1) }, last.Take(5));
			var total = report.Pane.CurveList["Total"];
			Assert.Equal(24 * TreeVolume * g, total.Points[5].Y, 6);
			Assert.Equal(System.Drawing.ColorTranslator.FromHtml("#206020").ToArgb(), report.Pane.CurveList["Spruce"].Color.ToArgb());
		}

		[Fact]
		public void MonteCarloStoresTheSpreadOfTheTotalVolumeAndAFixedSeedRepeatsIt()
		{
			var settings = RegionalSettings.Of(_project);
			settings.MonteCarloSeed = 7;
			settings.MonteCarloRuns = 10;

			// The menu item and the toolbar button both run the command, and each run stores a new
			// result object.
			click("_monteCarloToolStripMenuItem");
			var first = _project.GetItem<MonteCarloResult>();
			click("_monteCarloToolStripButton");
			var second = _project.GetItem<MonteCarloResult>();

			Assert.NotSame(first, second);
			Assert.Equal((10, 7), (first.Runs, first.Seed));
			// Period 0 is the starting state with no random growth applied, so every run gives 24
			// × 31.416 and min equals max.
			Assert.Equal(24 * TreeVolume, first.Periods[0].Min, 6);
			Assert.Equal(first.Periods[0].Max, first.Periods[0].Min, 6);
			var end = first.Periods[5];
			Assert.True(end.Min < end.Mean && end.Mean < end.Max && end.StdDev > 0);
			// Growth varies by at most 50 % around 1.5 % a year.
			Assert.InRange(end.Min, 24 * TreeVolume * Math.Pow(1.0075, 75), end.Max);
			Assert.InRange(end.Max, end.Min, 24 * TreeVolume * Math.Pow(1.0225, 75));
			// The same seed repeats every period's mean, min and max exactly.
			Assert.Equal(first.Periods.Select(p => (p.Mean, p.Min, p.Max)), second.Periods.Select(p => (p.Mean, p.Min, p.Max)));
		}

		[Fact]
		public void HabitatModelValuesTheBroadleafShareOfTheSimulatedVolume()
		{
			// Without a simulation, the model uses the starting forest. A1's birch class gives
			// 31.4, and B1, all spruce, gives 0.
			click("_runHabitatModelToolStripMenuItem");
			var values = _project.GetItem<HabitatResult>().Values;
			Assert.Equal(new[] { "A1", "B1" }, values.Select(v => v.TreatmentUnitId));
			Assert.Equal(TreeVolume, values[0].Value, 6);
			Assert.Equal(0, values[1].Value);

			click("generateToolStripMenuItem");
			click("_runHabitatModelToolStripMenuItem");

			// After Generate the model uses the final period, so A1's birch gives 31.416 ×
			// 1.2502^5 ≈ 96.0.
			Assert.Equal(TreeVolume * Math.Pow(PeriodGrowth, 5), _project.GetItem<HabitatResult>().Values[0].Value, 6);
		}

		[Fact]
		public void GrowToStartYearGrowsTheForestAndRemovingRestoresTheInitialState()
		{
			var settings = RegionalSettings.Of(_project);
			// Ten years past the inventory, so volume grows by 1.015^(3·10) = 1.015^30 ≈ 1.563.
			settings.StartYear = settings.InventoryYear + 10;
			click("initialStateToolStripMenuItem");
			var grid = page<InitialStateContainerControl>().Grid;

			click("startYearToolStripMenuItem");

			Assert.Equal(settings.StartYear, _project.GetItem<StartYearSimulation>().Year);
			// A1 becomes 62.8 × 1.563 ≈ 98.2, and column 6 moves from the age of 50 to 60.
			Assert.Equal(Math.Round(2 * TreeVolume * Math.Pow(1.015, 30), 1), grid.Rows[0].Cells[4].Value);
			Assert.Equal(60.0, grid.Rows[0].Cells[6].Value);
			click("generateToolStripMenuItem");
			// Generate then starts from the grown forest and its year.
			Assert.Equal(settings.StartYear, simulation.StartYear);
			Assert.Equal(TreeVolume * Math.Pow(1.015, 30), volume("B1", 0), 6);

			// Removing the growth restores the inventory figures in the same grid instance.
			click("removeStartYearSimulationToolStripMenuItem");

			Assert.Null(_project.GetItem<StartYearSimulation>());
			Assert.Equal(Math.Round(2 * TreeVolume, 1), grid.Rows[0].Cells[4].Value);

			// A start year equal to the inventory year leaves nothing to grow. No
			// StartYearSimulation is stored, and the status reports it.
			settings.StartYear = settings.InventoryYear;
			click("startYearToolStripMenuItem");
			Assert.Null(_project.GetItem<StartYearSimulation>());
			Assert.StartsWith("The start year", status);
		}

		[Fact]
		public void UserDefinedDataAreEnteredPerTreatmentUnit()
		{
			Assert.True(dialog<UserResultDialog>(() => click("userDefinedDataToolStripMenuItem"), d =>
			{
				// Row 0 holds the descriptions, then one row per unit, including C1, which is
				// outside the analysis area.
				Assert.Equal(new object[] { "(description)", "A1", "B1", "C1" }, d.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
				// Column 2 is the second user result, read back below as definition[1] and
				// UserResult2.
				d.Grid.Rows[0].Cells[2].Value = "Dead wood";
				d.Grid.Rows[2].Cells[2].Value = "x";
				press(d, "OK");
				// A value that fails to parse keeps the dialog open with this message.
				Assert.Equal("'x' of B1 is not a number.", error(d));
				// Written with the current culture's decimal separator, the same way the dialog
				// runs.
				d.Grid.Rows[2].Cells[2].Value = (4.5).ToString();
				press(d, "OK");
			}));

			var definition = _project.GetItem<UserResultDefinition>();
			Assert.Equal("Dead wood", definition[1].Description);
			Assert.Equal(4.5, definition.Data.Single(x => x.TreatmentUnitId == "B1").UserResult2);
			Assert.True(dialog<UserResultDialog>(() => click("userDefinedDataToolStripMenuItem"), d =>
			{
				// Compared in the invariant culture, so the check does not depend on the machine's
				// decimal separator.
				Assert.Equal("4.5", Convert.ToDouble(d.Grid.Rows[2].Cells[2].Value).ToString(System.Globalization.CultureInfo.InvariantCulture));
				press(d, "Cancel");
			}));
		}

		[Fact]
		public void CategoryAssignmentWritesTheDialogsDomainDataBackToTheActiveTemplate()
		{
			var template = _project.GetItem<ForestDomainTemplate>();
			Assert.True(template.Active);
			// The configuration that row 1 below selects by the name Conservation.
			var conservation = template.Configurations[1];

			Assert.True(dialog<CategoryAssignmentOverviewDialog>(() => click("controlCategoryAssignmentToolStripMenuItem"), d =>
			{
				Assert.Equal(new object[] { "Coniferous forest", "Broadleaved forest", "Mixed forest" }, d.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
				d.Grid.Rows[1].Cells[1].Value = CategoryAssignmentMethodType.Configuration;
				press(d, "OK");
				// Choosing Configuration without naming one fails validation, and the dialog stays
				// open.
				Assert.Equal("Choose a configuration for Broadleaved forest.", error(d));
				d.Grid.Rows[1].Cells[2].Value = "Conservation";
				d.Grid.Rows[2].Cells[1].Value = CategoryAssignmentMethodType.Excluded;
				press(d, "OK");
			}));

			Assert.Equal(new[] { CategoryAssignmentMethodType.Default, CategoryAssignmentMethodType.Configuration, CategoryAssignmentMethodType.Excluded },
				template.ForestDomains.Select(f => f.CategoryAssignmentMethod).ToArray());
			// Only the Configuration row gets a configuration Guid; the Default and Excluded rows
			// keep Guid.Empty.
			Assert.Equal(new[] { Guid.Empty, conservation.Guid, Guid.Empty }, template.ForestDomains.Select(f => f.ControlCategoryConfigurationGuid));

			// With no active template the command shows nothing.
			template.Active = false;
			Assert.False(dialog<CategoryAssignmentOverviewDialog>(() => click("controlCategoryAssignmentToolStripMenuItem"), d => press(d, "Cancel")));
		}

		[Fact]
		public void SpeciesClassEditorStoresTheClassesAndTheirColours()
		{
			Assert.True(dialog<SpeciesClassEditorForm>(() => click("_diagramColorsToolStripButton"), d =>
			{
				Assert.Equal(new object[] { "Pine", "Spruce", "Broadleaves", "Other" }, d.Grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value));
				// Column 1 lists the species of a class. Adding Spruce to Pine's row while the
				// Spruce class still holds it fails validation.
				d.Grid.Rows[0].Cells[1].Value = "Pine, Spruce";
				press(d, "OK");
				Assert.Equal("Spruce is in two classes.", error(d));
				d.Grid.Rows[0].Cells[0].Value = "Conifers";
				d.Grid.Rows[0].Cells[2].Value = "#0000FF";
				// The class is renamed Conifers and coloured blue, and the Spruce class is
				// removed. Spruce then belongs only to Conifers and takes its colour.
				d.Grid.Rows.RemoveAt(1);
				press(d, "OK");
			}));

			var classes = _project.GetItem<SpeciesClassControlTable>();
			Assert.Equal(new[] { "Conifers", "Broadleaves", "Other" }, classes.Classes.Select(c => c.Name));
			Assert.Equal(System.Drawing.Color.Blue.ToArgb(), classes.ClassOf(SpeciesGroupCode.Spruce).DrawingColor.ToArgb());
		}
	}
}
