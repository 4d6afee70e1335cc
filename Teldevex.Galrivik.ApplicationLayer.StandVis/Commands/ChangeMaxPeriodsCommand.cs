/*
 * Runs the maximum periods dialog as a command. The constructor looks up the project's
 * AnalysisArea once and rejects a project without one, so Do only has to show ChangeMaxPeriodsForm
 * modally for that area and the treatment manager.
 */
using System.Windows.Forms;
using Teldevex.Galrivik.ApplicationLayer.StandVis.UI;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Commands {
    internal class ChangeMaxPeriodsCommand : CommandBase {
        private AnalysisArea _area;
        private TreatmentManager _treatmentManager;

        public ChangeMaxPeriodsCommand(IProject project, TreatmentManager treatmentManager) {
            if (project == null) {
                throw new System.ArgumentNullException("project");
            }
            // A project with no such item gives null, which is rejected below. A null treatment
            // manager is not checked here, but ChangeMaxPeriodsForm's constructor throws for it
            // when Do runs.
            _area = (AnalysisArea)project.GetItem(typeof(AnalysisArea));
            if (_area == null) {
                throw new System.ArgumentException(LocalizationHelper.ml_string(91, "Project does not have an analysis area"));
            }
            _treatmentManager = treatmentManager;
        }

        public override void Do() {
            new ChangeMaxPeriodsForm(_area, _treatmentManager).ShowDialog();
        }
    }
}
