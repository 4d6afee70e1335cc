// Stand-in: the tabbed-pages control of the Crownwood DotNetMagic library (not served), on a WinForms TabControl.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	public class TabbedGroups : UserControl
	{
		public TabbedGroups()
		{
			ActiveLeaf = new TabGroupLeaf();
			Controls.Add(ActiveLeaf.TabControl);
			ActiveLeaf.TabControl.SelectedIndexChanged += (s, e) =>
			{
				// The selected page shows its control, also one hidden before.
				var page = ActiveLeaf.TabControl.SelectedTab as TabPage;
				page?.Show();
				page?.Control.Show();
				PageChanged?.Invoke(this, page);
			};
		}

		public TabGroupLeaf ActiveLeaf { get; }

		/// <summary>
		/// The groups at the top; here the one leaf.
		/// </summary>
		public TabGroupSequence RootSequence => new TabGroupSequence(ActiveLeaf);

		/// <summary>
		/// Raised when another page (or none) becomes the selected one.
		/// </summary>
		public event PageChangeHandler PageChanged;
	}

	public delegate void PageChangeHandler(TabbedGroups tg, TabPage tp);

	public class TabGroupBase
	{
	}

	public class TabGroupSequence : TabGroupBase
	{
		private readonly TabGroupBase[] _groups;

		internal TabGroupSequence(params TabGroupBase[] groups) => _groups = groups;

		public TabGroupBase this[int index] => _groups[index];
	}

	public class TabGroupLeaf : TabGroupBase
	{
		internal readonly TabControl TabControl = new TabControl { Dock = DockStyle.Fill };

		public TabGroupLeaf()
		{
			TabPages = new TabPageCollection(TabControl);
		}

		public TabPageCollection TabPages { get; }
	}

	public class TabPageCollection : Collection<TabPage>
	{
		private readonly TabControl _tabControl;

		internal TabPageCollection(TabControl tabControl)
		{
			_tabControl = tabControl;
		}

		protected override void InsertItem(int index, TabPage item)
		{
			base.InsertItem(index, item);
			_tabControl.TabPages.Insert(index, item);
		}

		protected override void SetItem(int index, TabPage item)
		{
			RemoveItem(index);
			InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			_tabControl.TabPages.Remove(this[index]);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			_tabControl.TabPages.Clear();
			base.ClearItems();
		}
	}

	public class TabPage : System.Windows.Forms.TabPage
	{
		public TabPage(string title, Control control) : base(title)
		{
			Control = control;
			control.Dock = DockStyle.Fill;
			// A control that has a window already (one kept from a closed page) goes into this
			// page's window; under Mono, added before the page has one, it stays outside the page.
			if (control.IsHandleCreated)
				CreateHandle();
			Controls.Add(control);
		}

		public string Title
		{
			get => Text;
			set => Text = value;
		}

		public Control Control { get; }

		public bool Selected
		{
			get => Parent is TabControl tc && tc.SelectedTab == this;
			set
			{
				if (value && Parent is TabControl tc)
					tc.SelectedTab = this;
			}
		}
	}
}
