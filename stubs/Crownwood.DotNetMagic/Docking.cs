// Stand-in: the docking manager of the Crownwood DotNetMagic library (not served): contents docked in panels with a splitter at a side of the form.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	public enum State
	{
		DockLeft,
		DockRight,
		DockTop,
		DockBottom
	}

	public class Content
	{
		internal Content(string title, Control control)
		{
			Title = title;
			Control = control;
		}

		public string Title { get; set; }
		public Control Control { get; }
		internal WindowContent ParentWindowContent { get; set; }
	}

	public class ContentCollection : Collection<Content>
	{
		public Content Add(Control control, string title)
		{
			var c = new Content(title, control);
			Add(c);
			return c;
		}

		public Content this[string title] => this.FirstOrDefault(c => c.Title == title);
	}

	public class WindowContent : Panel
	{
		internal WindowContent(Content content)
		{
			var caption = new Label { Text = content.Title, Dock = DockStyle.Top, Height = 20, BorderStyle = BorderStyle.FixedSingle, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
			content.Control.Dock = DockStyle.Fill;
			Controls.Add(content.Control);
			Controls.Add(caption);
			Width = Height = 200;
		}
	}

	public class DockingManager
	{
		private readonly Control _container;

		public DockingManager(Control container)
		{
			_container = container;
		}

		public ContentCollection Contents { get; } = new ContentCollection();

		// Docks the content (adding it to Contents if missing) at the state's side; a content already docked is shown again.
		public WindowContent AddContentWithState(Content content, State state)
		{
			if (!Contents.Contains(content))
				Contents.Add(content);
			var wc = content.ParentWindowContent;
			if (wc == null)
			{
				var side = state == State.DockLeft ? DockStyle.Left : state == State.DockRight ? DockStyle.Right : state == State.DockTop ? DockStyle.Top : DockStyle.Bottom;
				wc = new WindowContent(content) { Dock = side };
				var splitter = new Splitter { Dock = side };
				_container.Controls.Add(wc);
				_container.Controls.Add(splitter);
				wc.BringToFront();
				splitter.BringToFront();
				foreach (var fill in _container.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Fill).ToList())
					fill.BringToFront();
				content.ParentWindowContent = wc;
			}
			wc.Visible = true;
			return wc;
		}
	}
}
