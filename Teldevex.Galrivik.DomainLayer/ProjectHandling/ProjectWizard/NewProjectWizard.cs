/*
 * Runs the new-project wizard as a form with a start page and a list of steps, shown one at a time
 * in _host. _page is -1 on the start page and otherwise indexes _pages. The first Next makes the
 * project through ProjectService and builds the steps from the chosen start, and going Back to the
 * start page drops both. Finish validates and saves every step in order, runs the start's
 * initialization and, if asked, selects all forest areas, then makes the project active and closes
 * with OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard
{
	/// <summary>
	/// The new-project wizard: choose a project start and a name, then go through the start's
	/// custom pages, the price-list step and the import-forest step. Finish makes the project the
	/// active one.
	/// </summary>
	public class NewProjectWizard : Form
	{
		private readonly ListBox _startList = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
		private readonly TextBox _nameBox = new TextBox { Dock = DockStyle.Top, Text = "New project" };
		private readonly Label _description = new Label { Dock = DockStyle.Bottom, Height = 80 };
		private readonly PictureBox _icon = new PictureBox { Dock = DockStyle.Bottom, Height = 36, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly Panel _startPage = new Panel { Dock = DockStyle.Fill };
		private readonly Panel _host = new Panel { Dock = DockStyle.Fill };
		private readonly Label _subtitle = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold) };
		private readonly Label _error = new Label { Dock = DockStyle.Bottom, Height = 40, ForeColor = Color.DarkRed };
		private readonly Button _back = new Button { Text = "< Back" };
		private readonly Button _next = new Button { Text = "Next >" };
		private readonly bool _allowPricelist, _targetCanBeEmpty, _selectArea;
		private readonly string[] _requiredTables;
		private List<ICustomPage> _pages = new List<ICustomPage>();
		/// <summary>
		/// -1 means the start page.
		/// </summary>
		private int _page = -1;

		public NewProjectWizard(IEnumerable<IProjectStart> starts, bool allowPricelist, bool targetCanBeEmpty, bool selectArea, string[] requiredTables)
		{
			_allowPricelist = allowPricelist;
			_targetCanBeEmpty = targetCanBeEmpty;
			_selectArea = selectArea;
			_requiredTables = requiredTables;
			Text = "New project";
			Size = new Size(520, 420);
			StartPosition = FormStartPosition.CenterParent;

			_startList.Items.AddRange(starts.Cast<object>().ToArray());
			_startList.SelectedIndexChanged += (s, e) =>
			{
				_description.Text = SelectedStart?.Description;
				_icon.Image = SelectedStart?.TemplateIcon;
			};
			_startPage.Controls.Add(_startList);
			_startPage.Controls.Add(new Label { Text = "Start from:", Dock = DockStyle.Top });
			_startPage.Controls.Add(_nameBox);
			_startPage.Controls.Add(new Label { Text = "Project name:", Dock = DockStyle.Top });
			_startPage.Controls.Add(_icon);
			_startPage.Controls.Add(_description);

			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			// The right-to-left flow puts Cancel at the far right, then Next, then Back.
			buttons.Controls.AddRange(new Control[] { cancel, _next, _back });
			_back.Click += (s, e) => Back();
			_next.Click += (s, e) =>
			{
				// Finish runs from the last step, or when the first Next succeeds for a start with
				// no steps, because && binds tighter than ||. From the start page with steps, Next
				// moves to step 0 and nothing finishes.
				if (_page >= 0 && _page == _pages.Count - 1 || Next() && _pages.Count == 0)
					Finish();
			};
			CancelButton = cancel;
			Controls.Add(_host);
			Controls.Add(_error);
			Controls.Add(_subtitle);
			Controls.Add(buttons);
			// Pre-selects the first start so Next works without a click.
			if (_startList.Items.Count > 0)
				_startList.SelectedIndex = 0;
			show();
		}

		public IProjectStart SelectedStart
		{
			get => _startList.SelectedItem as IProjectStart;
			set => _startList.SelectedItem = value;
		}

		public string ProjectName
		{
			get => _nameBox.Text;
			set => _nameBox.Text = value;
		}

		/// <summary>
		/// The wizard's steps after the start page (made by the first Next).
		/// </summary>
		public IReadOnlyList<ICustomPage> Pages => _pages;

		/// <summary>
		/// The new project (made by the first Next).
		/// </summary>
		public Project Project { get; private set; }

		/// <summary>
		/// Goes to the next step if the current one is valid; the first step makes the project.
		/// </summary>
		public bool Next()
		{
			if (_page < 0)
			{
				var start = SelectedStart;
				if (start == null)
					return fail("Choose how to start the project.");
				// Each pass from the start page makes a new Project and raises ProjectCreated
				// again; a project dropped by Back is not reused.
				Project = Service<ProjectService>.Get().NewProject(ProjectName.Trim());
				// Custom pages come first, then the price-list step when both the start and the
				// wizard allow it, then the import-forest step.
				_pages = start.GetCustomPages(Project).ToList();
				if (start.ShowPricelistPage && _allowPricelist)
					_pages.Add(new PricelistPage(start));
				if (start.ShowImportForestPage)
					_pages.Add(new ImportForestPage(_requiredTables, _targetCanBeEmpty));
			}
			else if (!valid(_pages[_page]))
				return false;
			// On the last step, or on the start page with no steps (since -1 equals 0 - 1), Next
			// stays put and returns true, leaving Finish to the caller.
			if (_page == _pages.Count - 1)
				return true;
			_page++;
			show();
			return true;
		}

		public void Back()
		{
			if (_page < 0)
				return;
			_page--;
			if (_page < 0)
			{
				// Returning to the start page drops the project and its steps, so the next Next
				// makes them afresh.
				Project = null;
				_pages.Clear();
			}
			show();
		}

		/// <summary>
		/// Saves every step into the project and makes it the active project.
		/// </summary>
		public bool Finish()
		{
			// Called from the start page, Finish first makes the project through Next, then goes
			// on to validate every step even though none was shown.
			if (Project == null && !Next())
				return false;
			// Every step is validated before any is saved, so one failing step stops all saves.
			foreach (var page in _pages)
				if (!valid(page))
					return false;
			foreach (var page in _pages)
				page.Save(Project);
			SelectedStart.DoCustomInitialization(Project);
			// With _selectArea, every forest area id is added to the project's analysis area
			// selection.
			if (_selectArea && Project.GetItem<ForestData>() is ForestData forest)
				AnalysisArea.Of(Project).SelectedAreas.AddRange(forest.Areas.Select(a => a.Id));
			// Activation comes last, so ActiveProjectChanged listeners see the finished project.
			Service<ProjectService>.Get().SetActiveProject(Project);
			DialogResult = DialogResult.OK;
			return true;
		}

		private bool valid(ICustomPage page)
		{
			if (page.IsValid(out string error))
				return true;
			// Shows the page's message and returns false.
			return fail(error);
		}

		private bool fail(string error)
		{
			_error.Text = error;
			return false;
		}

		private void show()
		{
			// Clears the previous error on every step change.
			_error.Text = "";
			_host.Controls.Clear();
			var control = _page < 0 ? _startPage : _pages[_page].Control;
			control.Dock = DockStyle.Fill;
			_host.Controls.Add(control);
			_subtitle.Text = _page < 0 ? "Project start" : _pages[_page].Subtitle;
			_back.Enabled = _page >= 0;
			// On the last step the Next button reads Finish.
			_next.Text = _page >= 0 && _page == _pages.Count - 1 ? "Finish" : "Next >";
		}
	}
}
