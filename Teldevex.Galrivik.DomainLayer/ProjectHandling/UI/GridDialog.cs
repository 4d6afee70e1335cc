/*
 * Base dialog for editing a table. A subclass fills Grid and implements Save. OK first commits any
 * open cell edit and then calls Save: success closes the dialog with DialogResult.OK, and failure
 * shows Save's error in the red label while the dialog stays open. Cancel closes the dialog
 * through CancelButton.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.UI
{
	/// <summary>
	/// A dialog editing a table: OK closes it when Save accepts the rows, else shows Save's error.
	/// </summary>
	public abstract class GridDialog : Form
	{
		private readonly Label _error = new Label { Dock = DockStyle.Bottom, Height = 36, ForeColor = Color.DarkRed };

		protected GridDialog(string title)
		{
			Text = title;
			Size = new Size(600, 420);
			StartPosition = FormStartPosition.CenterParent;
			var ok = new Button { Text = "OK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) =>
			{
				// Commits the cell still being edited, so that Save sees its value.
				Grid.EndEdit();
				if (Save(out string error))
					DialogResult = DialogResult.OK;
				else
					_error.Text = error;
			};
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			CancelButton = cancel;
			// Grid is docked Fill and added first, so it takes the space left over by the
			// bottom-docked error label and buttons.
			Controls.Add(Grid);
			Controls.Add(_error);
			Controls.Add(buttons);
		}

		public DataGridView Grid { get; } = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

		protected abstract bool Save(out string error);
	}
}
