/*
 * Edits the project's stakeholders through a name box, a list and the Add, Rename, Remove and
 * Weights buttons, writing changes into the project's McdaModel. Adds and removes refresh the list
 * through the model's StakeholderAdded and StakeholderRemoved events, while a rename refreshes it
 * directly. Each edit raises StakeholderChanged. Add, Weights and a double-click raise
 * ViewStakeholder. LoadStakeholderControl prepares a weight control and opens it as a tab in the
 * nearest TabbedGroups ancestor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using PlanEvalWeb.Data.Data;
using Teldevex.Galrivik.BaseLayer.ComponentModel;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.UICommands;

namespace Teldevex.Galrivik.DomainLayer.Mcda.UI
{
	/// <summary>
	/// The stakeholders page: adds, renames and removes the project's stakeholders, lists the online
	/// users fetched, and opens a stakeholder's weight page.
	/// </summary>
	public class StakeholderEditor : UserControl
	{
		private readonly McdaModel _model;
		private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
		private readonly TextBox _name = new TextBox { Width = 200 };
		/// <summary>
		/// Shows whether a web database context is present; SetDbContext fills it.
		/// </summary>
		private readonly Label _web = new Label { Dock = DockStyle.Bottom, Height = 40 };

		public StakeholderEditor(IProject project, PlanEvalDbContext context)
		{
			_model = McdaModel.Of(project);
			var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
			bar.Controls.Add(new Label { Text = "Name:", AutoSize = true });
			bar.Controls.Add(_name);
			McdaView.AddButton(bar, "Add", () => AddStakeholder(_name.Text));
			McdaView.AddButton(bar, "Rename", () => RenameSelected(_name.Text));
			McdaView.AddButton(bar, "Remove", RemoveSelected);
			McdaView.AddButton(bar, "Weights", ViewSelected);
			Controls.Add(_list);
			Controls.Add(bar);
			Controls.Add(_web);
			_list.DoubleClick += (s, e) => ViewSelected();
			// Selecting a stakeholder copies its name into the box, so Rename starts from the
			// current name; clearing the selection empties the box.
			_list.SelectedIndexChanged += (s, e) => _name.Text = (_list.SelectedItem as IStakeholder)?.Name ?? "";
			_model.StakeholderAdded += s => refreshList();
			_model.StakeholderRemoved += s => refreshList();
			SetDbContext(context);
			refreshList();
		}

		/// <summary>
		/// Asks for the stakeholder's weight page (see LoadStakeholderControl).
		/// </summary>
		public event EventHandler<EventArgs<IStakeholder>> ViewStakeholder;

		public event EventHandler<EventArgs<IStakeholder>> StakeholderChanged;

		public void SetDbContext(PlanEvalDbContext context) =>
			_web.Text = context == null ? "No web database: check the server settings." : "Web database: " + context.Folder;

		public Stakeholder AddStakeholder(string name)
		{
			// A blank or whitespace name gets a numbered default based on the count before adding,
			// so with two stakeholders it becomes "Stakeholder 3". Otherwise the name is trimmed.
			// Duplicate names are not checked here.
			var stakeholder = new Stakeholder { Name = name.Trim().Length > 0 ? name.Trim() : "Stakeholder " + (_model.Stakeholders.Count + 1) };
			_model.AddStakeholder(stakeholder);
			// The list holds the new stakeholder only if the model's StakeholderAdded refresh has
			// run; otherwise nothing is selected.
			_list.SelectedItem = stakeholder;
			changed(stakeholder);
			// Opens the new stakeholder's weight page at once.
			ViewStakeholder?.Invoke(this, new EventArgs<IStakeholder>(stakeholder));
			return stakeholder;
		}

		public void RenameSelected(string name)
		{
			// Needs a selected entry that is a Stakeholder and a non-blank name. Entries that are
			// IStakeholder but not Stakeholder are ignored here and by RemoveSelected.
			if (!(_list.SelectedItem is Stakeholder stakeholder) || name.Trim().Length == 0)
				return;
			stakeholder.Name = name.Trim();
			// A rename raises no model event, so the list is rebuilt here to show the new name.
			refreshList();
			changed(stakeholder);
		}

		public void RemoveSelected()
		{
			if (!(_list.SelectedItem is Stakeholder stakeholder))
				return;
			_model.RemoveStakeholder(stakeholder);
			// The list is refreshed by StakeholderRemoved; the event raised here still carries the
			// removed stakeholder.
			changed(stakeholder);
		}

		public void ViewSelected()
		{
			// Accepts any IStakeholder, including the entries that Rename and Remove ignore.
			if (_list.SelectedItem is IStakeholder stakeholder)
				ViewStakeholder?.Invoke(this, new EventArgs<IStakeholder>(stakeholder));
		}

		/// <summary>
		/// Opens the stakeholder's page, titled with its name, holding the control, beside this page.
		/// </summary>
		public void LoadStakeholderControl(IStakeholder stakeholder, Control control)
		{
			// Prepares the control by its kind: an online-user view is filled with the
			// stakeholder's weights, a tree control is rebuilt, and any other control is shown
			// unchanged.
			if (control is WeightAssignOnlineUser online)
				online.LoadStakeholder(stakeholder);
			else if (control is WeightAssignTreeControl tree)
				tree.UpdateTree();
			// Walks up the parents to the nearest TabbedGroups; if there is none, no page is
			// opened.
			for (var parent = Parent; parent != null; parent = parent.Parent)
				if (parent is TabbedGroups tabbedGroups)
				{
					// The tab is titled with the stakeholder's name, and its factory returns the
					// control passed in.
					new OpenTabPageCommand(tabbedGroups, stakeholder.Name, () => control).Do();
					return;
				}
		}

		private void changed(IStakeholder stakeholder) => StakeholderChanged?.Invoke(this, new EventArgs<IStakeholder>(stakeholder));

		private void refreshList()
		{
			// Restores the selection after the rebuild when the same object is still in the
			// model's list.
			var keep = _list.SelectedItem;
			_list.Items.Clear();
			_list.Items.AddRange(_model.StakeHoldersAndTemporaryStakeholders.Cast<object>().ToArray());
			if (keep != null && _list.Items.Contains(keep))
				_list.SelectedItem = keep;
		}
	}
}
