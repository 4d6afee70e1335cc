/*
 * Describes a project-start option that builds projects without a template, shows the pricelist
 * and forest-import pages, presets no pricelists and adds one wizard page for importing an
 * optimization model. That nested page wraps an OptimizationPageControl: IsValid fails when import
 * is requested but no model is loaded, and Save swaps any existing ProjectModel for one built from
 * the loaded model.
 */
using System.Collections.Generic;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using System.Linq;
using System;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.UI;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.ApplicationLayer.PlanVis.Properties;

namespace Teldevex.Galrivik.ApplicationLayer.PlanVis.ProjectHandling
{
	public class PlanwiseStart : IProjectStart
	{
		public System.Drawing.Image TemplateIcon
		{
			get { return Resources.opt; }
		}

		public string Name
		{
			get { return Resources.PlanwiseStart_Name; }
		}

		public string Description
		{
			get { return Resources.PlanwiseStart_Description; }
		}

		public bool OverwritePricelists
		{
			get { return false; }
		}

		public bool HasCustomPages
		{
			get { return true; }
		}

		public bool LoadFromTemplate
		{
			get { return false; }
		}

		public bool ShowPricelistPage
		{
			get { return true; }
		}

		public bool ShowImportForestPage
		{
			get { return true; }
		}

		public System.Collections.Generic.ICollection<ICustomPage> GetCustomPages(Teldevex.Galrivik.BaseLayer.Projects.IProject project)
		{
			// Each call builds a new page and a new control, so wizard state is not shared between
			// calls.
			return new Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard.ICustomPage[] { 
                new OptimizationPage() 
            };
		}

		public IEnumerable<Teldevex.Galrivik.DomainLayer.ValueModel.Pricelist> GetDefaultPricelists()
		{
			return Enumerable.Empty<Teldevex.Galrivik.DomainLayer.ValueModel.Pricelist>();
		}

		public void DoCustomInitialization(Teldevex.Galrivik.BaseLayer.Projects.IProject project)
		{
		}

		class OptimizationPage : ICustomPage
		{
			OptimizationPageControl _control;
			public Control Control
			{
				get { return _control; }
			}

			public string Subtitle
			{
				get { return "Import optimization model"; }
			}

			public OptimizationPage()
			{
				_control = new OptimizationPageControl();
			}

			public bool IsValid(out string error)
			{
				try
				{
					if (_control.DoImport && _control.OptimizationModel == null)
					{
						error = "Couldn't load model";
						return false;
					}
					error = string.Empty;
					return true;
				}
				catch (Exception ex)
				{
					// Any exception raised while reading the control's state is reported as the
					// validation error instead of propagating.
					error = ex.Message;
					return false;
				}
			}

			public void Save(IProject project)
			{
				// With import unchecked, the project keeps whatever model it already has.
				if (!_control.DoImport)
					return;

				Model model = _control.OptimizationModel;
				var old = project.GetItem<ProjectModel>();
				// The old model is removed only when a replacement exists, so a null model never
				// leaves the project without one.
				if (model != null && old != null)
					project.RemoveItem(old);

				if (model != null)
					project.AddItem(new ProjectModel(project, model));
			}
		}
	}
}
