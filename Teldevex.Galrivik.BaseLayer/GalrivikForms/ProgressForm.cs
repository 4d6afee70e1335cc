using System;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;

namespace Teldevex.Galrivik.BaseLayer.GalrivikForms
{
	/// <summary>
	/// Runs a worker when shown, with its messages and a progress bar. It closes itself (OK) when
	/// the worker is done; if the worker fails it stays open with the error.
	/// </summary>
	public class ProgressForm : Form
	{
		private readonly IProgressWorker _worker;
		private readonly Label _message = new Label { Dock = DockStyle.Fill };
		private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Bottom };

		public ProgressForm(IProgressWorker worker)
		{
			_worker = worker;
			Text = worker.Title;
			Width = 420;
			Height = 160;
			StartPosition = FormStartPosition.CenterParent;
			var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add(_message);
			Controls.Add(_bar);
			Controls.Add(close);
			CancelButton = close;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			try
			{
				_worker.Run((message, percent) =>
				{
					_message.Text = message;
					_bar.Value = Math.Max(0, Math.Min(100, percent));
					Application.DoEvents();
				});
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				_message.Text = ex.Message;
			}
		}
	}
}
