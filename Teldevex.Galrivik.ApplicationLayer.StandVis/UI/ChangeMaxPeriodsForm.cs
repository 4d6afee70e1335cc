/*
 * Asks the user for a new maximum number of periods and applies it to the analysis area. It also
 * applies the value to the treatment manager's current treatment unit if there is one. Lowering
 * the maximum to or below the unit's current period first asks for confirmation, then steps the
 * manager back. Raising it above the unit's maximum period extends the unit. Either way, the
 * unit's planning horizon is set to the new value.
 */
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;


namespace Teldevex.Galrivik.ApplicationLayer.StandVis.UI {
    using System;
    using System.Windows.Forms;

    using Teldevex.Galrivik.BaseLayer.GalrivikForms;

    public class ChangeMaxPeriodsForm : GalrivikForm {
        private AnalysisArea _area;
        private TreatmentManager _treatmentManager;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.NumericUpDown _maxPeriodsNumericUpDown;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button _cancelButton;

        public ChangeMaxPeriodsForm(AnalysisArea area, TreatmentManager treatmentManager) {
            if (area == null) {
                throw new ArgumentNullException("area");
            }
            if (treatmentManager == null) {
                throw new ArgumentNullException("treatmentManager");
            }
            _area = area;
            _treatmentManager = treatmentManager;
            InitializeComponent();
            // InitializeComponent must run first because it creates the spinner. A MaxPeriods
            // value below the spinner's minimum of 2 makes this assignment throw
            // ArgumentOutOfRangeException.
            _maxPeriodsNumericUpDown.Value = area.MaxPeriods;
        }

        private void _okButton_Click(object sender, System.EventArgs e) {
            int maxPeriod = (int) _maxPeriodsNumericUpDown.Value;
            if (_treatmentManager.TreatmentUnit != null) {
                // Equality also counts as lying before the current period. For example, a maximum
                // of 5 with current period 5 still steps back until the current period is below 5.
                if (maxPeriod <= _treatmentManager.TreatmentUnit.CurrentPeriod) {
                    if (MessageBox.Show(LocalizationHelper.ml_string(102, "New max period lies before current period. Treatmentunit will be reversed to the given max period.\r\nDo you wish to continue?"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
                        // The OK button's own DialogResult would close the form. Resetting it to
                        // None keeps the dialog open when the user declines.
                        DialogResult = DialogResult.None;
                        return;
                    }
                    while (_treatmentManager.TreatmentUnit.CurrentPeriod >= maxPeriod) {
                        _treatmentManager.Back();
                    }
                }
                else if (maxPeriod > _treatmentManager.TreatmentUnit.MaxPeriod) {
                    _treatmentManager.TreatmentUnit.IncreaseMaxPeriod(maxPeriod);
                }
                _treatmentManager.TreatmentUnit.PlanningHorizon = maxPeriod;
            }
            // The area is updated even when no treatment unit is selected.
            _area.MaxPeriods = maxPeriod;
            DialogResult = DialogResult.OK;
        }

        private void _cancelButton_Click(object sender, System.EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }

        private void _maxPeriodsNumericUpDown_Enter(object sender, System.EventArgs e) {
            _maxPeriodsNumericUpDown.Select(0, _maxPeriodsNumericUpDown.ToString().Length);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. OK and Cancel are also the AcceptButton and CancelButton, so Enter and
        /// Escape run their click handlers. The spinner's minimum and start value are both 2.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeMaxPeriodsForm));
            this._okButton = new System.Windows.Forms.Button();
            this._maxPeriodsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._maxPeriodsNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _maxPeriodsNumericUpDown
            // 
            resources.ApplyResources(this._maxPeriodsNumericUpDown, "_maxPeriodsNumericUpDown");
            this._maxPeriodsNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this._maxPeriodsNumericUpDown.Name = "_maxPeriodsNumericUpDown";
            this._maxPeriodsNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this._maxPeriodsNumericUpDown.Enter += new System.EventHandler(this._maxPeriodsNumericUpDown_Enter);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // ChangeMaxPeriodsForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._maxPeriodsNumericUpDown);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeMaxPeriodsForm";
            this.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
            ((System.ComponentModel.ISupportInitialize)(this._maxPeriodsNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
