using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Teldevex.Galrivik.BaseLayer.UICommands
{
	public delegate Control GetControl();

	/// <summary>
	/// Opens a page in the tabbed groups, or selects the one of that title that is open already.
	/// </summary>
	public class OpenTabPageCommand : CommandBase
	{
		private readonly TabbedGroups _tabbedGroups;
		private readonly string _title;
		private readonly GetControl _getControl;
		private readonly bool _allowMultiple;
		private readonly bool _select;

		public OpenTabPageCommand(TabbedGroups tabbedGroups, string title, GetControl getControl)
			: this(tabbedGroups, title, getControl, false, true)
		{
		}

		/// <param name="allowMultiple">Open a new page even if one of that title is open.</param>
		/// <param name="select">Select a newly made page (one that is open already is always selected).</param>
		public OpenTabPageCommand(TabbedGroups tabbedGroups, string title, GetControl getControl, bool allowMultiple, bool select)
		{
			_tabbedGroups = tabbedGroups;
			_title = title;
			_getControl = getControl;
			_allowMultiple = allowMultiple;
			_select = select;
		}

		/// <summary>
		/// Where a new page goes among the open ones (clamped to their count); -1 appends it.
		/// </summary>
		public int TabIndex { get; set; } = -1;

		public override void Do()
		{
			var pages = _tabbedGroups.ActiveLeaf.TabPages;
			var page = _allowMultiple ? null : DockingHelper.FindTabPage(_tabbedGroups, _title);
			bool open = page != null;
			if (!open)
			{
				page = new TabPage(_title, _getControl());
				pages.Insert(TabIndex < 0 || TabIndex > pages.Count ? pages.Count : TabIndex, page);
			}
			if (open || _select)
				page.Selected = true;
		}
	}

	/// <summary>
	/// Shows a docked content window, making its content the first time.
	/// </summary>
	public class OpenContentPageCommand : CommandBase
	{
		private readonly DockingManager _dockingManager;
		private readonly string _title;
		private readonly State _state;
		private readonly GetControl _getControl;

		public OpenContentPageCommand(DockingManager dockingManager, string title, State state, GetControl getControl)
		{
			_dockingManager = dockingManager;
			_title = title;
			_state = state;
			_getControl = getControl;
		}

		public override void Do()
		{
			var content = _dockingManager.Contents[_title] ?? DockingHelper.GetContent(_title, _getControl(), _dockingManager);
			_dockingManager.AddContentWithState(content, _state);
		}
	}

	/// <summary>
	/// Closes the page of that title, if one is open.
	/// </summary>
	public class CloseTabPageCommand : CommandBase
	{
		private readonly TabbedGroups _tabbedGroups;
		private readonly string _title;
		private readonly bool _dispose;

		/// <param name="dispose">Dispose the page and its control.</param>
		public CloseTabPageCommand(TabbedGroups tabbedGroups, string title, bool dispose)
		{
			_tabbedGroups = tabbedGroups;
			_title = title;
			_dispose = dispose;
		}

		public override void Do()
		{
			var page = DockingHelper.FindTabPage(_tabbedGroups, _title);
			if (page == null)
				return;
			_tabbedGroups.ActiveLeaf.TabPages.Remove(page);
			if (_dispose)
				page.Dispose();
			else
				page.Controls.Remove(page.Control);
		}
	}

	public static class DockingHelper
	{
		/// <summary>
		/// The content of that title in the docking manager, added for the control if missing.
		/// </summary>
		public static Content GetContent(string title, Control control, DockingManager dockingManager) =>
			dockingManager.Contents[title] ?? dockingManager.Contents.Add(control, title);

		public static TabPage FindTabPage(TabbedGroups tabbedGroups, string title) =>
			tabbedGroups.ActiveLeaf.TabPages.FirstOrDefault(p => p.Title == title);
	}
}
