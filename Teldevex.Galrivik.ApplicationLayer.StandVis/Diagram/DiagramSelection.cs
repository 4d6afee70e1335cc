/*
 * Form that lets the user check diagrams in a diagram manager control and opens each one as a tab
 * page in the tabbed groups it was given. The constructor sets the control's validation method and
 * subscribes to the project service, so the active project is pushed into the control now and on
 * every change. The view handler is attached on Load, and pages open only while the treatment
 * manager has a treatment unit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.DomainLayer.Diagram;
using Teldevex.Galrivik.BaseLayer.UICommands;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Crownwood.DotNetMagic.Controls;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Diagram.UI;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram
{
    public partial class DiagramSelection : GalrivikForm
    {
        private Project _project;
        private TreatmentManager _treatmentManager; 
        private TabbedGroups _tabbedGroups;
        private IProjectService _projectService;
        public DiagramSelection(TreatmentManager treatmentManager, TabbedGroups tabbedGroups)
        {
            InitializeComponent();
            _treatmentManager = treatmentManager;
            _tabbedGroups = tabbedGroups;
            diagramManagerControl1.SetProjectAnalysisAreaValidationMethod(ProjectStatusHandler.ProjectHasTreatmentUnit);
            _projectService = Service<IProjectService>.Get();
            _projectService.ActiveProjectChanged += new EventHandler(_projectService_ActiveProjectChanged);
            SetProject((Project)_projectService.ActiveProject);
        }

        private void DiagramSelection_Load(object sender, EventArgs e)
        {
            diagramManagerControl1.ViewDiagram += diagramManagerControl1_ViewDiagram;
        }

        /// <summary>
        /// Without a treatment unit the request is ignored and the checked diagrams stay checked.
        /// </summary>
        private void diagramManagerControl1_ViewDiagram(object sender, DiagramManagerControlEventArgs e)
        {
            if (_treatmentManager.TreatmentUnit != null)
            {
                addDiagramPages(e.SelectedDiagrams);
                diagramManagerControl1.UncheckSelectedDiagrams();
            }
        }

        private void addDiagramPages(List<Teldevex.Galrivik.DomainLayer.Diagram.IDiagram> diagrams)
        {
            TabGroupBase g = _tabbedGroups.RootSequence[0];

            //Add Diagram pages
            foreach (IDiagram item in diagrams)
            {
                // Each selected diagram gets its own control, built from the currently cached
                // project, and its own open-tab command, which runs at once.
                DiagramControl diagramControl = new DiagramControl(_project, _treatmentManager, item);
                string title = generateTitleForDiagramTab(item);
                // The delegate captures the control declared inside the loop body, so each command
                // hands back the control for its own diagram.
                ICommand command = new OpenTabPageCommand(_tabbedGroups, title,
                    new GetControl(delegate() { return diagramControl; }), true, true);

                command.Do();
            }
        }

        /// <summary>
        /// Wraps the diagram in a one-element list so that the overload below takes its
        /// single-diagram branch.
        /// </summary>
        private string generateTitleForDiagramTab(IDiagram diagram)
        {
            List<IDiagram> diagrams = new List<IDiagram>();
            diagrams.Add(diagram);
            return generateTitleForDiagramTab(diagrams);
        }

        /// <summary>
        /// The title comes from the first diagram only: its Name when not null, otherwise its
        /// Header, and with several diagrams the Header is cut before the first comma, so "A, B"
        /// gives "A".
        /// </summary>
        private string generateTitleForDiagramTab(List<IDiagram> diagrams)
        {
            if (diagrams.Count == 0) { return ""; }
            string title;
            if (diagrams.Count == 1)
            {
                title = diagrams[0].Name != null ? diagrams[0].Name : diagrams[0].Header;
            }
            else
            {
                title = diagrams[0].Name != null ? diagrams[0].Name : diagrams[0].Header.Substring(0, diagrams[0].Header.IndexOf(","));
            }
            // An empty title is replaced by the literal "{diagram}" so that the tab never gets a
            // blank caption.
            title = title.Length == 0 ? "{diagram}" : title;
            return title;
        }

        private void _projectService_ActiveProjectChanged(object sender, EventArgs e)
        {
            SetProject((Project)_projectService.ActiveProject);
        }

        /// <summary>
        /// Updates the cached project used for new diagram controls and the manager control's
        /// project together, so the two stay in step.
        /// </summary>
        private void SetProject(Project project)
        {
            _project = project;
            diagramManagerControl1.SetProject(_project);
        }
    }

}
