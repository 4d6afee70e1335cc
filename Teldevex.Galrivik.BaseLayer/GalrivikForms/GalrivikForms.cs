using System;
using System.IO;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Teldevex.Galrivik.BaseLayer.GalrivikForms
{
	/// <summary>
	/// The applications' dialogs.
	/// </summary>
	public class GalrivikForm : Form
	{
		public VisualStyle Style { get; set; }
	}

	/// <summary>
	/// A control that gives the main form the items of its own menu to merge into the main menu.
	/// </summary>
	public interface IControlMenu
	{
		ToolStripItem[] GetMainMenuItems();
	}

	public class GalrivikDataGridView : DataGridView
	{
		/// <summary>
		/// Copies the whole grid, with its column headers, to the clipboard as text.
		/// </summary>
		public void CopyAll()
		{
			ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			SelectAll();
			var content = GetClipboardContent();
			ClearSelection();
			if (content != null)
				Clipboard.SetDataObject(content, true);
		}
	}

	/// <summary>
	/// The application's help: plain text pages (page.txt) in the Help folder beside the program.
	/// </summary>
	public static class GalrivikHelp
	{
		public static string HelpFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");

		/// <summary>
		/// Shows the named page in a window over the control's form.
		/// </summary>
		public static void ShowHelp(Control control, string page)
		{
			string file = Path.Combine(HelpFolder, page + ".txt");
			string text = File.Exists(file) ? File.ReadAllText(file) : $"The help page {page} is missing.";
			using (var form = new Form { Text = "Help - " + page, Width = 500, Height = 400, StartPosition = FormStartPosition.CenterParent })
			{
				form.Controls.Add(new TextBox { Text = text, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill });
				form.ShowDialog(control?.FindForm());
			}
		}
	}
}
