/*
 * Builds a fixed-size dialog whose read-only text box holds the exception's message, then its
 * inner exception's message on the next line and, on request, the stack trace after a blank line.
 */
using System;
using System.Windows.Forms;

namespace Teldevex.Galrivik.BaseLayer.GalrivikForms
{
	/// <summary>
	/// Shows an exception's message (and its inner one); with details, also the stack trace.
	/// </summary>
	public class ErrorDialog : Form
	{
		public ErrorDialog(Exception exception, bool showDetails)
		{
			string text = exception.Message;
			if (exception.InnerException != null)
				text += Environment.NewLine + exception.InnerException.Message;
			if (showDetails)
				text += Environment.NewLine + Environment.NewLine + exception.StackTrace;

			Text = "Error";
			Width = 500;
			Height = 300;
			StartPosition = FormStartPosition.CenterParent;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(new TextBox { Text = text, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill });
			Controls.Add(ok);
			// Enter closes the dialog with OK, since the button's DialogResult is OK.
			AcceptButton = ok;
		}
	}
}
