/*
 * Runs the main window of a multi-criteria decision application. The constructor creates or
 * obtains the method, criteria, plan, results and criteria-assignment views. Whenever a project
 * becomes active, changeProject opens those views as tabs at fixed indices, and it rebuilds the
 * stakeholder editor and the per-stakeholder weight-assignment controls. Listeners are detached
 * from the model watched so far before the base switch runs, and attached to the new project's
 * model at the end. Stakeholder, item, node-configuration and web-fetch events all lead to
 * updateTabs, which refreshes results and criteria assignment from the current model. Menu items,
 * toolbar buttons and link labels open a tab and switch the visible one, while publish and fetch
 * use a database context built from the server settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using PlanEvalWeb.Data.Data;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.AppSettings;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ComponentModel;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.UICommands;
using Teldevex.Galrivik.BaseLayer.Utilities;
using Teldevex.Galrivik.BaseLayer.Utilities.AppHelpers;
using Teldevex.Galrivik.BaseLayer.Views;
using Teldevex.Galrivik.DomainLayer;
using Teldevex.Galrivik.DomainLayer.Applications;
using Teldevex.Galrivik.DomainLayer.Mcda;
using Teldevex.Galrivik.DomainLayer.Mcda.UI;
using Teldevex.Galrivik.DomainLayer.Mcda.Web;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ValueModel;
using Teldevex.Galrivik.ApplicationLayer.PlanBeslut.ProjectHandling;
using Teldevex.Galrivik.ApplicationLayer.PlanBeslut.Properties;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Teldevex.Galrivik.ApplicationLayer.PlanBeslut
{
    public class MainForm : MainFormBase
    {
        /// <summary>
        /// The next five views are assigned once in the constructor and reused across projects; the
        /// open-tab methods hand these same instances back to OpenTabPageCommand.
        /// </summary>
        readonly CriteriaEditor _goalEditor;
        readonly McdalModelEditor _mcdaModelEditor;
        readonly PlanControl _planControl;
        /// <summary>
        /// Rebuilt on every project change because it is constructed with the project; it is null
        /// until the first project has been opened.
        /// </summary>
        StakeholderEditor _stakeholderEditor;
        /// <summary>
        /// Keeps the current server-settings handler so changeProject can unsubscribe it before
        /// adding a new one, which leaves exactly one subscription however many projects are
        /// opened.
        /// </summary>
        PropertyChangedEventHandler _serverSettingsChanged;
        /// <summary>
        /// The model AddEventListeners subscribed to; RemoveEventListeners detaches from this
        /// stored reference because Project already points at the next project by then.
        /// </summary>
        McdaModel _listenedModel;
        readonly EvaluatedResultsControl _evaluatedResultsTab;
        private readonly CriteriaAssignmentControl _criteriaAssignmentControl;

        #region TABINDEX_CONSTANTS

        /// <summary>
        /// Positions of the views in the active tab leaf, used both as OpenTabPageCommand.TabIndex
        /// and as the page index in setVisibleTabs; position 0 is expected to hold the start page.
        /// </summary>
        private const int TAB_INDEX_START_PAGE = 0;
        private const int TAB_INDEX_MCDA_METHOD = 1;
        private const int TAB_INDEX_GOAL_EDITOR = 2;
        private const int TAB_INDEX_STAKEHOLDERS = 3;
        private const int TAB_INDEX_CRITERIA_ASSIGN = 4;
        private const int TAB_INDEX_PLANS = 5;
        private const int TAB_INDEX_RESULTS = 6;

        #endregion

        /// <summary>
        /// Denna dictionary håller reda på vilken enskild stakeholders tab som hör ihop med
        /// vilken. Efter det att en enskild stakeholder tas bort måste den finnas kvar här
        /// tills dess att dess tabb stängts (annars tas den inte som active). Detta kan göras
        /// på något smartare sätt, om man skapar en egen implemetation av IStakeholder för en
        /// borttagen stakeholder. Denna implementation skulle innehålla all data som finns i
        /// Stakeholder idag + en union av kriterier som hör ihop med de olika vyerna.
        /// </summary>
        private readonly Dictionary<IStakeholder, Control> _stakeHolderTabs = new Dictionary<IStakeholder, Control>();
        private List<LinkLabel> _tableMenuItemsLinkingToTabsInActiveProject;
        private Color _inactiveTableMenuItemsColor;
        private Color _selectTableMenuItemColor;
        private int _selectedTableMenuRow;
        private int _prevSelectedTableMenuRow;
        /// <summary>
        /// Maps a view or command type to its row in the table menu; filled by
        /// setUpTableMenuDictionary.
        /// </summary>
        private Dictionary<Type, int> _tableMenuControlDictionary;
        /// <summary>
        /// The model whose FetchFromWebComplete is observed; it is swapped in the
        /// ActiveProjectChanged handler.
        /// </summary>
        private McdaModel _model;

        public MainForm()
            : base(true)
        {
            InitializeComponent();

            // SystemColors.Window follows the user's system colour scheme rather than a fixed
            // colour.
            _selectTableMenuItemColor = SystemColors.Window;

            _mcdaModelEditor = new McdalModelEditor();
            _goalEditor = new CriteriaEditor();
            _planControl = new PlanControl();
            // newPlanEvalContext returns null if the connection string cannot be built, so the
            // results control may start without a database context.
            _evaluatedResultsTab = new EvaluatedResultsControl(newPlanEvalContext());
            // Obtained through GetInstance rather than constructed here.
            _criteriaAssignmentControl = CriteriaAssignmentControl.GetInstance();

            // Plan checkbox changes go through planControl_NotifyPlansSelected, which may ask the
            // user before re-weighting and can undo the change.
            _planControl.NotifyPlansSelected += planControl_NotifyPlansSelected;

            setUpTableMenuDictionary();

            // The MainFile is only listening on ProjectChanged events.
            Service<IProjectService>.Get().ActiveProjectChanged += (sender, args) =>
                {
                    // Reads the newly active project back from the service instead of from the
                    // event arguments; it is null when the project is closed.
                    var proj = Service<IProjectService>.Get().ActiveProject;

                    if (proj != null)
                    {
                        // Hack that removes all pricelists from the conf-project. If this object is part of the
                        // DomainLayer in the 1 dimensional decision support system it must be removed in that applications
                        // project w
                        var pl = proj.GetItem<Pricelist>();
                        if (pl != null)
                            proj.RemoveItem(pl);
                    }

                    // Detaching from the previous model first keeps a replaced model from still
                    // refreshing the tabs when a later fetch completes on it.
                    if (_model != null)
                        _model.FetchFromWebComplete -= OnFetchCompleted;

                    // May be null when no model is current, so the subscription is guarded.
                    _model = McdaModel.GetCurrentMcdaModel();
                    if (_model != null)
                        _model.FetchFromWebComplete += OnFetchCompleted;
                    
                };
        }

        /// <summary>
        /// FetchFromWebComplete may be raised off the UI thread. In that case the handler re-enters
        /// itself through Invoke, which blocks until the UI thread has run updateTabs.
        /// </summary>
        private void OnFetchCompleted(object sender, EventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => OnFetchCompleted(this, eventArgs)));
                return;
            }
            
            updateTabs();
        }

        private void setUpTableMenuDictionary()
        {
            // These are table-menu row numbers, a separate numbering from the TAB_INDEX constants.
            // For example, McdalModelEditor is row 3 here but tab 1 there, because rows start at 1
            // and row 2 belongs to the open-project command.
            var startPageIndex = 1;
            var openProjectIndex = 2;
            var methodIndex = 3;
            var goalEditorIndex = 4;
            var stakeholdersIndex = 5;
            var criteriaAssignIndex = 6;
            var plansIndex = 7;
            var resultsIndex = 8;
            _tableMenuControlDictionary = new Dictionary<Type, int>
            {
                { typeof(StartPageControl), startPageIndex },
                { typeof(OpenProjectCommand), openProjectIndex },
                { typeof(McdalModelEditor), methodIndex },
                { typeof(CriteriaEditor), goalEditorIndex },
                { typeof(StakeholderEditor), stakeholdersIndex },
                { typeof(CriteriaAssignmentControl), criteriaAssignIndex },
                { typeof(PlanControl), plansIndex },
                { typeof(EvaluatedResultsControl), resultsIndex }
            };
        }

        /// <summary>
        /// Registers every project-dependent menu item and toolbar button, including publish and
        /// fetch weights, with ProjectStatusHandler under its ProjectNotNull condition.
        /// </summary>
        protected override void initializeCustomApplication()
        {
            ProjectStatusHandler.AddToolStripItemsToEvaluate(ProjectStatusHandler.ProjectNotNull,
                                                             goalEditorToolStripMenuItem,
                                                             viewCriteriaEditorToolStripButton,
                                                             viewStakeholderEditorToolStripButton,
                                                             viewStakeholderEditorToolStripMenuItem,
                                                             criteriaAssignToolStripButton,
                                                             criteriaAssignmentToolStripMenuItem,
                                                             plansToolStripButton,
                                                             plansToolStripMenuItem,
                                                             evaluatedResultsToolStripButton,
                                                             evaluatedResultsToolStripMenuItem,
                                                             _publishToolStripMenuItem,
                                                             _fetchUserWeightsToolStripMenuItem);
        }

        /// <summary>
        /// Ordering matters. Listeners come off first, the base class switches the project, the old
        /// stakeholder tabs are closed before loadStakeholderTabs refills the dictionary, and
        /// listeners go back on only after all tabs exist.
        /// </summary>
        protected override void changeProject()
        {
            // Listeners are removed before base.changeProject. Project already refers to the new
            // project here, so they are removed from the model they were added to.
            RemoveEventListeners();
            base.changeProject();

            // With no project nothing is rebuilt, and no listeners are reattached.
            if (Project == null)
                return;

            // Remove the tabs with the names of old (removed) stakeholders.
            foreach (var kvp in _stakeHolderTabs)
            {
                // Only tree controls are subscribed to the goal editor and the project-changed
                // event, so only they are unhooked before their tab closes; otherwise the closed
                // controls would keep receiving events.
                var wat = kvp.Value as WeightAssignTreeControl;
                if (wat != null)
                {
                    wat.StopListeningToProjectChangedEvent();
                    _goalEditor.NodeConfigurationChanged -= wat.UpdateStatusChange;
                }
                // Tabs are found by stakeholder name, so the name must still match the tab title
                // at this point.
                ExecuteCommand(new CloseTabPageCommand(TabbedGroups, kvp.Key.Name, true));
            }

            // Clears and refills _stakeHolderTabs from the new model; the close loop above must
            // run first because it walks the old entries.
            loadStakeholderTabs();
            // A new editor is needed because it is bound to the new project; its ViewStakeholder
            // and StakeholderChanged events are wired to this form.
            _stakeholderEditor = new StakeholderEditor(Project, newPlanEvalContext());
            _stakeholderEditor.ViewStakeholder += viewStakeholderEventHandler;
            _stakeholderEditor.StakeholderChanged += stakeHoldersChanged;

            // Observe server setting changes, with one handler whatever the number of projects opened
            AppSettingsManager.Settings<ServerSettings>().PropertyChanged -= _serverSettingsChanged;
            // The assignment inside the += stores the lambda in the field, so the next project
            // change can remove it.
            AppSettingsManager.Settings<ServerSettings>().PropertyChanged += _serverSettingsChanged = (o, e) =>
            {
                // Only a change of database address or name replaces the editor's context; other
                // server-setting changes are ignored.
                if (e.PropertyName == nameof(ServerSettings.DatabaseAddress) || 
                    e.PropertyName == nameof(ServerSettings.DatabaseName))
                    _stakeholderEditor.SetDbContext(newPlanEvalContext());
            };

            // Opens the six fixed views, each at its TAB_INDEX position, refreshes their data, and
            // then brings the MCDA method tab to the front.
            openMethodChoiceTab();
            openViewStakeHolderTab();
            openGoalEditorTab();
            openCriteriaAssignmentTab();
            openPlanAlternativesTab();
            openEvaluatedResultsTab();
            updateTabs();
            setVisibleTabs(TAB_INDEX_MCDA_METHOD);

            // Subscribes to the new project's model and records it in _listenedModel for the next
            // RemoveEventListeners.
            AddEventListeners();
        }

        protected override void _tabbedGroups_PageChanged(TabbedGroups tg, TabPage tp)
        {
            // The base handler runs first, including when tp is null.
            base._tabbedGroups_PageChanged(tg, tp);

            // The tab page is null when there is no project.
            if (tp == null)
                return;

            var selectedViewType = tp.Control.GetType();
        }

        /// <summary>
        /// Returnerar ordnat enligt nedanstående
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<IProjectStart> GetProjectStarts()
        {
            // The project start options are returned in this order: PlanEval start, load from
            // template, then blank project.
            return new IProjectStart[]
                {
                    new PlanEvalStart(),
                    new LoadFromTemplateStart(), 
                    new BlankProjectStart(),
                };
        }

        #region Open table tab methods
        /// <summary>
        /// The factory lambda returns the existing editor, so reopening reuses the same control;
        /// the title is taken from the menu item's text.
        /// </summary>
        private void openMethodChoiceTab()
        {
            ExecuteCommand(new OpenTabPageCommand(TabbedGroups, mcdaModelToolStripMenuItem.Text, () => _mcdaModelEditor, false, false) { TabIndex = TAB_INDEX_MCDA_METHOD });
        }

        /// <summary>
        /// Växlar den vänstra delen av skärmen (panel2) så att den visas med rätt data,
        /// alltså med aktuell tab härskande.
        /// </summary>
        /// <param name="tabIndex"></param>
        private void setVisibleTabs(int tabIndex)
        {
            // Every page in the active leaf is hidden and deselected before the requested page is
            // shown.
            foreach (TabPage tp in TabbedGroups.ActiveLeaf.TabPages)
            {
                tp.Control.Hide();
                tp.Selected = false;
                tp.Hide();
            }

            // An out-of-range index leaves every page hidden. For example, with seven pages (start
            // page plus six views) index 6 shows results, but with only three pages index 6 shows
            // nothing.
            if (tabIndex < TabbedGroups.ActiveLeaf.TabPages.Count)
            {
                TabbedGroups.ActiveLeaf.TabPages[tabIndex].Show();
                TabbedGroups.ActiveLeaf.TabPages[tabIndex].Control.Show();
                TabbedGroups.ActiveLeaf.TabPages[tabIndex].Selected = true;
            }
        }

        private void openEvaluatedResultsTab()
        {
            // Opens the shared results control at TAB_INDEX_RESULTS.
            ExecuteCommand(new OpenTabPageCommand(TabbedGroups, evaluatedResultsToolStripMenuItem.Text, () => _evaluatedResultsTab, false, false) { TabIndex = TAB_INDEX_RESULTS });
        }
        #endregion

        /// <summary>
        /// Updates edited and derived data in all tabs
        /// ie. GoalEditor, all assignWeight and evaluation results
        /// </summary>
        private void updateTabs()
        {
            // Results are recomputed first. Criteria assignment then gets both regular and
            // temporary stakeholders and the flattened node values of the current model.
            _evaluatedResultsTab.UpdateResults();
            var model = McdaModel.GetCurrentMcdaModel();
            _criteriaAssignmentControl.UpdateData(model.StakeHoldersAndTemporaryStakeholders, model.GetFlatNodesStructure().Values);
        }

        /// <summary>
        /// Add event listeners here!
        /// </summary>
        private void AddEventListeners()
        {
            // Reads the model from Project rather than McdaModel.GetCurrentMcdaModel, and stores
            // it so the same instance is unsubscribed later.
            var mcdaModel = _listenedModel = Project.GetItem<McdaModel>();

            if (mcdaModel != null)
            {
                mcdaModel.StakeholderAdded += model_StakeholderAdded;
                mcdaModel.StakeholderRemoved += model_StakeholderRemoved;
                mcdaModel.StakeholderIncludedNodesChanged += model_StakeholderIncludedNodesChanged;
                mcdaModel.ItemChanged += model_ItemChanged;
            }

            if(_goalEditor != null)
            {
                // Any node configuration change in the criteria editor refreshes the derived tabs.
                _goalEditor.NodeConfigurationChanged += updateTabsOnEvent;
            }
        }

        void model_ItemChanged(object sender, EventArgs e)
        {
            // Model item changes may arrive off the UI thread, so the handler re-invokes itself on
            // the UI thread with the same arguments.
            if (InvokeRequired)
            {
                Invoke(new EventHandler<EventArgs>(model_ItemChanged), sender, e);
                return;
            }
            updateTabs();
        }

        void model_StakeholderIncludedNodesChanged(IStakeholder stakeholder)
        {
            // The stakeholder must already be a key in _stakeHolderTabs, because the indexer
            // throws otherwise. Online-user controls are left alone; only tree controls are
            // rebuilt.
            var weightAssingTreeView = _stakeHolderTabs[stakeholder] as WeightAssignTreeControl;
            if (weightAssingTreeView != null)
            {
                weightAssingTreeView.UpdateTree();
            }
        }

        /// <summary>
        /// Remove event listeners here!
        /// </summary>
        private void RemoveEventListeners()
        {
            // Returns early when there is no current project.
            if (Project == null)
                return;

            var mcdaModel = _listenedModel;
            if (mcdaModel != null)
            {
                mcdaModel.StakeholderAdded -= model_StakeholderAdded;
                mcdaModel.StakeholderRemoved -= model_StakeholderRemoved;
                mcdaModel.StakeholderIncludedNodesChanged -= model_StakeholderIncludedNodesChanged;
                mcdaModel.ItemChanged -= model_ItemChanged;
            }

            if (_goalEditor != null)
            {
                _goalEditor.NodeConfigurationChanged -= updateTabsOnEvent;
            }
        }

        private void model_StakeholderRemoved(IStakeholder stakeholder)
        {
            // Unhooks the tree control from the goal editor before dropping its entry, so the
            // removed stakeholder's control stops reacting to node changes.
            if (_stakeHolderTabs.ContainsKey(stakeholder))
            {
                if (_stakeHolderTabs[stakeholder] is WeightAssignTreeControl wat)
                    _goalEditor.NodeConfigurationChanged -= wat.UpdateStatusChange;
                _stakeHolderTabs.Remove(stakeholder);
            }

            var mcdaStakeholder = stakeholder as IUndoablePropertyChanged;
            // The rename listener comes off so a removed stakeholder no longer retitles tabs.
            if (mcdaStakeholder != null)
                mcdaStakeholder.ExtendedPropertyChanged -= model_StakeholderUpdated;
            updateTabs();
            // The tab is closed last, after the data refresh, and is looked up by the
            // stakeholder's name.
            ExecuteCommand(new CloseTabPageCommand(TabbedGroups, stakeholder.Name, true));
        }

        void model_StakeholderAdded(IStakeholder stakeholder)
        {
            // Dictionary.Add throws if the same stakeholder is added twice.
            var c = createWeightAssigner(stakeholder);
            _stakeHolderTabs.Add(stakeholder, c);

            var mcdaStakeholder = stakeholder as IUndoablePropertyChanged;
            if (mcdaStakeholder != null)
                mcdaStakeholder.ExtendedPropertyChanged += model_StakeholderUpdated;

            updateTabs();
        }

        /// <summary>
        /// A concrete Stakeholder gets a tree control subscribed to goal-editor node changes. Any
        /// other IStakeholder gets a WeightAssignOnlineUser, which is not subscribed to anything
        /// here.
        /// </summary>
        private Control createWeightAssigner(IStakeholder stakeholder)
        {
            if (stakeholder is Stakeholder)
            {
                WeightAssignTreeControl waTree = new WeightAssignTreeControl(stakeholder);
                _goalEditor.NodeConfigurationChanged += waTree.UpdateStatusChange;
                return waTree;
            }
            return new WeightAssignOnlineUser();
        }

        private void model_StakeholderUpdated(IUndoablePropertyChanged sender,
                                              ExtendedPropertyChangedEventArgs e)
        {
            // Only concrete Stakeholder instances can rename their tab; other senders are ignored.
            if (!(sender is Stakeholder))
                return;

            // For a Name change, the tab is found by its old title and retitled with the new one.
            // If no tab has that title yet, only the data refresh happens.
            if (e.Method == "Name")
            {
                TabPage tp = DockingHelper.FindTabPage(TabbedGroups, (string)e.OldValue);
                if (tp != null)
                    tp.Title = (string)e.NewValue;

                updateTabs();
            }
        }
        private void loadStakeholderTabs()
        {
            // Without a model the method returns before clearing, so the dictionary keeps its
            // current entries.
            var mcdaModel = Project.GetItem<McdaModel>();
            if (mcdaModel == null)
                return;

            _stakeHolderTabs.Clear();
            foreach (var stakeholder in mcdaModel.Stakeholders)
            {
                // Each stakeholder is subscribed for rename events before its control is created
                // and stored.
                var mcdaStakeholder = stakeholder as IUndoablePropertyChanged;
                if (mcdaStakeholder != null)
                    mcdaStakeholder.ExtendedPropertyChanged += model_StakeholderUpdated;

                _stakeHolderTabs.Add(stakeholder, createWeightAssigner(stakeholder));
            }
        }

        #region MenuClicks

        private void evaluatedResultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Results are recomputed before the tab is opened, so the tab shows current data.
            _evaluatedResultsTab.UpdateResults();
            openEvaluatedResultsTab();
        }

        private void mcdaModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openMethodChoiceTab();
        }

        private void goalEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openGoalEditorTab();
        }

        private void plansToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openPlanAlternativesTab();
        }

        void viewStakeholderEditorToolStripButton_Click(object sender, EventArgs e)
        {
            openViewStakeHolderTab();
        }

        private void viewStakeholderEventHandler(object sender, Teldevex.Galrivik.BaseLayer.ComponentModel.EventArgs<IStakeholder> e)
        {
            // Hands the stakeholder's existing control from _stakeHolderTabs to the editor; a
            // stakeholder without an entry is ignored.
            var stakeholder = e.Argument;
            if (_stakeHolderTabs.ContainsKey(stakeholder))
                _stakeholderEditor.LoadStakeholderControl(stakeholder, _stakeHolderTabs[stakeholder]);
        }
        private void stakeHoldersChanged(object sender,
                                         Teldevex.Galrivik.BaseLayer.ComponentModel.EventArgs<IStakeholder> e)
        {
            // After any stakeholder edit, the shared tabs are refreshed and every tree control is
            // rebuilt.
            updateTabs();

            foreach (var tabControls in _stakeHolderTabs.Values)
            {
                if (tabControls is WeightAssignTreeControl)
                {
                    ((WeightAssignTreeControl)tabControls).UpdateTree();
                }
            }
        }

        void updateTabsOnEvent(object sender, EventArgs e)
        {
            updateTabs();
        }

        /// <summary>
        /// The toolbar button and the menu item open the same tab.
        /// </summary>
        void criteriaAssignmentToolStripButton_ItemClicked(object sender, EventArgs e)
        {
            openCriteriaAssignmentTab();
        }
        
        private void criteriaAssignmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openCriteriaAssignmentTab();
        }

        #endregion // MenuClicks

        #region OpenSubMenuTabs

        private void openPlanAlternativesTab()
        {
            // Opens the shared plan control at TAB_INDEX_PLANS.
            ExecuteCommand(new OpenTabPageCommand(TabbedGroups, plansToolStripMenuItem.Text, () => _planControl, false, false) { TabIndex = TAB_INDEX_PLANS });
        }

        private void openViewStakeHolderTab()
        {
            // Reopening returns the editor current at call time, which changeProject replaces on
            // each project change.
            ExecuteCommand(new OpenTabPageCommand(TabbedGroups, viewStakeholderEditorToolStripMenuItem.Text, () => _stakeholderEditor, false, false) { TabIndex = TAB_INDEX_STAKEHOLDERS });
        }

        private void openCriteriaAssignmentTab()
        {
            // All display types are created in the constructor.
            ExecuteCommand(new OpenTabPageCommand(TabbedGroups, criteriaAssignmentToolStripMenuItem.Text, () => _criteriaAssignmentControl, false, false) { TabIndex = TAB_INDEX_CRITERIA_ASSIGN });
        }

        private void openGoalEditorTab()
        {
            // All display types are created in the constructor.
            ExecuteCommand(new OpenTabPageCommand(TabbedGroups, goalEditorToolStripMenuItem.Text, () => _goalEditor, false, false) { TabIndex = TAB_INDEX_GOAL_EDITOR });
        }

        #endregion

        /// <summary>
        /// Synchronizes all the plans in the project and the different views.
        /// </summary>
        private void planControl_NotifyPlansSelected(object sender, NodeEventArgs e)
        {
            // If nodes were already configured then show a warning dialog.
            if (_goalEditor.NumNodesAndWeightedNodes().Item2 > 0 && _model.PlanWeightMethod != WeightMethod.NoWeighting
                && 
                MessageBox.Show(Resources.PlanChangeDialogText, 
                Resources.PlanChangeDialogCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                // User didn't want to change everything, re-select the old element.
                _planControl.NotifyPlansSelected -= planControl_NotifyPlansSelected;
                // The checkbox is flipped back with this handler detached, so the revert does not
                // re-enter it and ask again. For example, with three weighted nodes, a weighting
                // method other than NoWeighting and the answer No, only the checkbox is restored.
                e.Node.Checked = !e.Node.Checked;
                _planControl.NotifyPlansSelected += planControl_NotifyPlansSelected;
                return;
            }

            // Leaf configuration is recomputed for every accepted plan change, even when no
            // weighting method is in use.
            _goalEditor.UpdateConfiguredForLeaves();

            if (_model.PlanWeightMethod != WeightMethod.NoWeighting)
            {
                // With a weighting method in use, changing plans invalidates the weights, so the
                // leaves are marked as non-weighted and the tree is redrawn.
                _goalEditor.MarkLeavesAsNonWeighted();
                _goalEditor.UpdateTree();
            }

            // Update all stakeholder's views only if a weight affecting change has happened.
            foreach (WeightAssignTreeControl tabControls in _stakeHolderTabs.Values.OfType<WeightAssignTreeControl>())
            {
                // Online-user controls are skipped by OfType; each tree control is reset the same
                // way as the goal editor.
                if (_model.PlanWeightMethod != WeightMethod.NoWeighting)
                {
                    tabControls.MarkLeavesAsNonWeighted();
                    tabControls.UpdateTree();
                }
            }

            // Runs in every accepted case, whatever the weighting method.
            updateTabs();
        }

        #region Menu clicks

        void _mcdaMethodTabLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each link handler opens its tab (or reuses the open one) and then makes it the only
            // visible page.
            openMethodChoiceTab();
            setVisibleTabs(TAB_INDEX_MCDA_METHOD);
        }

        void _editGoalsTabLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            openGoalEditorTab();
            setVisibleTabs(TAB_INDEX_GOAL_EDITOR);
        }

        void _assignWeightsTabLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            openCriteriaAssignmentTab();
            setVisibleTabs(TAB_INDEX_CRITERIA_ASSIGN);
        }

        void _chooseAlternativesTabLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            openPlanAlternativesTab();
            setVisibleTabs(TAB_INDEX_PLANS);
        }

        void _resultsTabLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            openEvaluatedResultsTab();
            setVisibleTabs(TAB_INDEX_RESULTS);
        }

        void _stakeHoldersTabLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            openViewStakeHolderTab();
            setVisibleTabs(TAB_INDEX_STAKEHOLDERS);
        }

        void _startPageLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The start page is not reopened here; it is only selected when the leaf has at least
            // one page.
            if (TAB_INDEX_START_PAGE < TabbedGroups.ActiveLeaf.TabPages.Count)
                TabbedGroups.ActiveLeaf.TabPages[TAB_INDEX_START_PAGE].Selected = true;
            setVisibleTabs(TAB_INDEX_START_PAGE);
        }

        #endregion

        private void _publishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Publishing needs an open project.
            if (Project == null)
                return;

            // Make sure the settings are saved
            ExecuteCommand(new SaveProjectCommand((Project)Project));

            // The project is saved first, then the upload runs in a modal progress dialog that is
            // disposed when closed; the context passed in may be null.
            using (var progressForm = new ProgressForm(new UploadToServerHelper(newPlanEvalContext(), Project.GetItem<McdaModel>())))
                progressForm.ShowDialog(this);
        }

        #region fetch weights
        private void _fetchUserWeightsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from fetching is shown in an ErrorDialog, and updateTabs runs only
                // when the fetch returns normally.
                var mcdaModel = McdaModel.GetCurrentMcdaModel();
                mcdaModel.FetchFromWebServer(newPlanEvalContext());

                updateTabs();
            }
            catch (System.Exception ex)
            {
                var errorDialog = new ErrorDialog(ex, true);
                errorDialog.ShowDialog();
            }

            return;
        }

        #endregion
        private PlanEvalDbContext newPlanEvalContext()
        {
            // Any failure while reading settings or creating the context yields null instead of an
            // exception, so every caller must cope with a null context.
            try
            {
                var settings = AppSettingsManager.Settings<ServerSettings>();
                return new PlanEvalDbContext(settings.GetConnectionString());
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Registers McdaModel with the TemplateManager when the form loads.
            TemplateManager.AddType(typeof(McdaModel), null, null);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, then lets the base class release the
            // rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStrip buttonToolStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Several toolbar buttons share the matching menu items' Click handlers, for example the
        /// criteria button uses goalEditorToolStripMenuItem_Click. The menu items' Text also
        /// supplies the tab titles.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem goalEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton viewCriteriaEditorToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem plansToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton plansToolStripButton;
        private System.Windows.Forms.ToolStripButton viewStakeholderEditorToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem viewStakeholderEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton evaluatedResultsToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem evaluatedResultsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem criteriaAssignmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton criteriaAssignToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem mcdaModelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem _publishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _fetchUserWeightsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mcdaModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goalEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewStakeholderEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.criteriaAssignmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plansToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.evaluatedResultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this._publishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._fetchUserWeightsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonToolStrip = new System.Windows.Forms.ToolStrip();
            this.viewCriteriaEditorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.plansToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.viewStakeholderEditorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.evaluatedResultsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.criteriaAssignToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.buttonToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.mcdaModelToolStripMenuItem,
            this.goalEditorToolStripMenuItem,
            this.viewStakeholderEditorToolStripMenuItem,
            this.criteriaAssignmentToolStripMenuItem,
            this.plansToolStripMenuItem,
            this.evaluatedResultsToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mcdaModelToolStripMenuItem
            // 
            resources.ApplyResources(this.mcdaModelToolStripMenuItem, "mcdaModelToolStripMenuItem");
            this.mcdaModelToolStripMenuItem.Name = "mcdaModelToolStripMenuItem";
            this.mcdaModelToolStripMenuItem.Click += new System.EventHandler(this.mcdaModelToolStripMenuItem_Click);
            // 
            // goalEditorToolStripMenuItem
            // 
            resources.ApplyResources(this.goalEditorToolStripMenuItem, "goalEditorToolStripMenuItem");
            this.goalEditorToolStripMenuItem.Name = "goalEditorToolStripMenuItem";
            this.goalEditorToolStripMenuItem.Click += new System.EventHandler(this.goalEditorToolStripMenuItem_Click);
            // 
            // viewStakeholderEditorToolStripMenuItem
            // 
            resources.ApplyResources(this.viewStakeholderEditorToolStripMenuItem, "viewStakeholderEditorToolStripMenuItem");
            this.viewStakeholderEditorToolStripMenuItem.Name = "viewStakeholderEditorToolStripMenuItem";
            this.viewStakeholderEditorToolStripMenuItem.Click += new System.EventHandler(this.viewStakeholderEditorToolStripButton_Click);
            // 
            // criteriaAssignmentToolStripMenuItem
            // 
            resources.ApplyResources(this.criteriaAssignmentToolStripMenuItem, "criteriaAssignmentToolStripMenuItem");
            this.criteriaAssignmentToolStripMenuItem.Name = "criteriaAssignmentToolStripMenuItem";
            this.criteriaAssignmentToolStripMenuItem.Click += new System.EventHandler(this.criteriaAssignmentToolStripMenuItem_Click);
            // 
            // plansToolStripMenuItem
            // 
            resources.ApplyResources(this.plansToolStripMenuItem, "plansToolStripMenuItem");
            this.plansToolStripMenuItem.Name = "plansToolStripMenuItem";
            this.plansToolStripMenuItem.Click += new System.EventHandler(this.plansToolStripMenuItem_Click);
            // 
            // evaluatedResultsToolStripMenuItem
            // 
            resources.ApplyResources(this.evaluatedResultsToolStripMenuItem, "evaluatedResultsToolStripMenuItem");
            this.evaluatedResultsToolStripMenuItem.Name = "evaluatedResultsToolStripMenuItem";
            this.evaluatedResultsToolStripMenuItem.Click += new System.EventHandler(this.evaluatedResultsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._publishToolStripMenuItem,
            this._fetchUserWeightsToolStripMenuItem});
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // _publishToolStripMenuItem
            // 
            this._publishToolStripMenuItem.Name = "_publishToolStripMenuItem";
            resources.ApplyResources(this._publishToolStripMenuItem, "_publishToolStripMenuItem");
            this._publishToolStripMenuItem.Click += new System.EventHandler(this._publishToolStripMenuItem_Click);
            // 
            // _fetchUserWeightsToolStripMenuItem
            // 
            this._fetchUserWeightsToolStripMenuItem.Name = "_fetchUserWeightsToolStripMenuItem";
            resources.ApplyResources(this._fetchUserWeightsToolStripMenuItem, "_fetchUserWeightsToolStripMenuItem");
            this._fetchUserWeightsToolStripMenuItem.Click += new System.EventHandler(this._fetchUserWeightsToolStripMenuItem_Click);
            // 
            // buttonToolStrip
            // 
            this.buttonToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewCriteriaEditorToolStripButton,
            this.plansToolStripButton,
            this.viewStakeholderEditorToolStripButton,
            this.evaluatedResultsToolStripButton,
            this.criteriaAssignToolStripButton});
            resources.ApplyResources(this.buttonToolStrip, "buttonToolStrip");
            this.buttonToolStrip.Name = "buttonToolStrip";
            // 
            // viewCriteriaEditorToolStripButton
            // 
            this.viewCriteriaEditorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewCriteriaEditorToolStripButton, "viewCriteriaEditorToolStripButton");
            this.viewCriteriaEditorToolStripButton.Name = "viewCriteriaEditorToolStripButton";
            this.viewCriteriaEditorToolStripButton.Click += new System.EventHandler(this.goalEditorToolStripMenuItem_Click);
            // 
            // plansToolStripButton
            // 
            this.plansToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.plansToolStripButton, "plansToolStripButton");
            this.plansToolStripButton.Name = "plansToolStripButton";
            this.plansToolStripButton.Click += new System.EventHandler(this.plansToolStripMenuItem_Click);
            // 
            // viewStakeholderEditorToolStripButton
            // 
            this.viewStakeholderEditorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewStakeholderEditorToolStripButton, "viewStakeholderEditorToolStripButton");
            this.viewStakeholderEditorToolStripButton.Name = "viewStakeholderEditorToolStripButton";
            this.viewStakeholderEditorToolStripButton.Click += new System.EventHandler(this.viewStakeholderEditorToolStripButton_Click);
            // 
            // evaluatedResultsToolStripButton
            // 
            this.evaluatedResultsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.evaluatedResultsToolStripButton, "evaluatedResultsToolStripButton");
            this.evaluatedResultsToolStripButton.Name = "evaluatedResultsToolStripButton";
            this.evaluatedResultsToolStripButton.Click += new System.EventHandler(this.evaluatedResultsToolStripMenuItem_Click);
            // 
            // criteriaAssignToolStripButton
            // 
            this.criteriaAssignToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.criteriaAssignToolStripButton, "criteriaAssignToolStripButton");
            this.criteriaAssignToolStripButton.Name = "criteriaAssignToolStripButton";
            this.criteriaAssignToolStripButton.Click += new System.EventHandler(this.criteriaAssignmentToolStripButton_ItemClicked);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonToolStrip);
            this.Controls.Add(this.menuStrip1);
            this.CustomToolStrip1 = this.buttonToolStrip;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Controls.SetChildIndex(this.menuStrip1, 0);
            this.Controls.SetChildIndex(this.buttonToolStrip, 0);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.buttonToolStrip.ResumeLayout(false);
            this.buttonToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
