/*
 * Builds the View, Treatment and Tools menus and wires them to one shared TreatmentManager, which
 * is handed to the table, saved-simulations and 3D pages, the diagram selection and the visual
 * forest manager. Picking a treatment-unit node in the area tree sets the manager's unit. Changing
 * project clears that unit, then opens the three pages and brings the table to the front.
 * Treatment items and Save tree list run through withUnit, so they act only once a unit is chosen.
 * While the table page lives, its own menu items sit in the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using Teldevex.Galrivik.ApplicationLayer.Common;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Commands;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram;
using Teldevex.Galrivik.ApplicationLayer.StandVis.ProjectHandling;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Properties;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Table;
using Teldevex.Galrivik.ApplicationLayer.StandVis.UI;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.UICommands;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis
{
	/// <summary>
	/// StandVis's main window: the treatment unit chosen in the Area Selection window is stepped
	/// through its periods from the Treatment menu and shown on the Table, Saved simulations and 3D
	/// view pages.
	/// </summary>
	public class MainForm : ExtendedMainForm
	{
		/// <summary>
		/// Share of the stems that a thinning removes; the P0 format also shows it in the Thin
		/// item's text as 30 percent, written in the current culture's style.
		/// </summary>
		private const double ThinningShare = 0.3;

		/// <summary>
		/// Created in the field initializer so it already exists when the constructor hands it to
		/// the VisualForestManager; every page and menu action uses this one instance.
		/// </summary>
		private readonly TreatmentManager _treatmentManager = new TreatmentManager();
		private readonly VisualForestManager _visualForestManager;
		private readonly MenuStrip _menu = new MenuStrip();
		private ProjectAreaControl _projectAreaControl;
		private DiagramSelection _diagramSelection;
		private GraphicalView _graphicalView;
		/// <summary>
		/// Folder of the last tree list saved: null before the first save, then the command's
		/// DefaultSaveDir, so the next save starts there.
		/// </summary>
		private string _treeListFolder;

		public MainForm()
		{
			Text = "StandVis";
			SelectArea = true;
			AllowPricelist = true;
			_visualForestManager = new VisualForestManager(_treatmentManager);
			var view = new ToolStripMenuItem("&View", null,
				new ToolStripMenuItem(Resources.TablePageName, null, (s, e) => ExecuteCommand(tablePageCommand())),
				new ToolStripMenuItem(Resources.SavedSimulationsPage, null, (s, e) => ExecuteCommand(savedSimulationsPageCommand())),
				new ToolStripMenuItem("&Diagrams...", null, (s, e) => showDiagramSelection()),
				new ToolStripMenuItem(Resources._3DViewPageName, null, (s, e) => ExecuteCommand(graphicalViewPageCommand())),
				new ToolStripMenuItem(Resources.AnalysisAreaPageName, null, (s, e) => ExecuteCommand(areaSelectionCommand())));
			// When NextPeriod returns false the period does not advance, and the status bar points
			// to the max-periods setting instead.
			var treatment = new ToolStripMenuItem("&Treatment", null,
				new ToolStripMenuItem("&Next period", null, (s, e) => withUnit(() => { if (!_treatmentManager.NextPeriod()) updateStatus("The planning horizon is reached (Tools > Change max periods).", 0); }), Keys.Control | Keys.Right),
				new ToolStripMenuItem($"&Thin ({ThinningShare:P0} of the stems)", null, (s, e) => withUnit(() => _treatmentManager.Thin(ThinningShare)), Keys.Control | Keys.T),
				new ToolStripMenuItem("&Back", null, (s, e) => withUnit(() => _treatmentManager.Back()), Keys.Control | Keys.Left),
				new ToolStripSeparator(),
				new ToolStripMenuItem("&Save simulation", null, (s, e) => withUnit(() => _treatmentManager.SaveSimulation((Project)Project))));
			var tools = new ToolStripMenuItem("T&ools", null,
				new ToolStripMenuItem("Change &max periods...", null, (s, e) => ExecuteCommand(new ChangeMaxPeriodsCommand(Project, _treatmentManager))),
				new ToolStripMenuItem("&Species classes...", null, (s, e) => editSpeciesClasses()),
				new ToolStripMenuItem("Save &tree list...", null, (s, e) => withUnit(saveTreeList)));
			_menu.Items.AddRange(new ToolStripItem[] { view, treatment, tools });
			Controls.Add(_menu);
			// Registers every item of the three drop-down menus under the ProjectNotNull
			// condition; the separator counts as one of the treatment items.
			ProjectStatusHandler.AddToolStripItemsToEvaluate(ProjectStatusHandler.ProjectNotNull,
				view.DropDownItems.Cast<ToolStripItem>().Concat(treatment.DropDownItems.Cast<ToolStripItem>()).Concat(tools.DropDownItems.Cast<ToolStripItem>()).ToArray());
		}

		/// <summary>
		/// Called by the message pump whenever the application is idle: the 3D view draws its picture.
		/// </summary>
		public void Render() => _graphicalView?.Render();

		protected override IEnumerable<IProjectStart> GetProjectStarts() =>
			new IProjectStart[] { new StandwiseStart() }.Concat(base.GetProjectStarts());

		protected override void createCustomControls()
		{
			_projectAreaControl = new ProjectAreaControl { NodesSelectable = true };
			_projectAreaControl.Tree.AfterSelect += (s, e) =>
			{
				// Only nodes tagged with a TreatmentUnit change the unit; selecting any other node
				// leaves the current unit in place.
				if (e.Node.Tag is TreatmentUnit unit)
					_treatmentManager.SetTreatmentUnit(unit, (Project)Project);
			};
			// The sender carries the id of the node to refresh and is cast to a nullable Guid, so
			// a null sender passes null.
			RefreshProjectArea += (s, e) => _projectAreaControl.RefreshNodes((Guid?)s);
		}

		protected override void addCustomContent(WindowContent wcBottom)
		{
			DockingManager.AddContentWithState(DockingHelper.GetContent(Resources.AnalysisAreaPageName, _projectAreaControl, DockingManager), State.DockRight).Width = 250;
		}

		protected override void AnalysisAreaChanged()
		{
			base.AnalysisAreaChanged();
			_projectAreaControl.RefreshNodes(true);
		}

		protected override void changeProject()
		{
			base.changeProject();
			// The old unit belongs to the previous project, so it is cleared before any page
			// opens. The table is selected last so that it ends up in front of the other two
			// pages.
			_treatmentManager.SetTreatmentUnit(null, null);
			if (Project != null)
			{
				ExecuteCommand(tablePageCommand());
				ExecuteCommand(savedSimulationsPageCommand());
				ExecuteCommand(graphicalViewPageCommand());
				DockingHelper.FindTabPage(TabbedGroups, Resources.TablePageName).Selected = true;
			}
		}

		/// <summary>
		/// Each call builds a new command, and the lambda creates the page's control only when the
		/// command calls it.
		/// </summary>
		private ICommand tablePageCommand() => new OpenTabPageCommand(TabbedGroups, Resources.TablePageName, () =>
		{
			var table = new TableViewControl(_treatmentManager);
			// The table's own menu joins the main menu while the page is open. Mono keeps a moved item's
			// old (hidden) strip as its parent unless it is removed from it first.
			var items = table.GetMainMenuItems();
			foreach (var item in items)
				item.Owner.Items.Remove(item);
			_menu.Items.AddRange(items);
			// When the table is disposed, its items leave the main menu again, so reopening the
			// page does not add them a second time.
			table.Disposed += (s, e) => Array.ForEach(items, _menu.Items.Remove);
			return table;
		});

		private ICommand savedSimulationsPageCommand() => new OpenTabPageCommand(TabbedGroups, Resources.SavedSimulationsPage, () =>
		{
			var page = new SavedSimulationViewControl(_treatmentManager);
			// A saved program's treatments are replayed on the shared manager, not on a copy held
			// by the page.
			page.ApplyTreatmentProgram += (s, e) => _treatmentManager.ApplyTreatmentProgram(e.Treatments);
			return page;
		});

		private ICommand graphicalViewPageCommand() => new OpenTabPageCommand(TabbedGroups, Resources._3DViewPageName, () =>
		{
			var view = new GraphicalView(_treatmentManager, _visualForestManager);
			// Clearing the field on disposal makes Render do nothing until the 3D page is opened
			// again.
			view.Disposed += (s, e) => _graphicalView = null;
			return _graphicalView = view;
		});

		private ICommand areaSelectionCommand() =>
			new OpenContentPageCommand(DockingManager, Resources.AnalysisAreaPageName, State.DockRight, () => _projectAreaControl);

		/// <summary>
		/// Shows the diagram selection beside the main window; the diagrams chosen there open as pages.
		/// </summary>
		private void showDiagramSelection()
		{
			// A closed selection form is disposed and cannot be shown again, so a new one is
			// built. Otherwise the open one is shown again and brought to the front.
			if (_diagramSelection == null || _diagramSelection.IsDisposed)
				_diagramSelection = new DiagramSelection(_treatmentManager, TabbedGroups);
			_diagramSelection.Show(this);
			_diagramSelection.Activate();
		}

		private void editSpeciesClasses()
		{
			ExecuteCommand(new Commands.OpenSpeciesClassEditorCommand((Project)Project, _visualForestManager));
			// The table's species class rows take the classes as they are now.
			(DockingHelper.FindTabPage(TabbedGroups, Resources.TablePageName)?.Control as TableViewControl)?.ReloadData();
		}

		private void saveTreeList()
		{
			// Passes the unit and visual forest as they are now, and starts in the folder used
			// last time.
			var command = new SaveTreeListToFileCommand((Project)Project, _treatmentManager.TreatmentUnit, _visualForestManager.VisualForest, _treeListFolder, false);
			ExecuteCommand(command);
			_treeListFolder = command.DefaultSaveDir;
		}

		private void withUnit(Action action)
		{
			// Guards every Treatment item and Save tree list: without a unit the action never
			// runs.
			if (_treatmentManager.TreatmentUnit == null)
				updateStatus("Choose a treatment unit in the Area Selection window.", 0);
			else
				action();
		}
	}
}
