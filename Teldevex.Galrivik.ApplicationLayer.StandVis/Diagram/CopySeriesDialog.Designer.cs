namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram {
  partial class CopySeriesDialog {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopySeriesDialog));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this._nameTextBox = new System.Windows.Forms.TextBox();
      this._colorPanel = new System.Windows.Forms.Panel();
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // _nameTextBox
      // 
      resources.ApplyResources(this._nameTextBox, "_nameTextBox");
      this._nameTextBox.Name = "_nameTextBox";
      // 
      // _colorPanel
      // 
      resources.ApplyResources(this._colorPanel, "_colorPanel");
      this._colorPanel.Name = "_colorPanel";
      this._colorPanel.Click += new System.EventHandler(this._colorPanel_Click);
      // 
      // _cancelButton
      // 
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.UseVisualStyleBackColor = true;
      this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
      // 
      // _okButton
      // 
      resources.ApplyResources(this._okButton, "_okButton");
      this._okButton.Name = "_okButton";
      this._okButton.UseVisualStyleBackColor = true;
      this._okButton.Click += new System.EventHandler(this._okButton_Click);
      // 
      // CopySeriesDialog
      // 
      this.AcceptButton = this._okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.Controls.Add(this._okButton);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._colorPanel);
      this.Controls.Add(this._nameTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CopySeriesDialog";
      this.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.CopySeriesDialog_HelpButtonClicked);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox _nameTextBox;
    private System.Windows.Forms.Panel _colorPanel;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Button _okButton;
  }
}
