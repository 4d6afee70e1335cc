/*
 * Starts a project from a saved one. Its single custom page asks for a project file, loads it
 * during validation, and on Save copies the template's items into the new project through
 * TemplateManager. The price-list and import-forest steps are hidden, so this page is the wizard's
 * only step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.ValueModel;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard
{
	/// <summary>
	/// A new project that takes the template items (TemplateManager) of a saved project.
	/// </summary>
	public class LoadFromTemplateStart : IProjectStart
	{
		public Image TemplateIcon { get; } = new Bitmap(32, 32);
		public string Name => "From template";
		/// <summary>
		/// Lists TemplateManager.DisplayNames and is rebuilt each time it is read.
		/// </summary>
		public string Description => "A new project that takes its settings from a saved project (the template): " + string.Join(", ", TemplateManager.DisplayNames) + ".";
		public bool OverwritePricelists => false;
		public bool HasCustomPages => true;
		public bool LoadFromTemplate => true;
		public bool ShowPricelistPage => false;
		public bool ShowImportForestPage => false;
		public ICollection<ICustomPage> GetCustomPages(IProject project) => new ICustomPage[] { new TemplatePage() };
		public IEnumerable<Pricelist> GetDefaultPricelists() => Enumerable.Empty<Pricelist>();

		public void DoCustomInitialization(IProject project)
		{
		}

		/// <summary>
		/// The template step: the project file to take the items from.
		/// </summary>
		public class TemplatePage : ICustomPage
		{
			private readonly TextBox _fileBox = new TextBox { Dock = DockStyle.Top };
			private Project _template;

			public TemplatePage()
			{
				// The page's control is the file panel from ImportForestPage.FilePanel, built
				// around _fileBox.
				Control = ImportForestPage.FilePanel("Template (a saved project):", OpenProjectCommand.FileFilter, _fileBox);
			}

			public Control Control { get; }
			public string Subtitle => "Template";

			public string FileName
			{
				get => _fileBox.Text.Trim();
				set => _fileBox.Text = value;
			}

			public bool IsValid(out string error)
			{
				error = null;
				try
				{
					// The template is loaded during validation and kept for Save, so Save must
					// follow a successful IsValid; each IsValid reloads the file.
					_template = Project.Load(FileName);
				}
				catch (Exception e)
				{
					// An empty file name gets a plain prompt instead of the loader's message.
					error = FileName.Length == 0 ? "Choose a template." : e.Message;
				}
				return error == null;
			}

			/// <summary>
			/// Copies from the template loaded by the last IsValid call.
			/// </summary>
			public void Save(IProject project) => TemplateManager.CopyItems(_template, project);
		}
	}
}
