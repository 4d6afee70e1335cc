/*
 * Tests of program start-up, the new-project wizard, menu enable rules, and saving and reopening a
 * project, each run against the shared service manager and a real main form. startServices and
 * showForm repeat the start-up steps, and other test classes import this class statically to reuse
 * them. find and item search control and menu trees by type or name. Each test instance gets its
 * own temporary directory for forest and project files, which Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Teldevex.Galrivik.ApplicationLayer.RegVis;
using Teldevex.Galrivik.ApplicationLayer.RegVis.ProjectHandling;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RegVis.Tests
{
	public class ProjectTests : IDisposable
	{
		/// <summary>
		/// U1 lies in North (12.5 ha, pine and birch), U2 in South (8 ha, spruce), and U3 in no
		/// area, so only U1 and U2 are in the analysis area.
		/// </summary>
		private const string Forest = "unit;U1;North;12.5\ntree;Pine;450;22.5;18;65\ntree;Birch;120;14;13.5;40\n"
			+ "unit;U2;South;8\ntree;Spruce;900;16;14;45\nunit;U3;;3\ntree;Oak;50;35;21;120\n";
		/// <summary>
		/// A fresh name per test instance, so files from different tests never collide.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "regvis-tests-" + Guid.NewGuid().ToString("N"));

		public ProjectTests() => Directory.CreateDirectory(_dir);

		public void Dispose() => Directory.Delete(_dir, true);

		private string file(string name, string text)
		{
			string path = Path.Combine(_dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		// The service setup of Program.Main.
		internal static ProjectService startServices()
		{
			// The include flags are set on the loaded services before ActivateServices. The
			// program test shows that activated services add the forest and result store to new
			// projects, and add nothing after shutdown.
			ServiceManager.Instance.LoadServices();
			ServiceManager.Instance.GetService<IForestService>().IncludeInNewProjects = true;
			var results = ServiceManager.Instance.GetService<IResultService>();
			results.IncludeInNewProjects = true;
			results.AddToProjectsWhenMissing = true;
			ServiceManager.Instance.ActivateServices();
			return Service<ProjectService>.Get();
		}

		internal static MainForm showForm()
		{
			var form = new MainForm();
			form.Show();
			// Processes the messages queued by Show, so the form is set up before tests search its
			// controls.
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Checks the direct children first, then searches each child's subtree in order; returns
		/// null when no T exists anywhere below.
		/// </summary>
		internal static T find<T>(Control parent) where T : Control =>
			parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(find<T>).FirstOrDefault(c => c != null);

		/// <summary>
		/// Matches at this level first, then recurses only into the drop-downs of menu items.
		/// </summary>
		internal static ToolStripItem item(ToolStripItemCollection items, string name) =>
			items.Cast<ToolStripItem>().FirstOrDefault(i => i.Name == name)
				?? items.OfType<ToolStripMenuItem>().Select(i => item(i.DropDownItems, name)).FirstOrDefault(i => i != null);

		private Project newProject(MainForm form, string forest)
		{
			// Goes through the wizard's start page, then the import page, then Finish, as a user
			// would; Finish returns false on a bad file.
			var wizard = form.CreateProjectWizard();
			Assert.IsType<RegWiseStart>(wizard.SelectedStart);
			Assert.True(wizard.Next());
			var import = wizard.Pages.OfType<ImportForestPage>().Single();
			import.FileName = file("forest.txt", forest);
			Assert.True(wizard.Finish());
			return wizard.Project;
		}

		[Fact]
		public void ProgramStartsServicesAndOpensTheProjectNamedOnTheCommandLine()
		{
			// A saved project for Main to open from its command line.
			var saved = new Project { Name = "Saved" };
			saved.AddItem(ForestFileReader.Read(new StringReader(Forest)));
			string path = Path.Combine(_dir, "saved.gproj");
			saved.Save(path);

			IProject active = null;
			Project created = null;
			EventHandler close = null;
			// Runs when Program.Main's message loop first goes idle. It records the active
			// project, creates one more project while the services are still active, then closes
			// every form so Main returns.
			close = (s, e) =>
			{
				Application.Idle -= close;
				active = Service<IProjectService>.Get().ActiveProject;
				created = Service<ProjectService>.Get().NewProject("new");
				// Copied with ToList, since closing forms changes OpenForms.
				foreach (var form in Application.OpenForms.Cast<Form>().ToList())
					form.Close();
			};
			Application.Idle += close;
			// Main is non-public, so it is invoked by reflection with the saved project's path as
			// its argument.
			typeof(MainForm).Assembly.GetType("Teldevex.Galrivik.ApplicationLayer.RegVis.Program")
				.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { path } });

			Assert.Equal(path, active.FileName);
			Assert.Equal(3, active.GetItem<ForestData>().TreatmentUnits.Count);
			// Activated services add the forest and the result store with the simulation's tables.
			Assert.NotNull(created.GetItem<ForestData>());
			Assert.Equal(new[] { "Result", "Result_TreatmentData" }, created.GetItem<ResultStore>().Tables);
			Assert.True(ServiceManager.Instance.IsServiceLoaded<Teldevex.Galrivik.DomainLayer.RegionalFramework.InitialStateManager>());
			// Deactivated on shutdown: a new project gets nothing.
			Assert.Empty(Service<ProjectService>.Get().NewProject("after").Items);
		}

		[Fact]
		public void NewProjectThroughRegWiseStartBecomesActiveAndOpensThePages()
		{
			var projects = startServices();
			using (var form = showForm())
			{
				var project = newProject(form, Forest);

				Assert.Same(project, projects.ActiveProject);
				Assert.Equal(3, project.GetItem<ForestData>().TreatmentUnits.Count);
				// U3 belongs to no area, so two of the three units are counted.
				Assert.Equal(2, project.GetItem<AnalysisArea>().GetTreatmentUnitCount(1000));
				var pages = find<TabbedGroups>(form).ActiveLeaf.TabPages;
				Assert.Equal(new[] { "Start", "Initial State", "Regional Settings", "Regional Analysis", "Map", "Tables and Diagrams" },
					pages.Select(p => p.Title));
				// The Initial State tab is the one selected after the wizard finishes.
				Assert.True(pages[1].Selected);
				var areaControl = find<ProjectAreaControl>(form);
				Assert.True(areaControl.Parent.Visible);
				Assert.Equal(new[] { "North", "South" }, find<TreeView>(areaControl).Nodes.Cast<TreeNode>().Select(n => n.Text));
			}
		}

		[Fact]
		public void EnableRulesFollowTheProject()
		{
			var projects = startServices();
			using (var form = showForm())
			{
				var settings = item(form.MainMenuStrip.Items, "_viewSimulationSettingsToolStripMenuItem");
				var generate = item(form.MainMenuStrip.Items, "generateToolStripMenuItem");
				// With no active project, both items are disabled.
				Assert.False(settings.Enabled);
				Assert.False(generate.Enabled);

				var noAreas = new Project { Name = "no areas" };
				// One unit with an empty area name gives a project without areas, so the settings
				// become available but Generate stays off.
				noAreas.AddItem(ForestFileReader.Read(new StringReader("unit;U1;;1\ntree;Pine;100;20;15;50\n")));
				projects.SetActiveProject(noAreas);
				Assert.True(settings.Enabled);
				Assert.False(generate.Enabled);

				newProject(form, Forest);
				Assert.True(generate.Enabled);

				// Clearing the active project disables the items again.
				projects.SetActiveProject(null);
				Assert.False(settings.Enabled);
			}
		}

		[Theory]
		[InlineData("tree;Pine;100;20;15;50\n", "Line 1: a tree comes before the first unit.")]
		[InlineData("unit;U1;A;1\ntree;Larch;100;20;15;50\n", "Line 2: unknown species 'Larch'.")]
		[InlineData("unit;U1;A;1\ntree;Pine;100;20;15\n", "Line 2: a tree line has 6 fields, this one 5.")]
		[InlineData("unit;U1;A;x\n", "Line 1: 'x' is not a number of 0 or more.")]
		[InlineData("unit;U1;A;1\nunit;U1;B;1\n", "Line 2: treatment unit 'U1' appears twice.")]
		[InlineData("unit;U1;A;1\n", "The forest file has no lines of the table(s) tree.")]
		public void ABadForestFileKeepsTheWizardOnItsPage(string forest, string error)
		{
			var projects = startServices();
			using (var form = showForm())
			{
				var wizard = form.CreateProjectWizard();
				wizard.Next();
				wizard.Pages.OfType<ImportForestPage>().Single().FileName = file("bad.txt", forest);

				// Finish fails, the message appears as a label on the wizard, and no project
				// becomes active.
				Assert.False(wizard.Finish());
				Assert.Contains(error, wizard.Controls.OfType<Label>().Select(l => l.Text));
				Assert.Null(projects.ActiveProject);
			}
		}

		[Fact]
		public void ASavedProjectOpensWithItsForest()
		{
			var projects = startServices();
			Project project;
			using (var form = showForm())
				project = newProject(form, Forest);
			string path = Path.Combine(_dir, "p.gproj");
			project.Save(path);

			var opened = projects.OpenProject(path);

			Assert.Same(opened, projects.ActiveProject);
			Assert.Equal(project.Name, opened.Name);
			var forest = opened.GetItem<ForestData>();
			Assert.Equal(new[] { "U1", "U2", "U3" }, forest.TreatmentUnits.Select(u => u.Id));
			// U1's second tree is the birch line, read back field by field.
			var tree = forest.TreatmentUnits[0].Trees[1];
			Assert.Equal((Teldevex.Galrivik.DomainLayer.CommonForestModels.SpeciesGroupCode.Birch, 120, 14, 13.5, 40),
				(tree.SpeciesGroup, tree.Stems, tree.Diameter, tree.Height, tree.Age));
			Assert.Equal(new[] { "U2" }, forest.Areas.Single(a => a.Name == "South").TreatmentUnitIds);
			Assert.Equal(2, opened.GetItem<AnalysisArea>().GetTreatmentUnitCount(1000));
		}
	}
}
