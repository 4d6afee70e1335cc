using System;
using System.IO;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.BaseLayer.Services;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	/// <summary>
	/// Opens a project file and makes it the active project.
	/// </summary>
	public class OpenProjectCommand : CommandBase
	{
		public const string FileFilter = "Galrivik projects (*.gproj)|*.gproj|All files (*.*)|*.*";
		public const string FolderKey = "ProjectFolder";
		private readonly string _fileName;

		public OpenProjectCommand(string fileName) => _fileName = fileName;

		/// <summary>
		/// The folder of the last project opened or saved.
		/// </summary>
		public static string ProjectFolder
		{
			get => Configuration.Instance[FolderKey] ?? Environment.CurrentDirectory;
			set => Configuration.Instance[FolderKey] = value;
		}

		public override void Do()
		{
			Service<ProjectService>.Get().OpenProject(_fileName);
			ProjectFolder = Path.GetDirectoryName(Path.GetFullPath(_fileName));
		}
	}

	/// <summary>
	/// Saves the project to its file, asking for one if it has none yet.
	/// </summary>
	public class SaveProjectCommand : CommandBase
	{
		private readonly Project _project;

		public SaveProjectCommand(Project project) => _project = project;

		public override void Do()
		{
			string fileName = _project.FileName;
			if (fileName == null)
				using (var dialog = new SaveFileDialog { Filter = OpenProjectCommand.FileFilter, FileName = _project.Name, InitialDirectory = OpenProjectCommand.ProjectFolder })
				{
					if (dialog.ShowDialog() != DialogResult.OK)
						return;
					fileName = dialog.FileName;
				}
			_project.Save(fileName);
			OpenProjectCommand.ProjectFolder = Path.GetDirectoryName(Path.GetFullPath(fileName));
		}
	}
}
