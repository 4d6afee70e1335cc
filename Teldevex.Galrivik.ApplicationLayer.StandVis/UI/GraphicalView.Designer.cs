namespace Teldevex.Galrivik.ApplicationLayer.StandVis.UI {
  partial class GraphicalView {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphicalView));
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.resetToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.heightMapToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.screenshotToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.rotateLeftToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.rotateDownToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.rotateUpToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.rotateRightToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.zoomOutToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.zoomInToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.moveLeftToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.moveDownToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.moveUpToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.moveRightToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this._viewport = new Teldevex.Galrivik.BaseLayer.Graphics.UI.Viewport();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStrip1
      // 
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rotateLeftToolStripButton,
            this.rotateDownToolStripButton,
            this.rotateUpToolStripButton,
            this.rotateRightToolStripButton,
            this.zoomOutToolStripButton,
            this.zoomInToolStripButton,
            this.moveLeftToolStripButton,
            this.moveDownToolStripButton,
            this.moveUpToolStripButton,
            this.moveRightToolStripButton,
            this.toolStripSeparator2,
            this.resetToolStripButton,
            this.heightMapToolStripButton,
            this.screenshotToolStripButton,
            this.toolStripSeparator1,
            this.helpToolStripButton});
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(503, 25);
      this.toolStrip1.TabIndex = 0;
      this.toolStrip1.Text = "toolStrip1";
      // 
      // resetToolStripButton
      // 
      this.resetToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.StandVis.Properties.Resources.DataContainer_MoveFirst;
      this.resetToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.resetToolStripButton.Name = "resetToolStripButton";
      this.resetToolStripButton.Size = new System.Drawing.Size(97, 22);
      this.resetToolStripButton.Text = "Reset camera";
      this.resetToolStripButton.Click += new System.EventHandler(this.resetToolStripButton_Click);
      // 
      // heightMapToolStripButton
      // 
      this.heightMapToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("heightMapToolStripButton.Image")));
      this.heightMapToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.heightMapToolStripButton.Name = "heightMapToolStripButton";
      this.heightMapToolStripButton.Size = new System.Drawing.Size(117, 22);
      this.heightMapToolStripButton.Text = "Load height map";
      this.heightMapToolStripButton.Click += new System.EventHandler(this.heightMapToolStripButton_Click);
      // 
      // screenshotToolStripButton
      // 
      this.screenshotToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.StandVis.Properties.Resources.Save;
      this.screenshotToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.screenshotToolStripButton.Name = "screenshotToolStripButton";
      this.screenshotToolStripButton.Size = new System.Drawing.Size(85, 20);
      this.screenshotToolStripButton.Text = "Screenshot";
      this.screenshotToolStripButton.Click += new System.EventHandler(this.screenshotToolStripButton_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // helpToolStripButton
      // 
      this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
      this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.helpToolStripButton.Name = "helpToolStripButton";
      this.helpToolStripButton.Size = new System.Drawing.Size(23, 20);
      this.helpToolStripButton.Text = "He&lp";
      this.helpToolStripButton.Click += new System.EventHandler(this.helpToolStripButton_Click);
      // 
      // rotateLeftToolStripButton
      // 
      this.rotateLeftToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.rotateLeftToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnRotateLeft.BackgroundImage")));
      this.rotateLeftToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.rotateLeftToolStripButton.Name = "rotateLeftToolStripButton";
      this.rotateLeftToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.rotateLeftToolStripButton.Text = "Rotate Left";
      this.rotateLeftToolStripButton.Click += new System.EventHandler(this.rotateLeftToolStripButton_Click);
      // 
      // rotateDownToolStripButton
      // 
      this.rotateDownToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.rotateDownToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnRotateDown.BackgroundImage")));
      this.rotateDownToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.rotateDownToolStripButton.Name = "rotateDownToolStripButton";
      this.rotateDownToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.rotateDownToolStripButton.Text = "Rotate Down";
      this.rotateDownToolStripButton.Click += new System.EventHandler(this.rotateDownToolStripButton_Click);
      // 
      // rotateUpToolStripButton
      // 
      this.rotateUpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.rotateUpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnRotateUp.BackgroundImage")));
      this.rotateUpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.rotateUpToolStripButton.Name = "rotateUpToolStripButton";
      this.rotateUpToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.rotateUpToolStripButton.Text = "Rotate Up";
      this.rotateUpToolStripButton.Click += new System.EventHandler(this.rotateUpToolStripButton_Click);
      // 
      // rotateRightToolStripButton
      // 
      this.rotateRightToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.rotateRightToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnRotateRight.BackgroundImage")));
      this.rotateRightToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.rotateRightToolStripButton.Name = "rotateRightToolStripButton";
      this.rotateRightToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.rotateRightToolStripButton.Text = "Rotate Right";
      this.rotateRightToolStripButton.Click += new System.EventHandler(this.rotateRightToolStripButton_Click);
      // 
      // zoomOutToolStripButton
      // 
      this.zoomOutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.zoomOutToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.BackgroundImage")));
      this.zoomOutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.zoomOutToolStripButton.Name = "zoomOutToolStripButton";
      this.zoomOutToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.zoomOutToolStripButton.Text = "Zoom Out";
      this.zoomOutToolStripButton.Click += new System.EventHandler(this.zoomOutToolStripButton_Click);
      // 
      // zoomInToolStripButton
      // 
      this.zoomInToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.zoomInToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.BackgroundImage")));
      this.zoomInToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.zoomInToolStripButton.Name = "zoomInToolStripButton";
      this.zoomInToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.zoomInToolStripButton.Text = "Zoom In";
      this.zoomInToolStripButton.Click += new System.EventHandler(this.zoomInToolStripButton_Click);
      // 
      // moveLeftToolStripButton
      // 
      this.moveLeftToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveLeftToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnPanLeft.BackgroundImage")));
      this.moveLeftToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveLeftToolStripButton.Name = "moveLeftToolStripButton";
      this.moveLeftToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.moveLeftToolStripButton.Text = "Move Left";
      this.moveLeftToolStripButton.Click += new System.EventHandler(this.moveLeftToolStripButton_Click);
      // 
      // moveDownToolStripButton
      // 
      this.moveDownToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveDownToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnPanDown.BackgroundImage")));
      this.moveDownToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveDownToolStripButton.Name = "moveDownToolStripButton";
      this.moveDownToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.moveDownToolStripButton.Text = "Move Down";
      this.moveDownToolStripButton.Click += new System.EventHandler(this.moveDownToolStripButton_Click);
      // 
      // moveUpToolStripButton
      // 
      this.moveUpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveUpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnPanUp.BackgroundImage")));
      this.moveUpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveUpToolStripButton.Name = "moveUpToolStripButton";
      this.moveUpToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.moveUpToolStripButton.Text = "Move Up";
      this.moveUpToolStripButton.Click += new System.EventHandler(this.moveUpToolStripButton_Click);
      // 
      // moveRightToolStripButton
      // 
      this.moveRightToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveRightToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("btnPanRight.BackgroundImage")));
      this.moveRightToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveRightToolStripButton.Name = "moveRightToolStripButton";
      this.moveRightToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.moveRightToolStripButton.Text = "Move Right";
      this.moveRightToolStripButton.Click += new System.EventHandler(this.moveRightToolStripButton_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // _viewport
      // 
      this._viewport.Dock = System.Windows.Forms.DockStyle.Fill;
      this._viewport.Location = new System.Drawing.Point(0, 25);
      this._viewport.Name = "_viewport";
      this._viewport.Size = new System.Drawing.Size(503, 348);
      this._viewport.TabIndex = 1;
      this._viewport.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GraphicalView_KeyDown);
      this._viewport.KeyUp += new System.Windows.Forms.KeyEventHandler(this.GraphicalView_KeyUp);
      this._viewport.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GraphicalView_MouseDown);
      this._viewport.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GraphicalView_MouseMove);
      this._viewport.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GraphicalView_MouseUp);
      this._viewport.MouseWheel += this.GraphicalView_MouseWheel;
      // 
      // GraphicalView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._viewport);
      this.Controls.Add(this.toolStrip1);
      this.Name = "GraphicalView";
      this.Size = new System.Drawing.Size(503, 373);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton resetToolStripButton;
    private System.Windows.Forms.ToolStripButton screenshotToolStripButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton helpToolStripButton;
    private System.Windows.Forms.ToolStripButton heightMapToolStripButton;
    private Teldevex.Galrivik.BaseLayer.Graphics.UI.Viewport _viewport;
    private System.Windows.Forms.ToolStripButton rotateLeftToolStripButton;
    private System.Windows.Forms.ToolStripButton rotateDownToolStripButton;
    private System.Windows.Forms.ToolStripButton rotateUpToolStripButton;
    private System.Windows.Forms.ToolStripButton rotateRightToolStripButton;
    private System.Windows.Forms.ToolStripButton zoomOutToolStripButton;
    private System.Windows.Forms.ToolStripButton zoomInToolStripButton;
    private System.Windows.Forms.ToolStripButton moveLeftToolStripButton;
    private System.Windows.Forms.ToolStripButton moveDownToolStripButton;
    private System.Windows.Forms.ToolStripButton moveUpToolStripButton;
    private System.Windows.Forms.ToolStripButton moveRightToolStripButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
  }
}
