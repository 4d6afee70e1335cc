/*
 * Tests the optimisation-planning application: Program.Main opening the project named on the
 * command line, and the new-project wizard whose Planwise start imports a forest file and a model
 * file. Forest and model inputs are semicolon-separated text written to temporary files by file,
 * which records each path so that Dispose deletes them all. planwiseWizard and optimizationPage
 * set up the import page, either inside a wizard or on its own for a given project, and the tests
 * then check which model items the project ends up holding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teldevex.Galrivik.ApplicationLayer.PlanVis;
using Teldevex.Galrivik.ApplicationLayer.PlanVis.ProjectHandling;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.UI;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlanVis.Tests
{
	public class PlanVisTests : IDisposable
	{
		/// <summary>
		/// Two units, U1 of 12.5 and U2 of 8 with an empty second field, each followed by one tree
		/// line.
		/// </summary>
		private const string Forest = "unit;U1;North;12.5\ntree;Pine;450;22.5;18;65\nunit;U2;;8\ntree;Spruce;900;16;14;45\n";
		/// <summary>
		/// Maximising, with a '#' first line, two objective terms and one area constraint of two
		/// terms, at most 15.
		/// </summary>
		private const string Harvest = "# cut U1 and U2\nmodel;Harvest\nobjective;max;x1;3200;x2;2100\nconstraint;area;x1;12.5;x2;8;<=;15\n";
		/// <summary>
		/// Minimising, with two constraints; used to replace Harvest.
		/// </summary>
		private const string Flow = "model;Flow\nobjective;min;y;1\nconstraint;even;y;1;>=;2\nconstraint;cap;y;1;<=;9\n";
		private readonly List<string> _files = new List<string>();

		public void Dispose() => _files.ForEach(File.Delete);

		private string file(string text)
		{
			// GetTempFileName creates the file, and the path is recorded before writing so that
			// Dispose removes it even if the write fails.
			string path = Path.GetTempFileName();
			_files.Add(path);
			File.WriteAllText(path, text);
			return path;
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

		private NewProjectWizard planwiseWizard(MainForm form, out OptimizationPageControl control)
		{
			// The optimisation page is the wizard's first page once Next succeeds; the forest page
			// is given the Forest text.
			var wizard = form.CreateProjectWizard();
			Assert.IsType<PlanwiseStart>(wizard.SelectedStart);
			Assert.True(wizard.Next());
			control = Assert.IsType<OptimizationPageControl>(wizard.Pages[0].Control);
			wizard.Pages.OfType<ImportForestPage>().Single().FileName = file(Forest);
			return wizard;
		}

		private static ICustomPage optimizationPage(IProject project, bool import, string modelFile)
		{
			// Builds a fresh start's pages for the given project with no wizard; Single requires
			// exactly one.
			var page = new PlanwiseStart().GetCustomPages(project).Single();
			var control = (OptimizationPageControl)page.Control;
			control.DoImport = import;
			control.FileName = modelFile;
			return page;
		}

		private string newProjectFile()
		{
			var project = new Project { Name = "Saved" };
			project.AddItem(new ProjectModel(project, ModelFileReader.Read(file(Harvest))));
			// An empty temporary file serves as the save target, so it is deleted with the rest.
			string path = file("");
			project.Save(path);
			return path;
		}

		[Fact]
		public void ProgramStartsTheServicesAndOpensTheMainWindowWithTheProjectNamedOnTheCommandLine()
		{
			string path = newProjectFile();
			MainForm window = null;
			IProject active = null;
			Project created = null;
			EventHandler close = null;
			// On the first idle the handler checks the window, records the active project, creates
			// a project while the services are still active, and then closes the window so that
			// Main returns.
			close = (s, e) =>
			{
				Application.Idle -= close;
				window = Application.OpenForms.OfType<MainForm>().Single();
				Assert.True(window.Visible);
				active = Service<IProjectService>.Get().ActiveProject;
				created = Service<ProjectService>.Get().NewProject("new");
				window.Close();
			};
			Application.Idle += close;
			typeof(MainForm).Assembly.GetType("Teldevex.Galrivik.ApplicationLayer.PlanVis.Program")
				.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { path } });

			Assert.Equal("Saved - PlanVis", window.Text);
			Assert.Equal(path, active.FileName);
			var model = active.GetItem<ProjectModel>().Model;
			Assert.Equal(("Harvest", true, "area"), (model.Name, model.Maximize, model.Constraints.Single().Name));
			Assert.NotNull(created.GetItem<ForestData>());
			Assert.NotNull(created.GetItem<ResultStore>());
			// Deactivated on shutdown: a new project gets nothing.
			Assert.Empty(Service<ProjectService>.Get().NewProject("after").Items);
		}

		[Fact]
		public void ANewPlanwiseProjectGetsTheModelAndASecondImportReplacesIt()
		{
			var projects = startServices();
			using (var form = new MainForm())
			{
				form.Show();
				var wizard = planwiseWizard(form, out var control);
				Assert.True(control.DoImport);
				control.FileName = file(Harvest);
				// Import is on by default, so finishing reads the model file along with the forest
				// file.
				Assert.True(wizard.Finish());

				var project = wizard.Project;
				Assert.Same(project, projects.ActiveProject);
				Assert.Equal(2, project.GetItem<ForestData>().TreatmentUnits.Count);
				var model = project.GetItem<ProjectModel>().Model;
				Assert.Equal("Harvest", model.Name);
				Assert.Equal(new[] { ("x1", 3200.0), ("x2", 2100.0) }, model.Objective.Select(t => (t.Variable, t.Coefficient)));
				var area = model.Constraints.Single();
				Assert.Equal(("<=", 15.0, 2), (area.Relation, area.RightHandSide, area.Terms.Count));

				var page = optimizationPage(project, true, file(Flow));
				Assert.True(page.IsValid(out _));
				// Saving the page again imports Flow, and the project then holds that one model
				// item only.
				page.Save(project);

				var replaced = project.GetItems(typeof(ProjectModel)).Cast<ProjectModel>().Single().Model;
				Assert.Equal(("Flow", false), (replaced.Name, replaced.Maximize));
				Assert.Equal(new[] { "even", "cap" }, replaced.Constraints.Select(c => c.Name));
			}
		}

		/// <summary>
		/// The rejected inputs are no file name, a model with no objective line, and an objective
		/// direction of best.
		/// </summary>
		[Theory]
		[InlineData(null)]
		[InlineData("model;Broken\nconstraint;area;x1;1;<=;15\n")]
		[InlineData("model;Broken\nobjective;best;x1;1\n")]
		public void WithImportOnAndNoModelThePageIsInvalid(string model)
		{
			var projects = startServices();
			using (var form = new MainForm())
			{
				form.Show();
				var wizard = planwiseWizard(form, out var control);
				// null stands for an empty file name rather than a file.
				control.FileName = model == null ? "" : file(model);

				Assert.False(wizard.Next());
				Assert.Contains("Couldn't load model", wizard.Controls.OfType<Label>().Select(l => l.Text));
				Assert.False(wizard.Finish());
				// No project is made active when the wizard cannot finish.
				Assert.Null(projects.ActiveProject);
			}
		}

		[Fact]
		public void WithImportOffThePageIsValidAndLeavesTheProjectAlone()
		{
			var project = new Project { Name = "p" };
			var old = new ProjectModel(project, new Model { Name = "Old" });
			project.AddItem(old);

			// With import off, the page is valid despite a model file being set, and saving leaves
			// the old model as the project's only item.
			var page = optimizationPage(project, false, file(Flow));
			Assert.True(page.IsValid(out string error));
			Assert.Equal("", error);
			page.Save(project);

			Assert.Same(old, project.Items.Single());
		}
	}
}
