using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Applications;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;
using Teldevex.Galrivik.DomainLayer.StandReports;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Teldevex.Galrivik.ApplicationLayer.Common
{
	/// <summary>
	/// The applications' main window: a File menu (New project, Open, Save, Exit) put first in the
	/// application's menu strip, its tool strip, the tabbed pages (the start page first) with the docked
	/// contents beside them, and a status strip. When the form loads it calls
	/// createCustomControls, addCustomContent and initializeCustomApplication, then changeProject,
	/// and again changeProject whenever the active project changes.
	/// </summary>
	public class ExtendedMainForm : Form
	{
		private readonly ToolStripMenuItem _fileMenu = new ToolStripMenuItem("&File");
		private MenuStrip _mainMenu;
		private readonly StatusStrip _statusStrip = new StatusStrip();
		private readonly ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
		private readonly Panel _dockHost = new Panel { Dock = DockStyle.Fill };
		private readonly StartPageControl _startPage = new StartPageControl();
		private readonly Dictionary<ToolStripItem, Tuple<string, string>> _disabledTooltips = new Dictionary<ToolStripItem, Tuple<string, string>>();
		private ToolStrip _customToolStrip1;
		private Project _project;
		private string _title;
		private readonly bool _keepPageControls;

		public ExtendedMainForm() : this(false)
		{
		}

		/// <param name="keepPageControls">A project change closes the pages but leaves their controls
		/// undisposed, for an application that opens the same controls again.</param>
		protected ExtendedMainForm(bool keepPageControls)
		{
			_keepPageControls = keepPageControls;
			Width = 1000;
			Height = 700;
			_fileMenu.DropDownItems.AddRange(new ToolStripItem[]
			{
				new ToolStripMenuItem("&New project...", null, (s, e) => NewProject(), Keys.Control | Keys.N),
				new ToolStripMenuItem("&Open...", null, (s, e) => OpenProject(), Keys.Control | Keys.O),
				new ToolStripMenuItem("&Save", null, (s, e) => SaveProject(), Keys.Control | Keys.S),
				new ToolStripSeparator(),
				new ToolStripMenuItem("E&xit", null, (s, e) => Close())
			});
			_statusStrip.Items.AddRange(new ToolStripItem[] { _statusLabel, ProgressBar });

			TabbedGroups = new TabbedGroups { Dock = DockStyle.Fill };
			TabbedGroups.ActiveLeaf.TabPages.Add(new TabPage("Start", _startPage));
			TabbedGroups.PageChanged += _tabbedGroups_PageChanged;
			_dockHost.Controls.Add(TabbedGroups);
			DockingManager = new DockingManager(_dockHost);
			Controls.Add(_dockHost);
			Controls.Add(_statusStrip);
		}

		#region Members for the applications

		protected TabbedGroups TabbedGroups { get; }
		protected DockingManager DockingManager { get; }
		protected ToolStripProgressBar ProgressBar { get; } = new ToolStripProgressBar();

		/// <summary>
		/// The active project, or null.
		/// </summary>
		protected IProject Project => Service<IProjectService>.Get().ActiveProject;

		/// <summary>
		/// The forest tables a new project's forest file must hold.
		/// </summary>
		[Browsable(false)]
		public string[] RequiredTargetTables { get; set; }

		/// <summary>
		/// The new-project wizard shows the price-list step of starts that ask for it.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowPricelist { get; set; }

		/// <summary>
		/// A new project's analysis area starts with all its areas selected.
		/// </summary>
		[DefaultValue(false)]
		public bool SelectArea { get; set; }

		/// <summary>
		/// A new project may be made without a forest file.
		/// </summary>
		[DefaultValue(false)]
		public bool TargetCanBeEmpty { get; set; }

		/// <summary>
		/// The application's tool strip, shown below the menu.
		/// </summary>
		[DefaultValue(null)]
		public ToolStrip CustomToolStrip1
		{
			get => _customToolStrip1;
			set
			{
				if (_customToolStrip1 != null)
					Controls.Remove(_customToolStrip1);
				_customToolStrip1 = value;
				if (value != null)
				{
					value.Dock = DockStyle.Top;
					Controls.Add(value);
				}
			}
		}

		/// <summary>
		/// Raised when the project's areas may have changed; the sender is the area's Guid, or
		/// null for all areas.
		/// </summary>
		protected event EventHandler RefreshProjectArea;

		protected virtual void createCustomControls()
		{
		}

		/// <param name="wcBottom">The bottom window content; this form has none (null).</param>
		protected virtual void addCustomContent(WindowContent wcBottom)
		{
		}

		protected virtual void initializeCustomApplication()
		{
		}

		/// <summary>
		/// Follows the active project: closes the pages of the previous one and updates the start
		/// page, the title, the area windows and the enable rules.
		/// </summary>
		protected virtual void changeProject()
		{
			if (_project != null)
				_project.PropertyChanged -= projectPropertyChanged;
			_project = Project as Project;
			if (_project != null)
				_project.PropertyChanged += projectPropertyChanged;

			var pages = TabbedGroups.ActiveLeaf.TabPages;
			while (pages.Count > 1)
			{
				var page = pages[pages.Count - 1];
				pages.Remove(page);
				if (_keepPageControls)
					page.Controls.Remove(page.Control);
				page.Dispose();
			}
			pages[0].Selected = true;
			Text = Project == null ? _title : $"{Project.Name} - {_title}";
			RefreshProjectArea?.Invoke(null, EventArgs.Empty);
			updateProjectStatus();
		}

		/// <summary>
		/// Called when another page, or none (null), becomes the selected one.
		/// </summary>
		protected virtual void _tabbedGroups_PageChanged(TabbedGroups tg, TabPage tp)
		{
		}

		/// <summary>
		/// Called when the project's analysis area changes.
		/// </summary>
		protected virtual void AnalysisAreaChanged() => updateProjectStatus();

		/// <summary>
		/// The project starts the new-project wizard offers.
		/// </summary>
		protected virtual IEnumerable<IProjectStart> GetProjectStarts() => new IProjectStart[] { new BlankProjectStart() };

		protected void onNewBufferZoneResults(object sender, EventArgs e)
		{
			updateStatus("New buffer zone results", 100);
			updateProjectStatus();
		}

		public void ExecuteCommand(ICommand command)
		{
			command.Do();
			updateProjectStatus();
		}

		protected void updateStatus(string message, int percent)
		{
			_statusLabel.Text = message;
			ProgressBar.Value = Math.Max(ProgressBar.Minimum, Math.Min(ProgressBar.Maximum, percent));
			_statusStrip.Refresh();
		}

		/// <summary>
		/// The tooltip the item shows while its enable rule keeps it disabled.
		/// </summary>
		protected void setDisabledTooltip(ToolStripItem item, string tooltip) =>
			_disabledTooltips[item] = Tuple.Create(item.ToolTipText, tooltip);

		#endregion

		#region File menu

		public NewProjectWizard CreateProjectWizard() =>
			new NewProjectWizard(GetProjectStarts(), AllowPricelist, TargetCanBeEmpty, SelectArea, RequiredTargetTables);

		public void NewProject()
		{
			using (var wizard = CreateProjectWizard())
				wizard.ShowDialog(this);
		}

		public void OpenProject()
		{
			using (var dialog = new OpenFileDialog { Filter = OpenProjectCommand.FileFilter, InitialDirectory = OpenProjectCommand.ProjectFolder })
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenProject(dialog.FileName);
		}

		public void OpenProject(string fileName)
		{
			try
			{
				ExecuteCommand(new OpenProjectCommand(fileName));
			}
			catch (Exception e)
			{
				using (var dialog = new ErrorDialog(e, false))
					dialog.ShowDialog(this);
			}
		}

		/// <summary>
		/// Saves the project to its file, asking for one if it has none yet.
		/// </summary>
		public void SaveProject()
		{
			if (Project is Project project)
				ExecuteCommand(new SaveProjectCommand(project));
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			_title = Text;
			// File comes first in the application's menu.
			_mainMenu = Controls.OfType<MenuStrip>().FirstOrDefault();
			if (_mainMenu == null)
				Controls.Add(_mainMenu = new MenuStrip());
			_mainMenu.Dock = DockStyle.Top;
			_mainMenu.Items.Insert(0, _fileMenu);
			MainMenuStrip = _mainMenu;
			// Docking goes from the last control to the first: the strips first, the pages last.
			_statusStrip.SendToBack();
			_customToolStrip1?.SendToBack();
			_mainMenu.SendToBack();
			_dockHost.BringToFront();

			createCustomControls();
			addCustomContent(null);
			initializeCustomApplication();
			Service<IProjectService>.Get().ActiveProjectChanged += activeProjectChanged;
			base.OnLoad(e);

			string fileName = ProgramBase.TakeProjectToLoad();
			if (fileName != null)
				OpenProject(fileName);
			else
				changeProject();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			Service<IProjectService>.Get().ActiveProjectChanged -= activeProjectChanged;
			base.OnFormClosed(e);
		}

		private void activeProjectChanged(object sender, EventArgs e) => changeProject();

		private void projectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is AnalysisArea)
				AnalysisAreaChanged();
			else
				updateProjectStatus();
		}

		private void updateProjectStatus()
		{
			var project = Project;
			ProjectStatusHandler.Evaluate(project);
			foreach (var tip in _disabledTooltips)
				tip.Key.ToolTipText = tip.Key.Enabled ? tip.Value.Item1 : tip.Value.Item2;

			if (project == null)
			{
				_startPage.Text = "No project is open." + Environment.NewLine + "File > New project makes one, File > Open opens a saved one.";
				return;
			}
			var forest = project.GetItem<ForestData>();
			var area = project.GetItem<AnalysisArea>();
			_startPage.Text = string.Join(Environment.NewLine,
				"Project: " + project.Name,
				"File: " + (project.FileName ?? "(not saved)"),
				forest == null ? "No forest." : $"Forest: {forest.TreatmentUnits.Count} treatment units in {forest.Areas.Count} areas, "
					+ $"{forest.TreatmentUnits.Sum(u => u.Hectares):0.#} ha, {forest.TreatmentUnits.Sum(u => KeyFigures.Volume(u) * u.Hectares):0} m³",
				$"Analysis area: {area?.GetTreatmentUnitCount(int.MaxValue) ?? 0} treatment units");
		}
	}
}
