/*
 * Opens the species class editor on the project's default KeyFigures species class control table.
 * Only when the user confirms with OK is the visual forest manager told that the visual forest has
 * changed, so that dependent views can redraw.
 */
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Commands {
    public class OpenSpeciesClassEditorCommand : CommandBase {
        private Project _project;
        private VisualForestManager _visualForestManager;

        public OpenSpeciesClassEditorCommand(Project project, VisualForestManager visualForestManager) {
            _project = project;
            _visualForestManager = visualForestManager;
        }

        public override void Do() {
            // The control table is looked up anew on each Do, so the editor always works on the
            // table the project holds now rather than on one captured at construction.
            SpeciesClassEditorForm classEditor = new SpeciesClassEditorForm(_project, (SpeciesClassControlTable)ControlCategory.GetDefault(_project, ControlCategoryType.KeyFigures).GetControlTable(typeof(SpeciesClassControlTable), true));
            if (classEditor.ShowDialog() == DialogResult.OK) {
                _visualForestManager.VisualForestHasChanged();
            }
        }
    }
}
