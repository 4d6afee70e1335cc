namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram
{
    partial class DiagramSelection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                _projectService.ActiveProjectChanged -= new System.EventHandler(_projectService_ActiveProjectChanged);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramSelection));
            this.diagramManagerControl1 = new Teldevex.Galrivik.DomainLayer.Diagram.UI.DiagramManagerControl();
            this.SuspendLayout();
            // 
            // diagramManagerControl1
            // 
            resources.ApplyResources(this.diagramManagerControl1, "diagramManagerControl1");
            this.diagramManagerControl1.Name = "diagramManagerControl1";
            // 
            // DiagramSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.diagramManagerControl1);
            this.Name = "DiagramSelection";
            this.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
            this.Load += new System.EventHandler(this.DiagramSelection_Load);
            this.ResumeLayout(false);
        }

        private Teldevex.Galrivik.DomainLayer.Diagram.UI.DiagramManagerControl diagramManagerControl1;
    }
}
