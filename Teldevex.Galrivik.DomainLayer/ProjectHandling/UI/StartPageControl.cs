using System.Windows.Forms;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.UI
{
	/// <summary>
	/// The main window's start page: a read-only text about the active project.
	/// </summary>
	public class StartPageControl : TextBox
	{
		public StartPageControl()
		{
			Multiline = true;
			ReadOnly = true;
		}
	}
}
