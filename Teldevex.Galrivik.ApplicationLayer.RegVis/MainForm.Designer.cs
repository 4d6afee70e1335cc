namespace Teldevex.Galrivik.ApplicationLayer.RegVis
{
	partial class MainForm
	{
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

		#region Windows Form Designer generated code

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton analysisAreaToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton generateToolStripButton;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem analysisAreaWindowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem simulationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem generateToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mapPageToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton _diagramColorsToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem initialStateToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewReportManagerToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton viewResultsAndDiagramsToolStripButton;
		private System.Windows.Forms.ToolStripMenuItem _viewSimulationSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _viewSimulationResultsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem userDefinedDataToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem startYearToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeStartYearSimulationToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem _rerunSimulationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _runHabitatModelToolStripMenuItem;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem controlCategoryAssignmentToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _monteCarloToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton _monteCarloToolStripButton;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.analysisAreaToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._diagramColorsToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.viewResultsAndDiagramsToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.generateToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._monteCarloToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.viewToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.initialStateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mapPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.analysisAreaWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewReportManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._viewSimulationSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._viewSimulationResultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.simulationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.generateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._rerunSimulationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._monteCarloToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._runHabitatModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.userDefinedDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.startYearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeStartYearSimulationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.controlCategoryAssignmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.analysisAreaToolStripButton,
            this._diagramColorsToolStripButton,
            this.viewResultsAndDiagramsToolStripButton,
            this.toolStripSeparator2,
            this.generateToolStripButton,
            this._monteCarloToolStripButton});
			this.toolStrip1.Name = "toolStrip1";
			this.toolTip1.SetToolTip(this.toolStrip1, resources.GetString("toolStrip1.ToolTip"));
			// 
			// analysisAreaToolStripButton
			// 
			resources.ApplyResources(this.analysisAreaToolStripButton, "analysisAreaToolStripButton");
			this.analysisAreaToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.analysisAreaToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.environment;
			this.analysisAreaToolStripButton.Name = "analysisAreaToolStripButton";
			this.analysisAreaToolStripButton.Click += new System.EventHandler(this.analysisAreaWindowToolStripMenuItem_Click);
			// 
			// _diagramColorsToolStripButton
			// 
			resources.ApplyResources(this._diagramColorsToolStripButton, "_diagramColorsToolStripButton");
			this._diagramColorsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._diagramColorsToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.palette;
			this._diagramColorsToolStripButton.Name = "_diagramColorsToolStripButton";
			this._diagramColorsToolStripButton.Click += new System.EventHandler(this._diagramColorsToolStripButton_Click);
			// 
			// viewResultsAndDiagramsToolStripButton
			// 
			resources.ApplyResources(this.viewResultsAndDiagramsToolStripButton, "viewResultsAndDiagramsToolStripButton");
			this.viewResultsAndDiagramsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.viewResultsAndDiagramsToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.chart;
			this.viewResultsAndDiagramsToolStripButton.Name = "viewResultsAndDiagramsToolStripButton";
			this.viewResultsAndDiagramsToolStripButton.Click += new System.EventHandler(this.viewReportManagerToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// generateToolStripButton
			// 
			resources.ApplyResources(this.generateToolStripButton, "generateToolStripButton");
			this.generateToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.FormRunHS;
			this.generateToolStripButton.Name = "generateToolStripButton";
			this.generateToolStripButton.Click += new System.EventHandler(this.generateToolStripButton_Click);
			// 
			// _monteCarloToolStripButton
			// 
			resources.ApplyResources(this._monteCarloToolStripButton, "_monteCarloToolStripButton");
			this._monteCarloToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.Dice;
			this._monteCarloToolStripButton.Name = "_monteCarloToolStripButton";
			this._monteCarloToolStripButton.Click += new System.EventHandler(this._monteCarloToolStripMenuItem_Click);
			// 
			// menuStrip1
			// 
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewToolStripMenuItem1,
            this.simulationToolStripMenuItem,
            this.toolsToolStripMenuItem});
			this.menuStrip1.Name = "menuStrip1";
			this.toolTip1.SetToolTip(this.menuStrip1, resources.GetString("menuStrip1.ToolTip"));
			// 
			// viewToolStripMenuItem1
			// 
			resources.ApplyResources(this.viewToolStripMenuItem1, "viewToolStripMenuItem1");
			this.viewToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.initialStateToolStripMenuItem,
            this.mapPageToolStripMenuItem,
            this.analysisAreaWindowToolStripMenuItem,
            this.viewReportManagerToolStripMenuItem,
            this._viewSimulationSettingsToolStripMenuItem,
            this._viewSimulationResultsToolStripMenuItem});
			this.viewToolStripMenuItem1.Name = "viewToolStripMenuItem1";
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// initialStateToolStripMenuItem
			// 
			resources.ApplyResources(this.initialStateToolStripMenuItem, "initialStateToolStripMenuItem");
			this.initialStateToolStripMenuItem.Name = "initialStateToolStripMenuItem";
			this.initialStateToolStripMenuItem.Click += new System.EventHandler(this.initialStateToolStripMenuItem_Click);
			// 
			// mapPageToolStripMenuItem
			// 
			resources.ApplyResources(this.mapPageToolStripMenuItem, "mapPageToolStripMenuItem");
			this.mapPageToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.earth;
			this.mapPageToolStripMenuItem.Name = "mapPageToolStripMenuItem";
			this.mapPageToolStripMenuItem.Click += new System.EventHandler(this.mapPageToolStripMenuItem_Click);
			// 
			// analysisAreaWindowToolStripMenuItem
			// 
			resources.ApplyResources(this.analysisAreaWindowToolStripMenuItem, "analysisAreaWindowToolStripMenuItem");
			this.analysisAreaWindowToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.environment;
			this.analysisAreaWindowToolStripMenuItem.Name = "analysisAreaWindowToolStripMenuItem";
			this.analysisAreaWindowToolStripMenuItem.Click += new System.EventHandler(this.analysisAreaWindowToolStripMenuItem_Click);
			// 
			// viewReportManagerToolStripMenuItem
			// 
			resources.ApplyResources(this.viewReportManagerToolStripMenuItem, "viewReportManagerToolStripMenuItem");
			this.viewReportManagerToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.chart;
			this.viewReportManagerToolStripMenuItem.Name = "viewReportManagerToolStripMenuItem";
			this.viewReportManagerToolStripMenuItem.Click += new System.EventHandler(this.viewReportManagerToolStripMenuItem_Click);
			// 
			// _viewSimulationSettingsToolStripMenuItem
			// 
			resources.ApplyResources(this._viewSimulationSettingsToolStripMenuItem, "_viewSimulationSettingsToolStripMenuItem");
			this._viewSimulationSettingsToolStripMenuItem.Name = "_viewSimulationSettingsToolStripMenuItem";
			this._viewSimulationSettingsToolStripMenuItem.Click += new System.EventHandler(this._viewSimulationToolStripMenuItem_Click);
			// 
			// _viewSimulationResultsToolStripMenuItem
			// 
			resources.ApplyResources(this._viewSimulationResultsToolStripMenuItem, "_viewSimulationResultsToolStripMenuItem");
			this._viewSimulationResultsToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.List_Numbered;
			this._viewSimulationResultsToolStripMenuItem.Name = "_viewSimulationResultsToolStripMenuItem";
			this._viewSimulationResultsToolStripMenuItem.Click += new System.EventHandler(this._viewSimulationResultsToolStripMenuItem_Click);
			// 
			// simulationToolStripMenuItem
			// 
			resources.ApplyResources(this.simulationToolStripMenuItem, "simulationToolStripMenuItem");
			this.simulationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.generateToolStripMenuItem,
            this.toolStripSeparator3,
            this._rerunSimulationToolStripMenuItem,
            this._monteCarloToolStripMenuItem});
			this.simulationToolStripMenuItem.Name = "simulationToolStripMenuItem";
			// 
			// generateToolStripMenuItem
			// 
			resources.ApplyResources(this.generateToolStripMenuItem, "generateToolStripMenuItem");
			this.generateToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.FormRunHS;
			this.generateToolStripMenuItem.Name = "generateToolStripMenuItem";
			this.generateToolStripMenuItem.Click += new System.EventHandler(this.generateToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// _rerunSimulationToolStripMenuItem
			// 
			resources.ApplyResources(this._rerunSimulationToolStripMenuItem, "_rerunSimulationToolStripMenuItem");
			this._rerunSimulationToolStripMenuItem.Name = "_rerunSimulationToolStripMenuItem";
			this._rerunSimulationToolStripMenuItem.Click += new System.EventHandler(this._rerunSimulationToolStripMenuItem_Click);
			// 
			// _monteCarloToolStripMenuItem
			// 
			resources.ApplyResources(this._monteCarloToolStripMenuItem, "_monteCarloToolStripMenuItem");
			this._monteCarloToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.RegVis.Properties.Resources.Dice;
			this._monteCarloToolStripMenuItem.Name = "_monteCarloToolStripMenuItem";
			this._monteCarloToolStripMenuItem.Click += new System.EventHandler(this._monteCarloToolStripMenuItem_Click);
			// 
			// toolsToolStripMenuItem
			// 
			resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._runHabitatModelToolStripMenuItem,
            this.toolStripSeparator4,
            this.userDefinedDataToolStripMenuItem,
            this.toolStripSeparator5,
            this.startYearToolStripMenuItem,
            this.removeStartYearSimulationToolStripMenuItem,
            this.toolStripSeparator6,
            this.controlCategoryAssignmentToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			// 
			// _runHabitatModelToolStripMenuItem
			// 
			resources.ApplyResources(this._runHabitatModelToolStripMenuItem, "_runHabitatModelToolStripMenuItem");
			this._runHabitatModelToolStripMenuItem.Name = "_runHabitatModelToolStripMenuItem";
			this._runHabitatModelToolStripMenuItem.Click += new System.EventHandler(this.habitatModelToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// userDefinedDataToolStripMenuItem
			// 
			resources.ApplyResources(this.userDefinedDataToolStripMenuItem, "userDefinedDataToolStripMenuItem");
			this.userDefinedDataToolStripMenuItem.Name = "userDefinedDataToolStripMenuItem";
			this.userDefinedDataToolStripMenuItem.Click += new System.EventHandler(this.userDefinedDataToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			// 
			// startYearToolStripMenuItem
			// 
			resources.ApplyResources(this.startYearToolStripMenuItem, "startYearToolStripMenuItem");
			this.startYearToolStripMenuItem.Name = "startYearToolStripMenuItem";
			this.startYearToolStripMenuItem.Click += new System.EventHandler(this.startYearToolStripMenuItem_Click);
			// 
			// removeStartYearSimulationToolStripMenuItem
			// 
			resources.ApplyResources(this.removeStartYearSimulationToolStripMenuItem, "removeStartYearSimulationToolStripMenuItem");
			this.removeStartYearSimulationToolStripMenuItem.Name = "removeStartYearSimulationToolStripMenuItem";
			this.removeStartYearSimulationToolStripMenuItem.Click += new System.EventHandler(this.removeStartYearSimulationToolStripMenuItem_Click);
			// 
			// toolStripSeparator6
			// 
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			// 
			// controlCategoryAssignmentToolStripMenuItem
			// 
			resources.ApplyResources(this.controlCategoryAssignmentToolStripMenuItem, "controlCategoryAssignmentToolStripMenuItem");
			this.controlCategoryAssignmentToolStripMenuItem.Name = "controlCategoryAssignmentToolStripMenuItem";
			this.controlCategoryAssignmentToolStripMenuItem.Click += new System.EventHandler(this.controlCategoryAssignmentToolStripMenuItem_Click);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AllowPricelist = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.menuStrip1);
			this.CustomToolStrip1 = this.toolStrip1;
			this.Name = "MainForm";
			this.SelectArea = true;
			this.TargetCanBeEmpty = true;
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Controls.SetChildIndex(this.menuStrip1, 0);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
