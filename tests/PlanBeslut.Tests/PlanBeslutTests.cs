/*
 * Drives the planning-decision application through its main window: most tests start the services,
 * show the window, make a three-plan project active, work the views through menu clicks and the
 * controls found in them, and read back the model or the evaluated-results grid. The tests run one
 * at a time because they share the service singleton, the process-wide settings and Application
 * events. Services must start before the window is created, and the project is activated only
 * after the window is shown. Modal dialogs are answered from Application.Idle by answer, and the
 * last three tests check the scoring rules on a model built without a window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Teldevex.Galrivik.ApplicationLayer.PlanBeslut;
using Teldevex.Galrivik.ApplicationLayer.PlanBeslut.ProjectHandling;
using Teldevex.Galrivik.BaseLayer.AppSettings;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.Utilities.AppHelpers;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.Mcda;
using Teldevex.Galrivik.DomainLayer.Mcda.UI;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.ValueModel;
using Xunit;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlanBeslut.Tests
{
	// Three plans on a forest of one 10 ha unit: (harvest, volume) per ha A (50, 100), B (20, 200),
	// C (30, 150), so the figures are total harvest 500/200/300 m³ and final volume 1000/2000/1500 m³.
	public class PlanBeslutTests : IDisposable
	{
		/// <summary>
		/// Tab titles in order; the view-menu test pairs Views[i + 1] with its i-th menu item.
		/// </summary>
		private static readonly string[] Views = { "Start", "Method", "Criteria", "Stakeholders", "Criteria assignment", "Plans", "Results" };
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own folder.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "planbeslut-tests-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Read once here so that Dispose can restore it after tests point it at _dir.
		/// </summary>
		private readonly string _databaseAddress = AppSettingsManager.Settings<ServerSettings>().DatabaseAddress;
		private MainForm _form;

		public PlanBeslutTests() => Directory.CreateDirectory(_dir);

		public void Dispose()
		{
			// The form goes first, the address is written back only if a test changed it, and then
			// the folder is deleted with everything saved in it.
			_form?.Dispose();
			if (AppSettingsManager.Settings<ServerSettings>().DatabaseAddress != _databaseAddress)
				AppSettingsManager.Settings<ServerSettings>().DatabaseAddress = _databaseAddress;
			Directory.Delete(_dir, true);
		}

		// The service steps of Program.Main.
		private static ProjectService startServices()
		{
			var services = ServiceManager.Instance;
			services.LoadServices();
			services.GetService<IForestService>().IncludeInNewProjects = true;
			var results = services.GetService<IResultService>();
			results.IncludeInNewProjects = results.AddToProjectsWhenMissing = true;
			services.ActivateServices();
			return Service<ProjectService>.Get();
		}

		/// <summary>
		/// Period 0 has volume 100 for every plan; period 1 carries the plan's own harvest and
		/// volume per hectare.
		/// </summary>
		private static Simulation simulation(string name, double harvest, double volume) => new Simulation
		{
			Name = name,
			Results =
			{
				new PeriodResult { TreatmentUnitId = "U1", Period = 0, Volume = 100 },
				new PeriodResult { TreatmentUnitId = "U1", Period = 1, Volume = volume, Harvest = harvest }
			}
		};

		/// <summary>
		/// Every call saves to the same plans.gproj in _dir, so the project has a file name and a
		/// second call overwrites the file.
		/// </summary>
		private Project threePlans()
		{
			var project = new Project { Name = "Plans" };
			project.AddItem(new ForestData { TreatmentUnits = { new TreatmentUnit { Id = "U1", Hectares = 10 } } });
			project.AddItem(new ResultStore { Simulations = { simulation("A", 50, 100), simulation("B", 20, 200), simulation("C", 30, 150) } });
			project.Save(Path.Combine(_dir, "plans.gproj"));
			return project;
		}

		// The main window shown with the project active.
		private McdaModel open(Project project)
		{
			var projects = startServices();
			_form = new MainForm();
			_form.Show();
			Application.DoEvents();
			projects.SetActiveProject(project);
			return project.GetItem<McdaModel>();
		}

		private T view<T>() where T : Control => find<T>(_form);

		/// <summary>
		/// Direct children are checked before any deeper control, then each child's subtree in
		/// order. Returns the first match, or null if none.
		/// </summary>
		private static T find<T>(Control parent) where T : Control =>
			parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(find<T>).FirstOrDefault(c => c != null);

		/// <summary>
		/// Every descendant of parent in pre-order, parent itself excluded.
		/// </summary>
		private static IEnumerable<Control> all(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(all(c)));

		/// <summary>
		/// Matches by Name in this collection first, then inside each menu item's drop-down. A name
		/// found nowhere gives null.
		/// </summary>
		private static ToolStripItem item(ToolStripItemCollection items, string name) =>
			items.Cast<ToolStripItem>().FirstOrDefault(i => i.Name == name)
				?? items.OfType<ToolStripMenuItem>().Select(i => item(i.DropDownItems, name)).FirstOrDefault(i => i != null);

		private void click(string name) => item(_form.MainMenuStrip.Items, name).PerformClick();

		/// <summary>
		/// Evaluated on each access, so it reads the current tabs after views are added or removed.
		/// </summary>
		private IList<TabPage> pages => view<TabbedGroups>().ActiveLeaf.TabPages;

		// Criteria Economy > Harvest (total harvest) and Ecology > Volume (final volume), made in the criteria view.
		private (CriteriaNode economy, CriteriaNode ecology) twoLevelCriteria()
		{
			var editor = view<CriteriaEditor>();
			CriteriaNode add(string parent, string leaf, string figure)
			{
				var tree = find<TreeView>(editor);
				tree.SelectedNode = tree.Nodes[0];
				var node = editor.AddCriterion(parent);
				editor.AddCriterion(leaf);
				find<ComboBox>(editor).SelectedItem = figure;
				return node;
			}
			return (add("Economy", "Harvest", PlanAlternative.TotalHarvest), add("Ecology", "Volume", PlanAlternative.FinalVolume));
		}

		private void checkPlans() => find<ListView>(view<PlanControl>()).Items.Cast<ListViewItem>().ToList().ForEach(i => i.Checked = true);

		private void weigh(string stakeholder, params (CriteriaNode node, double weight)[] weights)
		{
			// Single throws unless exactly one tab carries the stakeholder's title.
			var control = (WeightAssignTreeControl)pages.Single(p => p.Title == stakeholder).Control;
			foreach (var (node, weight) in weights)
			{
				var tree = find<TreeView>(control);
				// Only top-level tree nodes are searched, matched by Tag, so weights here go on
				// top-level criteria such as Economy and Ecology.
				tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Tag == node);
				find<NumericUpDown>(control).Value = (decimal)weight;
			}
		}

		/// <summary>
		/// Opens the results view through the menu on each call, then maps every column header
		/// after the first to its values in row order. Values are rounded to four places to match
		/// figures such as 0.4583.
		/// </summary>
		private Dictionary<string, double[]> results()
		{
			click("evaluatedResultsToolStripMenuItem");
			var grid = find<DataGridView>(view<EvaluatedResultsControl>());
			return grid.Columns.Cast<DataGridViewColumn>().Skip(1).ToDictionary(c => c.HeaderText,
				c => grid.Rows.Cast<DataGridViewRow>().Select(r => Math.Round((double)r.Cells[c.Index].Value, 4)).ToArray());
		}

		// Runs click; the first open form that matches is handed to answer.
		private static void answer(Action click, Func<Form, bool> match, Action<Form> answer)
		{
			EventHandler idle = null;
			idle = (s, e) =>
			{
				var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
				if (form == null)
					return;
				Application.Idle -= idle;
				answer(form);
			};
			Application.Idle += idle;
			try
			{
				click();
			}
			finally
			{
				// Unhooks even when no form matched or click threw.
				Application.Idle -= idle;
			}
		}

		[Fact]
		public void ProgramOpensTheProjectNamedOnTheCommandLineWithTheViewsInTheirOrder()
		{
			var saved = threePlans();
			saved.AddItem(new Pricelist { Name = "Timber" });
			saved.Save(saved.FileName);
			IProject active = null;
			string[] titles = null;
			EventHandler close = null;
			// Main runs the message loop until the window closes. On the first idle the handler
			// records the active project and the tab titles, then closes the window so that Main
			// returns.
			close = (s, e) =>
			{
				Application.Idle -= close;
				var window = Application.OpenForms.OfType<MainForm>().Single();
				active = Service<IProjectService>.Get().ActiveProject;
				titles = find<TabbedGroups>(window).ActiveLeaf.TabPages.Select(p => p.Title).ToArray();
				window.Close();
			};
			Application.Idle += close;
			// Main is static and non-public, so it is invoked by reflection with the project path
			// as its only argument.
			typeof(MainForm).Assembly.GetType("Teldevex.Galrivik.ApplicationLayer.PlanBeslut.Program")
				.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { saved.FileName } });

			Assert.Equal(saved.FileName, active.FileName);
			Assert.Equal(Views, titles);
			Assert.NotNull(active.GetItem<McdaModel>());
			Assert.Null(active.GetItem<Pricelist>());
		}

		[Fact]
		public void EachViewReopensWithItsTitleFromTheViewMenu()
		{
			open(threePlans());
			// The method view is shown after the project change; a view selected later shows its control.
			Assert.True(pages[1].Selected);
			pages[2].Selected = true;
			Assert.True(pages[2].Control.Visible);
			var items = new[] { "mcdaModelToolStripMenuItem", "goalEditorToolStripMenuItem", "viewStakeholderEditorToolStripMenuItem",
				"criteriaAssignmentToolStripMenuItem", "plansToolStripMenuItem", "evaluatedResultsToolStripMenuItem" };
			for (int i = 0; i < items.Length; i++)
			{
				var page = pages.Single(p => p.Title == Views[i + 1]);
				var control = page.Control;
				// The page is removed and its control detached, so the click must build a new page
				// around the same control instance.
				pages.Remove(page);
				page.Controls.Remove(control);

				click(items[i]);

				Assert.Same(control, pages.Single(p => p.Title == Views[i + 1]).Control);
			}
		}

		[Fact]
		public void AViewKeptAcrossProjectsShowsInItsNewPage()
		{
			open(threePlans());
			// DoEvents lets pending window messages run before the next step reads positions.
			void show(TabPage page)
			{
				page.Selected = true;
				Application.DoEvents();
			}
			show(pages.Single(p => p.Title == "Criteria"));
			Service<ProjectService>.Get().SetActiveProject(threePlans());
			var page = pages.Single(p => p.Title == "Criteria");
			show(page);

			// The view's window lies within its page's (under Mono it stayed parked at the screen's corner).
			var view = page.Control.RectangleToScreen(page.Control.ClientRectangle);
			Assert.True(page.RectangleToScreen(page.ClientRectangle).Contains(view), view.ToString());
		}

		[Fact]
		public void TheViewMenuBringsAnOpenViewToTheFront()
		{
			open(threePlans());
			pages.Single(p => p.Title == "Results").Selected = true;

			click("goalEditorToolStripMenuItem");

			Assert.True(pages.Single(p => p.Title == "Criteria").Selected);
		}

		[Fact]
		public void AStakeholderGetsItsWeightTabWhichFollowsItsNameAndGoesWithIt()
		{
			var model = open(threePlans());
			var editor = view<StakeholderEditor>();

			// A new stakeholder gets the last tab, already selected. Its title and the assignment
			// grid's second column follow renames.
			editor.AddStakeholder("Owner");

			Assert.IsType<WeightAssignTreeControl>(pages.Last().Control);
			Assert.Equal(("Owner", true), (pages.Last().Title, pages.Last().Selected));
			editor.RenameSelected("Forest owner");
			Assert.Equal("Forest owner", pages.Last().Title);
			Assert.Equal("Forest owner", find<DataGridView>(view<CriteriaAssignmentControl>()).Columns[1].HeaderText);
			editor.RemoveSelected();
			Assert.Equal(Views, pages.Select(p => p.Title));
			Assert.Empty(model.Stakeholders);
		}

		[Fact]
		public void CriteriaAreAddedRenamedAndRemovedInTheCriteriaView()
		{
			var model = open(threePlans());
			var editor = view<CriteriaEditor>();
			int changes = 0;
			// Counted from here: the add, the rename and the remove each raise the event once,
			// giving 3.
			editor.NodeConfigurationChanged += (s, e) => changes++;
			var tree = find<TreeView>(editor);
			tree.SelectedNode = tree.Nodes[0];
			editor.AddCriterion("Jobs");
			editor.RenameSelected("Employment");
			Assert.Equal("Employment", model.Root.Children.Single().Name);

			editor.RemoveSelected();
			Assert.Empty(model.Root.Children);
			Assert.Equal(3, changes);
		}

		[Fact]
		public void TwoStakeholdersScoreTheThreePlansByTheirWeights()
		{
			open(threePlans());
			find<ComboBox>(view<McdalModelEditor>()).SelectedItem = WeightMethod.DirectWeighting;
			var (economy, ecology) = twoLevelCriteria();
			checkPlans();
			var editor = view<StakeholderEditor>();
			editor.AddStakeholder("Owner");
			// Owner weighs economy 3 to ecology 1; Nature weighs them the other way round.
			weigh("Owner", (economy, 3), (ecology, 1));
			editor.AddStakeholder("Nature");
			weigh("Nature", (economy, 1), (ecology, 3));

			// Harvest scaled A 1, B 0, C 1/3; volume A 0, B 1, C 1/2.
			var scores = results();
			// Each score is a weighted sum of the scaled values. Owner's C is 0.75 × 1/3 + 0.25 ×
			// 1/2 = 0.375, Nature's C is 0.25 × 1/3 + 0.75 × 1/2 ≈ 0.4583, and Mean averages the
			// two, (0.375 + 0.4583) / 2 ≈ 0.4167.
			Assert.Equal(new[] { 0.75, 0.25, 0.375 }, scores["Owner"]);
			Assert.Equal(new[] { 0.25, 0.75, 0.4583 }, scores["Nature"]);
			Assert.Equal(new[] { 0.5, 0.5, 0.4167 }, scores["Mean"]);

			// Nature leaves economy out: only the volume counts for it.
			var assignment = find<DataGridView>(view<CriteriaAssignmentControl>());
			int row = assignment.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == economy).Index;
			// Column 1 is Owner and column 2 is Nature, in the order they were added. With economy
			// cleared, only volume counts for Nature, so its scores become the scaled volumes 0, 1
			// and 0.5.
			assignment[2, row].Value = false;
			Assert.Equal(new[] { 0.0, 1, 0.5 }, results()["Nature"]);
			// Node texts are split at ':' so that only the criterion name is compared.
			Assert.DoesNotContain("Economy", find<TreeView>(pages.Single(p => p.Title == "Nature").Control).Nodes.Cast<TreeNode>().Select(n => n.Text.Split(':')[0]));
		}

		[Fact]
		public void CheckingAPlanWhenWeightsAreSetAsksAndYesClearsTheLeafWeights()
		{
			// No plan is checked yet, and weights sit on both the economy node and its harvest
			// leaf.
			var model = open(threePlans());
			find<ComboBox>(view<McdalModelEditor>()).SelectedItem = WeightMethod.DirectWeighting;
			var (economy, _) = twoLevelCriteria();
			var harvest = economy.Children[0];
			view<StakeholderEditor>().AddStakeholder("Owner");
			var owner = model.Stakeholders[0];
			model.SetWeight(owner, economy, 2);
			model.SetWeight(owner, harvest, 5);
			var plan = find<ListView>(view<PlanControl>()).Items[0];
			Func<Form, bool> messageBox = f => f.Text == "Change plans";
			// Button texts may hold '&' mnemonic markers, so these are stripped before comparing.
			void press(Form box, string text) => all(box).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();

			// No undoes the check and keeps the leaf weight of 5.
			answer(() => plan.Checked = true, messageBox, box => press(box, "No"));
			Assert.False(plan.Checked);
			Assert.Empty(model.SelectedPlans);
			Assert.Equal(5, McdaModel.GetWeight(owner, harvest));

			// Yes keeps the check, clears the leaf weight to null and keeps the parent's weight of
			// 2.
			answer(() => plan.Checked = true, messageBox, box => press(box, "Yes"));
			Assert.True(plan.Checked);
			Assert.Single(model.SelectedPlans);
			Assert.Null(McdaModel.GetWeight(owner, harvest));
			Assert.Equal(2, McdaModel.GetWeight(owner, economy));
		}

		[Fact]
		public void PublishWritesTheModelAndFetchAddsTheOnlineUsersColumn()
		{
			var model = open(threePlans());
			// With the address set to _dir, publishing writes under _dir/PlanEval/<model id>.
			AppSettingsManager.Settings<ServerSettings>().DatabaseAddress = _dir;
			var (economy, ecology) = twoLevelCriteria();
			checkPlans();
			view<StakeholderEditor>().AddStakeholder("Owner");

			click("_publishToolStripMenuItem");

			string folder = Path.Combine(_dir, "PlanEval", model.ModelId.ToString());
			var lines = File.ReadAllLines(Path.Combine(folder, "model.txt"));
			// A top-level criterion line has an empty parent id and an empty figure; a leaf line
			// names its parent and its figure.
			Assert.Contains($"criterion;{economy.Id};;Economy;;more", lines);
			Assert.Contains($"criterion;{economy.Children[0].Id};{economy.Id};Harvest;{PlanAlternative.TotalHarvest};more", lines);
			Assert.Equal(new[] { "A", "B", "C" }, lines.Where(l => l.StartsWith("plan;")).Select(l => l.Split(';')[2]));
			Assert.Contains("stakeholder;Owner", lines);
			Assert.Equal(Project.Load(Path.Combine(_dir, "plans.gproj")).GetItem<McdaModel>().ModelId, model.ModelId);

			model.PlanWeightMethod = WeightMethod.DirectWeighting;
			// The users folder must already exist, because File.WriteAllText creates no folders.
			// Anna's economy 1 to ecology 3 repeats Nature's weights, hence Nature's scores.
			File.WriteAllText(Path.Combine(folder, "users", "Anna.txt"), $"# Anna's weights\n{economy.Id};1\n{ecology.Id};3\n");
			click("_fetchUserWeightsToolStripMenuItem");

			Assert.Equal(new[] { 0.25, 0.75, 0.4583 }, results()["Anna"]);
			var list = find<ListBox>(view<StakeholderEditor>());
			list.SelectedItem = list.Items.Cast<IStakeholder>().Single(s => s.Name == "Anna");
			view<StakeholderEditor>().ViewSelected();
			var online = (WeightAssignOnlineUser)pages.Single(p => p.Title == "Anna").Control;
			Assert.Equal(new[] { "Economy 1", "Ecology 3" }, find<ListView>(online).Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
			// A second fetch of the same file leaves one temporary stakeholder, not two.
			click("_fetchUserWeightsToolStripMenuItem");
			Assert.Single(model.TemporaryStakeholders);
		}

		[Fact]
		public void AWrongLineInAUsersFileIsShownAndNothingIsFetched()
		{
			var model = open(threePlans());
			AppSettingsManager.Settings<ServerSettings>().DatabaseAddress = _dir;
			string users = Path.Combine(_dir, "PlanEval", model.ModelId.ToString(), "users");
			Directory.CreateDirectory(users);
			File.WriteAllText(Path.Combine(users, "Bo.txt"), "Economy;2\n");
			string shown = null;

			// The error dialog is modal; answer reads its first text box and closes it so that the
			// click returns.
			answer(() => click("_fetchUserWeightsToolStripMenuItem"), f => f is ErrorDialog, dialog =>
			{
				shown = find<TextBox>(dialog).Text;
				dialog.Close();
			});

			Assert.StartsWith(Path.Combine(users, "Bo.txt") + ", line 1: expected \"criterion id;weight\"", shown);
			Assert.Empty(model.TemporaryStakeholders);
		}

		[Fact]
		public void ANewProjectStartsWithAModelOrTakesItFromATemplate()
		{
			// Saved so that the template page can load it by file name.
			var template = new Project { Name = "Template" };
			template.AddItem(new McdaModel { Root = { Children = { new CriteriaNode { Name = "Economy" } } }, Stakeholders = { new Stakeholder { Name = "Owner" } } });
			template.Save(Path.Combine(_dir, "template.gproj"));
			open(threePlans());
			var wizard = _form.CreateProjectWizard();
			// The default start gives a project whose model has no stakeholders.
			Assert.IsType<PlanEvalStart>(wizard.SelectedStart);
			Assert.True(wizard.Finish());
			Assert.Empty(wizard.Project.GetItem<McdaModel>().Stakeholders);

			wizard = _form.CreateProjectWizard();
			wizard.SelectedStart = find<ListBox>(wizard).Items.OfType<LoadFromTemplateStart>().Single();
			Assert.True(wizard.Next());
			var page = (LoadFromTemplateStart.TemplatePage)wizard.Pages.Single();
			Assert.False(page.IsValid(out string error));
			page.FileName = template.FileName;
			Assert.True(wizard.Finish());

			var model = Service<IProjectService>.Get().ActiveProject.GetItem<McdaModel>();
			Assert.Equal("Economy", model.Root.Children.Single().Name);
			// The criteria and the stakeholder come from the template, but the model gets a new
			// id.
			Assert.NotEqual(template.GetItem<McdaModel>().ModelId, model.ModelId);
			Assert.Equal("Owner", model.Stakeholders.Single().Name);
			var editor = view<StakeholderEditor>();
			find<ListBox>(editor).SelectedIndex = 0;
			editor.ViewSelected();
			Assert.IsType<WeightAssignTreeControl>(pages.Single(p => p.Title == "Owner").Control);
		}

		// The rules the scores rest on, on the model of a project with the three plans checked.
		private static (McdaModel, Stakeholder, CriteriaNode economy, CriteriaNode ecology) ruleModel()
		{
			var project = new Project();
			project.AddItem(new ForestData { TreatmentUnits = { new TreatmentUnit { Id = "U1", Hectares = 10 } } });
			project.AddItem(new ResultStore { Simulations = { simulation("A", 50, 100), simulation("B", 20, 200), simulation("C", 30, 150) } });
			var model = McdaModel.Of(project);
			model.PlanWeightMethod = WeightMethod.DirectWeighting;
			var economy = new CriteriaNode { Name = "Economy", Children = { new CriteriaNode { Name = "Harvest", Figure = PlanAlternative.TotalHarvest } } };
			var ecology = new CriteriaNode { Name = "Ecology", Children = { new CriteriaNode { Name = "Volume", Figure = PlanAlternative.FinalVolume } } };
			model.Root.Children.AddRange(new[] { economy, ecology });
			model.SelectedPlans.AddRange(model.GetPlans().Select(p => p.Id));
			var stakeholder = new Stakeholder { Name = "S" };
			model.AddStakeholder(stakeholder);
			model.SetWeight(stakeholder, economy, 3);
			return (model, stakeholder, economy, ecology);
		}

		/// <summary>
		/// The scores come in the order of Evaluate's values, which the tests expect as A, B, C.
		/// </summary>
		private static double[] scores(McdaModel model, IStakeholder stakeholder) =>
			model.Evaluate(stakeholder).Values.Select(v => Math.Round(v, 4)).ToArray();

		[Fact]
		public void NoWeightingGivesTheCriteriaOfALevelTheSameWeight()
		{
			var (model, stakeholder, economy, _) = ruleModel();
			Assert.Equal(new[] { 0.75, 0.25, 0.375 }, scores(model, stakeholder));

			// With no weighting the 3 is ignored and each top criterion gets 0.5, so A is 0.5 × 1
			// = 0.5 and C is 0.5 × 1/3 + 0.5 × 1/2 ≈ 0.4167.
			model.PlanWeightMethod = WeightMethod.NoWeighting;

			Assert.Equal(0.5, model.NormalizedWeight(stakeholder, economy, model.GetSelectedPlans()));
			Assert.Equal(new[] { 0.5, 0.5, 0.4167 }, scores(model, stakeholder));
		}

		[Fact]
		public void WhereLessIsBetterTheScaleIsReversed()
		{
			var (model, stakeholder, economy, _) = ruleModel();
			model.PlanWeightMethod = WeightMethod.NoWeighting;
			// B now scores 0.5 × 1 + 0.5 × 1 = 1, and C scores 0.5 × 2/3 + 0.5 × 1/2 ≈ 0.5833.
			economy.Children[0].MoreIsBetter = false;

			// Harvest scaled A 0, B 1, C 2/3.
			Assert.Equal(new[] { 0.0, 1, 0.5833 }, scores(model, stakeholder));
		}

		[Fact]
		public void ALeafNotConfiguredIsLeftOut()
		{
			var (model, stakeholder, economy, ecology) = ruleModel();
			model.PlanWeightMethod = WeightMethod.NoWeighting;
			// Jobs has no figure. The unchanged scores, and Harvest's normalized weight of 1
			// within economy, show that neither new leaf counts.
			economy.Children.Add(new CriteriaNode { Name = "Jobs" });
			ecology.Children.Add(new CriteriaNode { Name = "Period 9", Figure = "Harvest, period 9 (m³)" });

			Assert.Equal(new[] { 0.5, 0.5, 0.4167 }, scores(model, stakeholder));
			Assert.Equal(1, model.NormalizedWeight(stakeholder, economy.Children[0], model.GetSelectedPlans()));
		}
	}
}
