/*
 * Serves as the application's main window: menu and toolbar clicks build commands that open tab
 * pages in TabbedGroups, dock the analysis-area panel, or run simulation, Monte Carlo, start-year
 * and habitat-model work through ExecuteCommand. The constructor fixes the required target tables,
 * and initializeCustomApplication then registers control and result tables, fetches the
 * InitialStateManager and ties each menu item's enabled state to a project predicate. Whenever the
 * project changes, changeProject re-executes the page commands while the tab area is hidden and
 * then selects a starting tab. One ProjectAreaControl instance is shared by the docked panel, the
 * area command and both refresh paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using Teldevex.Galrivik.ApplicationLayer.Common;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.UICommands;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.GIS.UI;
using Teldevex.Galrivik.DomainLayer.HabitatModel;
using Teldevex.Galrivik.DomainLayer.Localization;
using Teldevex.Galrivik.DomainLayer.ProductionModel;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.RegionalFramework;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.UI;
using Teldevex.Galrivik.DomainLayer.ReportHandling.UI;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling.UI;
using Teldevex.Galrivik.DomainLayer.StandReports;
using Teldevex.Galrivik.DomainLayer.UserDefined.UI;
using Teldevex.Galrivik.DomainLayer.ForestDomainHandling.UI;
using Teldevex.Galrivik.DomainLayer.ForestDomainHandling;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.StartYearManagement.UI;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo;

namespace Teldevex.Galrivik.ApplicationLayer.RegVis
{
	public partial class MainForm : ExtendedMainForm
	{
		#region Private variables
		/// <summary>
		/// Stays null until initializeCustomApplication fetches it from the service, yet
		/// changeProject and viewInitialStateCommand both dereference it.
		/// </summary>
		private InitialStateManager _initialStateManager;
		/// <summary>
		/// Created once in createCustomControls and never replaced, so the docked content and every
		/// viewAreaControlCommand point at this same instance.
		/// </summary>
		private ProjectAreaControl _projectAreaControl;
		#endregion Private variables

		#region Construction

		public MainForm()
		{
			InitializeComponent();
			RequiredTargetTables = SimulationManager.RequiredTables;
		}

		protected override void initializeCustomApplication()
		{
            // Registers the type, not an instance, with the shared ControlTableManager.
            ControlTableManager.AddControlTable(typeof(ProductionModelControlTable));

			// Without a loaded result service the simulation result tables are silently never
			// registered.
			if (ServiceManager.Instance.IsServiceLoaded<IResultService>())
				Service<IResultService>.Get().AddRequiredResultsTables(SimulationManager.RequiredResultTables());

			_initialStateManager = Service<InitialStateManager>.Get();

			// refreshAreaControl reads the event's sender as a nullable Guid, so raisers of this
			// event must pass that as sender.
			RefreshProjectArea += refreshAreaControl;

			// Supplies the text shown on the generate button while it is disabled.
			setDisabledTooltip(generateToolStripButton, Properties.Resources.MainForm_No_Area_Selected);

			// The items in this group are enabled only while a project is open.
			ProjectStatusHandler.AddToolStripItemsToEvaluate(ProjectStatusHandler.ProjectNotNull,
															 _viewSimulationSettingsToolStripMenuItem,
															 _viewSimulationResultsToolStripMenuItem,
															 _diagramColorsToolStripButton,
															 viewReportManagerToolStripMenuItem,
															 viewResultsAndDiagramsToolStripButton,
															 userDefinedDataToolStripMenuItem,
															 startYearToolStripMenuItem,
															 removeStartYearSimulationToolStripMenuItem,
                                                             controlCategoryAssignmentToolStripMenuItem);

			// Simulation, Monte Carlo and habitat-model actions additionally need the project to
			// have a target and areas.
			ProjectStatusHandler.AddToolStripItemsToEvaluate(ProjectStatusHandler.ProjectHasTargetAndAreas,
															 generateToolStripButton,
															 generateToolStripMenuItem,
															 _monteCarloToolStripButton,
															 _monteCarloToolStripMenuItem,
                                                             _runHabitatModelToolStripMenuItem);

            // A null result configuration or one without a SimulationManager disables the map
            // page.
            ProjectStatusHandler.AddToolStripItemsToEvaluate(project =>
            {
                var config = ResultConfiguration.GetResultConfiguration(project);
                return config != null && config.SimulationManager != null;
            },
            mapPageToolStripMenuItem);
		}

		protected override void changeProject()
		{
			base.changeProject();
			// Runs even when Project is null, so the manager always follows the current project.
			_initialStateManager.SetProject(Project);

			if (Project != null)
			{
				try
				{
					// The tab area stays hidden while six pages are opened, and the finally block
					// shows it again even if a command throws.
					TabbedGroups.Hide();
					
					ExecuteCommand(viewInitialStateCommand());
					ExecuteCommand(viewSimulationSettingsCommand());
					ExecuteCommand(viewSimulationResultsCommand());
					ExecuteCommand(viewMapResultsCommand());
					ExecuteCommand(viewTablesAndDiagramsCommand());
					ExecuteCommand(viewAreaControlCommand());

				    // Picks the starting tab. For example, with a valid forest database and a
				    // count of 250, the second page of the active leaf is selected; if the
				    // database is invalid or the count reaches 1000, the first one is.
				    if (_initialStateManager.AnalysisArea.ForestDbValid && _initialStateManager.AnalysisArea.GetTreatmentUnitCount(1000) < 1000)
				        TabbedGroups.ActiveLeaf.TabPages[1].Selected = true;
				    else
				        TabbedGroups.ActiveLeaf.TabPages[0].Selected = true;
				}
				finally
				{
					TabbedGroups.Show();
				}
			}
		}

		protected override void createCustomControls()
		{
			_projectAreaControl = new ProjectAreaControl();
			// The same control later serves as the docked panel, so these settings apply wherever
			// it is shown.
			_projectAreaControl.SelectionType = ProjectAreaControl.SelectionTypes.FullReport;
			_projectAreaControl.NodesSelectable = true;
		}

		protected override void addCustomContent(WindowContent wcBottom)
		{
			Content content = DockingHelper.GetContent(Properties.Resources.AnalysisAreaPageName, _projectAreaControl, DockingManager);
			Control window = DockingManager.AddContentWithState(content, State.DockRight);
			window.Width = 300; //Using the width in the designer does not seem to work
		}

        protected override void AnalysisAreaChanged()
        {
            base.AnalysisAreaChanged();
            // Refreshes with true here, whereas refreshAreaControl refreshes a single area Guid.
            _projectAreaControl.RefreshNodes(true);
        }
    
		#endregion Construction

		#region Private events

		private void analysisAreaWindowToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(viewAreaControlCommand());
		}

		private void mapPageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExecuteCommand(viewMapResultsCommand());
			}
			catch (Exception exception)
			{
			    // Only the map page catches its errors and shows them in a dialog; the other
			    // handlers let exceptions propagate.
			    new ErrorDialog(exception, true).ShowDialog();
			}
		}

		private void generateToolStripButton_Click(object sender, EventArgs e)
		{
			// The toolbar button and the menu item each build a fresh command that reports
			// progress through updateStatus.
			ExecuteCommand(new RegionalSimulationCommand(updateStatus));
		}

		private void generateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(new RegionalSimulationCommand(updateStatus));
		}

		private void startYearToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(new GrowToStartYearCommand(updateStatus));
		}

		private void removeStartYearSimulationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(new RemoveStartYearSimulationCommand(updateStatus));
		}

		private void _diagramColorsToolStripButton_Click(object sender, EventArgs e)
		{
			// The item is enabled only with an open project, but a project of another concrete
			// type would make this cast throw.
			ExecuteCommand(new OpenSpeciesClassEditorCommand((Project)Project));
		}

		private void initialStateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(viewInitialStateCommand());
		}

		private void viewReportManagerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(viewTablesAndDiagramsCommand());
		}

		private void _viewSimulationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(viewSimulationSettingsCommand());
		}

		private void _viewSimulationResultsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(viewSimulationResultsCommand());
		}

		#endregion Private events

		#region Private methods

		private void refreshAreaControl(object sender, EventArgs e)
		{
			// A sender of any type other than Guid? throws InvalidCastException; a null sender
			// passes a null Guid.
			Guid? areaGuid = (Guid?)sender;
			_projectAreaControl.RefreshNodes(areaGuid);
		}

		private ICommand viewMapResultsCommand()
		{
			// The map control is built lazily by the factory, and simulation type selection is
			// turned off.
			return new OpenTabPageCommand(TabbedGroups, Properties.Resources.MapResultPageName,
				() => new MapControlSingle(ResultType.tResultSimulation) { SimulationTypeIsSelectable = false }) { TabIndex = 4 };
		}

		private ICommand viewInitialStateCommand()
		{
			// Unlike the other page commands, the control is built eagerly and gets a new handler
			// subscription every time this method runs; the factory merely returns it.
			InitialStateContainerControl initStateCtrl = new InitialStateContainerControl(_initialStateManager);
			initStateCtrl.OnNewBufferZoneResults += onNewBufferZoneResults;

			return new OpenTabPageCommand(TabbedGroups, Properties.Resources.InitialStatePageName, () => initStateCtrl, false, true) { TabIndex = 2 };
		}

		private ICommand viewTablesAndDiagramsCommand()
		{
			return
				new OpenTabPageCommand(TabbedGroups, Properties.Resources.TablesAndDiagramsPageName, () => new ReportContainerControl(true) { ShowSimulationTypeControl = false, ShowResults = true, IncludeOptimization = false })
					{ TabIndex = 5 };
		}

		private ICommand viewSimulationSettingsCommand()
		{
			// The method group serves as the factory, so a settings control is built only when the
			// factory is invoked.
			return new OpenTabPageCommand(TabbedGroups, Properties.Resources.SimulationSettingsPageName, createSimulationSettingsControl, false, true) { TabIndex = 2 };
		}

		private ICommand viewSimulationResultsCommand()
		{
			return new OpenTabPageCommand(TabbedGroups, Properties.Resources.SimulationResultPageName, () =>
			{
				// Configures the result list for simulation results with its toolbar shown, and
				// treats optimizations as simulations.
				var rc = new ResultsContainerControl();
				rc.ResultListControl.UseOptimizationsAsSimulations = true;
				rc.ResultListControl.ResultType = ResultType.tResultSimulation;
				rc.ResultListControl.ShowToolbar = true;
				rc.ResultListControl.ShowSimulationTypeControl = false;
				rc.ShowAllTreatmentUnitsTab = true;
				return rc;
			}, false, true) { TabIndex = 3 };
		}

		private ICommand viewAreaControlCommand()
		{
			// The factory always returns the shared panel instead of creating a new control.
			return new OpenContentPageCommand(DockingManager, Properties.Resources.AnalysisAreaPageName, State.DockRight, () => _projectAreaControl);
		}

		private Control createSimulationSettingsControl()
		{
			// The control receives updateStatus and the form's ProgressBar so it can report
			// progress.
			return new SettingsContainerControl(updateStatus, ProgressBar);
		}

		#endregion Private methods

		#region Protected methods (overrides)
		#endregion Protected methods (overrides)

		private void userDefinedDataToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// The wait cursor spans construction and display of the modal dialog, and finally
				// restores the default cursor even on failure.
				Cursor = Cursors.WaitCursor;
				UserResultDialog f = new UserResultDialog();
				f.ShowDialog(this);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

        protected override IEnumerable<IProjectStart> GetProjectStarts()
        {
            var starts = new List<IProjectStart>();
            starts.AddRange(base.GetProjectStarts());
            var start = new ProjectHandling.RegWiseStart();
            // Inserting at index 0 puts this start ahead of every start supplied by the base
            // class.
            starts.Insert(0, start);
            return starts;
        }

		private void _rerunSimulationToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void habitatModelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteCommand(new RunHabitatModelCommand());
		}

		private void _monteCarloToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The Monte Carlo toolbar button and menu item share this handler.
			ExecuteCommand(new RegionalMonteCarloCommand(updateStatus));
		}

        private void controlCategoryAssignmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Returns silently if the project service is missing, the active project is not a
            // Project, or no ForestDomainTemplate is active.
            if (ServiceManager.Instance.IsServiceLoaded<IProjectService>())
            {
                var project = ServiceManager.Instance.GetService<IProjectService>().ActiveProject as Project;
                if (project != null)
                {
                    var fdt = project.GetItems(typeof(ForestDomainTemplate)).Cast<ForestDomainTemplate>().FirstOrDefault(t => t.Active);
                    if (fdt == null)
                        return;

                    var dialog = new CategoryAssignmentOverviewDialog(fdt);
                    // Nothing is written unless the dialog returns OK, so cancelling leaves the
                    // domains unchanged.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        var result = dialog.DomainData;
                        // Entries are matched to forest domains by position: with three results,
                        // domains 0, 1 and 2 receive Item2 as assignment method and Item3 as
                        // configuration Guid.
                        for (int i = 0; i < result.Count; i++)
                        {
                            fdt.ForestDomains[i].CategoryAssignmentMethod = result[i].Item2;
                            fdt.ForestDomains[i].ControlCategoryConfigurationGuid = result[i].Item3;
                        }                 
                    }
                }
            }
        }
	}
}
