using System;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling;

namespace Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.UI
{
	/// <summary>
	/// The new-project step that imports an optimization model: a check box to import one and the
	/// model file (see ModelFileReader).
	/// </summary>
	public class OptimizationPageControl : UserControl
	{
		private readonly CheckBox _import = new CheckBox { Text = "Import an optimization model", Checked = true, Dock = DockStyle.Top };
		private readonly TextBox _fileBox = new TextBox { Dock = DockStyle.Top };
		private readonly Button _browse = new Button { Text = "Browse...", Dock = DockStyle.Top };
		private readonly Label _status = new Label { Dock = DockStyle.Fill };

		public OptimizationPageControl()
		{
			var fileLabel = new Label { Text = "Model file:", Dock = DockStyle.Top };
			_import.CheckedChanged += (s, e) => _fileBox.Enabled = _browse.Enabled = fileLabel.Enabled = _import.Checked;
			_browse.Click += (s, e) =>
			{
				using (var dialog = new OpenFileDialog { Filter = "Model files (*.txt)|*.txt|All files (*.*)|*.*" })
					if (dialog.ShowDialog() == DialogResult.OK)
						FileName = dialog.FileName;
			};
			Controls.Add(_status);
			Controls.Add(_browse);
			Controls.Add(_fileBox);
			Controls.Add(fileLabel);
			Controls.Add(_import);
		}

		public bool DoImport
		{
			get => _import.Checked;
			set => _import.Checked = value;
		}

		public string FileName
		{
			get => _fileBox.Text.Trim();
			set => _fileBox.Text = value;
		}

		/// <summary>
		/// The model read from the model file, or null when there is none or it can't be read
		/// (the reason shows below the file).
		/// </summary>
		public Model OptimizationModel
		{
			get
			{
				_status.Text = "";
				if (FileName.Length == 0)
					return null;
				try
				{
					var model = ModelFileReader.Read(FileName);
					_status.Text = $"Model {model.Name}: {model.Objective.Count} objective terms, {model.Constraints.Count} constraints.";
					return model;
				}
				catch (Exception e)
				{
					_status.Text = e.Message;
					return null;
				}
			}
		}
	}
}
