/*
 * Serves as a base user control for table and diagram views of treatment results. The virtual
 * members do nothing here and are meant to be overridden. manager_TreatmentUnitChanged lets a
 * derived view subscribe to TreatmentManager.TreatmentUnitChanged and receive the new results and
 * treatment unit through its own LoadData override.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.StandVis;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table {
    public class TableAndDiagramControl : UserControl {
        private System.ComponentModel.Container components = null;

        public TableAndDiagramControl() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // TableAndDiagramControl
            // 
            this.Name = "TableAndDiagramControl";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The empty bodies let callers invoke state and data methods on any derived view, whether
        /// or not it overrides them.
        /// </summary>
        public virtual void LoadStateFromStorage() { }
        public virtual void SaveStateToStorage() { }
        public virtual void LoadData(List<Result> results, TreatmentUnit t) {
        }

        /// <summary>
        /// This handler is protected and is not attached here, so a derived class must subscribe it
        /// to a TreatmentManager itself.
        /// </summary>
        protected void manager_TreatmentUnitChanged(object sender, TreatmentManager.TreatmentUnitEventArgs e) {
            LoadData(e.Results, e.TreatmentUnit);            
        }

        public virtual void ReloadData() { }
    }


}
