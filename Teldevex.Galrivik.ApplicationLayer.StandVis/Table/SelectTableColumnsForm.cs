/*
 * Dialog in which the user ticks result properties in a tree to choose the stand table's columns.
 * On load it fills the tree and ticks the properties of the saved columns. OK rebuilds the shared
 * column list from the ticked properties, one column per selected species, and saves it; Cancel
 * closes without touching the list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using System.Collections.Generic;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table
{
	/// <summary>
	/// Dialog for selecting the columns shown in the stand table.
	/// </summary>
	public class SelectTableColumnsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panel1;
		private Teldevex.Galrivik.DomainLayer.Forest.UI.ResultControl resultControl1;
		private System.Windows.Forms.Button btnCancel;
        private Button _clearSelectionButton;
		private System.Windows.Forms.Button btnOk;

		public SelectTableColumnsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTableColumnsForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this._clearSelectionButton = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.resultControl1 = new Teldevex.Galrivik.DomainLayer.Forest.UI.ResultControl();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._clearSelectionButton);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOk);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _clearSelectionButton
			// 
			resources.ApplyResources(this._clearSelectionButton, "_clearSelectionButton");
			this._clearSelectionButton.Name = "_clearSelectionButton";
			this._clearSelectionButton.UseVisualStyleBackColor = true;
			this._clearSelectionButton.Click += new System.EventHandler(this._clearSelectionButton_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// resultControl1
			// 
			resources.ApplyResources(this.resultControl1, "resultControl1");
			this.resultControl1.Mode = Teldevex.Galrivik.DomainLayer.Forest.UI.ResultControl.SelectionMode.CHECKBOXES;
			this.resultControl1.Name = "resultControl1";
			this.resultControl1.ShowAfterResults = true;
			this.resultControl1.ShowOnlyGeneratedResults = false;
			this.resultControl1.Types = ((Teldevex.Galrivik.DomainLayer.Forest.ResultCollection.AllowedTypes)(((Teldevex.Galrivik.DomainLayer.Forest.ResultCollection.AllowedTypes.TREATMENT | Teldevex.Galrivik.DomainLayer.Forest.ResultCollection.AllowedTypes.AFTER)
						| Teldevex.Galrivik.DomainLayer.Forest.ResultCollection.AllowedTypes.BEFORE)));
			// 
			// SelectTableColumnsForm
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.ControlBox = false;
			this.Controls.Add(this.resultControl1);
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectTableColumnsForm";
			this.Load += new System.EventHandler(this.SelectTableColumnsForm_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		
		private void SelectTableColumnsForm_Load(object sender, System.EventArgs e)
		{
            // Site and stand object data are added after the standard result variables, so the
            // tree offers them as well; BuildTree has to follow these additions.
            this.resultControl1.ResultVariables.Populate();

			this.resultControl1.ResultVariables.Add(typeof(SiteData), null);
            this.resultControl1.ResultVariables.Add(typeof(StandObjectData), null);
			this.resultControl1.BuildTree(null, null, null);
			
			//initialize selected properties
            List<ColumnHandler> selectedColumns = ColumnManager.LoadColumnsFromStore();
			// Each saved column ticks its property under its own result type and species.
			foreach (ColumnHandler col in selectedColumns)
			    resultControl1.CheckProperty(col.Property, col.TreatmentUnitResultType, col.Species, false, false);
            resultControl1.CollapseAll();
		}


		private void btnOk_Click(object sender, System.EventArgs e)
		{
            // This is the list ColumnManager holds, so clearing and refilling it here is what
            // SaveColumnsToStore writes.
            List<ColumnHandler> columns = ColumnManager.LoadColumnsFromStore();
            columns.Clear();
			
			//find all properties and add as columns
			foreach (TreatmentUnitResultType unitResultType in Enum.GetValues(typeof(TreatmentUnitResultType)))
			{
				// Maps each ticked property to its selected species, or to null when the property
				// is not split by species.
				var props = resultControl1.GetSelectedProperties(unitResultType);
				foreach (PropertyInfo p in props.Keys)
				{
					IList<SpeciesGroupCode> speciesSpec = props[p];
					if (speciesSpec == null)
						columns.Add(new ColumnHandler(p, null, unitResultType));
					else
					{
						foreach (SpeciesGroupCode species in speciesSpec)
						{
                            columns.Add(new ColumnHandler(p, species, unitResultType));
						}
					}
				}
			}
			// Saving happens before closing, so the stored columns match the list just built.
			ColumnManager.SaveColumnsToStore();
			DialogResult = DialogResult.OK;
			Close();
		}


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Only the tree is cleared; the saved columns stay unchanged until OK is pressed.
		/// </summary>
		private void _clearSelectionButton_Click(object sender, System.EventArgs e)
		{
			resultControl1.UncheckAllNodes();
		}


	}
}
