/*
 * Lets the user pick a text file and writes the current treatment unit's tree list to it. The file
 * is written by TreatmentUnitTreeWriter, which calls back into getVisualTreeData for each tree.
 * That callback adds the absolute positions of the tree's visual trees, taken from the visual
 * forest. The last chosen folder is kept in DefaultSaveDir so that later saves start there.
 */
using System.IO;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.Graphics;
using Teldevex.Galrivik.BaseLayer.Modules;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;
using Teldevex.Galrivik.ApplicationLayer.Common;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.ApplicationLayer.StandVis.UI;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Commands {
    class SaveTreeListToFileCommand : CommandBase {
        /// <summary>
        /// This is updated after each confirmed save and can be read back by the caller.
        /// </summary>
        public string DefaultSaveDir { get; private set; }

        private TreatmentUnit _treatmentUnit;
        private VisualForest _visualForest;
        private Project _project;
        private Boolean _truncate;


        public SaveTreeListToFileCommand(Project project, TreatmentUnit treatmentUnit, VisualForest visualForest, string defaultSaveDir, Boolean truncate) {
            if (treatmentUnit == null) {
                throw new ArgumentNullException("treatmentUnit");
            }
            if (visualForest == null) {
                throw new ArgumentNullException("visualForest");
            }
            if (project == null) {
                throw new ArgumentNullException("project");
            }
            _project = project;
            _treatmentUnit = treatmentUnit;
            _visualForest = visualForest;
            DefaultSaveDir = defaultSaveDir;
            _truncate = truncate;
        }

        public override void Do() {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = "txt";
            sfd.AddExtension = true;
            sfd.Filter = "Text (*.txt)|*.txt";
            // The dialog starts in the last save folder if it still exists, otherwise in the
            // project file's folder. It uses the dialog's default folder if the project has never
            // been saved.
            if (Directory.Exists(DefaultSaveDir)) {
                sfd.InitialDirectory = DefaultSaveDir;
            }
            else if (!String.IsNullOrEmpty(_project.FileName)) {
                sfd.InitialDirectory = new FileInfo(_project.FileName).DirectoryName;
            }
            // The treatment unit's description is trimmed and used in the suggested file name,
            // e.g. " Unit 7 " gives "Treelist Unit 7.txt".
            sfd.FileName = "Treelist " + _treatmentUnit.Description.Trim() + ".txt";

            sfd.Title = LocalizationHelper.ml_string(114, "Save treelist");
            if (sfd.ShowDialog() == DialogResult.OK) {
                Stream s = sfd.OpenFile();
                StreamWriter sw = new StreamWriter(s);
                DefaultSaveDir = Path.GetDirectoryName(sfd.FileName);
                // The extra column header matches the "[x*y] " entries that getVisualTreeData
                // produces for each tree.
                TreatmentUnitTreeWriter.WriteTreatmentUnitToStream(_treatmentUnit, sw, _truncate, new string[] {"Positions [x*y];"}, getVisualTreeData);
                // StreamWriter buffers its text, so it must be flushed before the underlying
                // stream is closed, or the end of the list would be lost.
                sw.Flush();
                s.Close();
            }
        }


        /// <summary>
        /// Returns one "[x*y] " entry per visual tree of t, and an empty array if t has none.
        /// </summary>
        private string[] getVisualTreeData(Tree t) {
            List<string> ret = new List<string>();
            foreach (var visTree in _visualForest.VisualTrees.GetVisualTrees(t))
            {
                // Stem centres are held relative to the minimum corner of the polygon boundary's
                // envelope, so the envelope minimum is added back to get real-world coordinates.
                // For example, a centre x of 12.4 with MinX 1000 gives 1012.4.
                float y = visTree.Stem.Center.Y + (float)_visualForest.PolygonBoundary.Geometry.EnvelopeInternal.MinY;
                float x = visTree.Stem.Center.X + (float)_visualForest.PolygonBoundary.Geometry.EnvelopeInternal.MinX;
                // With _truncate set, the "0" format rounds to a whole number, so 1012.6 is
                // written as 1013. With a null format the default float text is used.
                ret.Add("[" + x.ToString(_truncate ? "0" : null) + "*" + y.ToString(_truncate ? "0" : null) + "] ");
            }
            return ret.ToArray();
        }
    }
}
