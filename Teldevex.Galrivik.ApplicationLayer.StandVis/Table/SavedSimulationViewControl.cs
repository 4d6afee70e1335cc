/*
 * Lists saved simulations for the treatment unit that the TreatmentManager currently has selected,
 * and shows the selected simulation in an alternative viewer. Selection changes in the manager
 * reset the list's filter guid. Choosing a row loads the first selected Simulation into the
 * viewer. A toolbar button, enabled only while both a treatment unit and a simulation are present,
 * reads that simulation's treatment rows from its result store. It hands them to
 * ApplyTreatmentProgram subscribers as TreatmentData actions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling.UI;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.DomainLayer.TreatmentModel;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Properties;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table {
    public class SavedSimulationViewControl : UserControl {
        private TreatmentManager _treatmentManager;
        private ToolStripButton _applyTreatmentProgramButton;
        private Simulation _currentSim;
        /// <summary>
        /// {0} is replaced with the simulation guid. The query joins each result's period with its
        /// treatment data rows, one row per TreatmentData.
        /// </summary>
        private const string SelectTreatmentTableQuery = "select Result.Period, Result_TreatmentData.* from Result join Result_TreatmentData on Result.ResultGuid = Result_TreatmentData.ResultGuid where Result.SimulationGuid = '{0}'";
        private System.ComponentModel.IContainer components;
        private Teldevex.Galrivik.DomainLayer.ResultHandling.UI.AlternativeViewerControl alternativeViewerControl1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Teldevex.Galrivik.DomainLayer.ResultHandling.UI.ResultListControl resultListControl1;

        /// <summary>
        /// This is raised with the treatment actions of the current simulation. If nothing
        /// subscribes, the query is skipped.
        /// </summary>
        public event EventHandler<TreatmentEventArgs> ApplyTreatmentProgram;

        public SavedSimulationViewControl(TreatmentManager treatmentManager) {
            InitializeComponent();
            _treatmentManager = treatmentManager;
            // This handler is removed again in Dispose, so the manager does not keep a disposed
            // control alive.
            _treatmentManager.TreatmentUnitChanged += TreatmentManagerOnTreatmentUnitChanged;

            _applyTreatmentProgramButton = new ToolStripButton(Resources.LastWithTreatment) {ToolTipText = "Apply treatment program to current treatment unit", ImageTransparentColor = Color.Magenta};
            this.alternativeViewerControl1.Toolstrip.Items.Add(_applyTreatmentProgramButton);
            _applyTreatmentProgramButton.Click += applyTreatmentProgram_Click;
            // This syncs the list and the button with the manager's state at construction, before
            // any change event arrives.
            updateSelectedTreatmentUnit();
        }

        private void TreatmentManagerOnTreatmentUnitChanged(object sender, TreatmentManager.TreatmentUnitEventArgs treatmentUnitEventArgs) {
            updateSelectedTreatmentUnit();
        }

        private void updateSelectedTreatmentUnit() {
            // When no treatment unit is selected, the filter is set to null. Otherwise the unit's
            // original guid is used, not its current one.
            resultListControl1.TreatmentUnitGuid = _treatmentManager.TreatmentUnit != null ? _treatmentManager.TreatmentUnit.OriginalTreatmentUnitGuid : (Guid?)null;
            updateApplyProgramButton();
        }

        /// <summary>
        /// Only the first selected header is used. A header that is not a Simulation leaves the
        /// previous _currentSim in place, but the button state is still refreshed.
        /// </summary>
        private void resultListControl1_ViewSelectedRow(object sender, ResultListControl.ResultHeaderEventArgs e) {
            if (e.ResultHeaders.Count == 0)
                return;
            Simulation sim = e.ResultHeaders[0] as Simulation;
            if (sim != null) {
                _currentSim = sim;
                Guid treatmentUnitGuid = getCurrentTreatmentUnitGuid();
                alternativeViewerControl1.LoadAlternative(sim, treatmentUnitGuid, 1);
            }
            updateApplyProgramButton();
        }

        private void updateApplyProgramButton() {
            _applyTreatmentProgramButton.Enabled = applyTreamentProgramAvailable();
        }

        private bool applyTreamentProgramAvailable() {
            return _treatmentManager.TreatmentUnit != null && _currentSim != null;
        }

        private Guid getCurrentTreatmentUnitGuid() {
            // This reads the guid from the first row of the simulation's treatment unit data, so
            // that data must have at least one row.
            return (Guid)_currentSim.GetTreatmentUnitData().Rows[0]["TREATMENTUNITGUID"];
        }

        private void applyTreatmentProgram_Click(object sender, EventArgs e) {
            if (applyTreamentProgramAvailable()) {
                loadTreatmentProgram();
            }
        }

        private void loadTreatmentProgram() {
            // An IndexOutOfRangeException while reading or converting the rows is shown, and no
            // event is raised.
            try {
                // Returning before the query means that no result data is read when no one would
                // receive it.
                if (ApplyTreatmentProgram == null) return;

                string query = string.Format(SelectTreatmentTableQuery, _currentSim.SimulationGuid);
                DataTable dt = _currentSim.GetResultReader().GetDataTable(query);
                List<TreatmentData> actions = new List<TreatmentData>();
                foreach (DataRow row in dt.Rows) {
                    TreatmentData data = new TreatmentData(row);
                    actions.Add(data);
                }
                // The actions keep the row order returned by the query.
                ApplyTreatmentProgram(this, new TreatmentEventArgs(actions));
            }
            catch (System.IndexOutOfRangeException e) { MessageBox.Show(e.Message); }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // This unsubscribes even when components is null, which is why it is kept apart from
            // the check above.
            if (disposing) {
                _treatmentManager.TreatmentUnitChanged -= TreatmentManagerOnTreatmentUnitChanged;
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Teldevex.Galrivik.ApplicationLayer.StandVis.Table.SavedSimulationViewControl));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.resultListControl1 = new Teldevex.Galrivik.DomainLayer.ResultHandling.UI.ResultListControl();
            this.alternativeViewerControl1 = new Teldevex.Galrivik.DomainLayer.ResultHandling.UI.AlternativeViewerControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.resultListControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.alternativeViewerControl1);
            // 
            // resultListControl1
            // 
            resources.ApplyResources(this.resultListControl1, "resultListControl1");
            this.resultListControl1.Name = "resultListControl1";
            this.resultListControl1.ShowResultTypes = false;
            this.resultListControl1.ShowToolbar = true;
            this.resultListControl1.TreatmentUnitGuid = null;
            this.resultListControl1.ViewSelectedRow += new System.EventHandler<Teldevex.Galrivik.DomainLayer.ResultHandling.UI.ResultListControl.ResultHeaderEventArgs>(this.resultListControl1_ViewSelectedRow);
            // 
            // alternativeViewerControl1
            // 
            resources.ApplyResources(this.alternativeViewerControl1, "alternativeViewerControl1");
            this.alternativeViewerControl1.Name = "alternativeViewerControl1";
            // 
            // SavedSimulationViewControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SavedSimulationViewControl";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }

}
