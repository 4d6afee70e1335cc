/*
 * Shows the model's plans in a checkable list, with one column per figure, and keeps three things
 * in step: each row's check box, the Node stored in the row's Tag, and the model's selected plans.
 * RefreshView rebuilds all rows and nodes. A user's check goes to the node, and the node's
 * CheckedChanged handler records the selection in the model, re-checks the row and raises
 * NotifyPlansSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace Teldevex.Galrivik.DomainLayer.Mcda.UI
{
	/// <summary>
	/// The plans page: the project's simulations with their figures; the checked ones are evaluated.
	/// </summary>
	public class PlanControl : McdaView
	{
		private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };
		/// <summary>
		/// True while the code itself sets check states, so the ItemChecked handler does not push
		/// those changes back into the node.
		/// </summary>
		private bool _syncing;

		public PlanControl()
		{
			Controls.Add(_list);
			Controls.Add(new Label { Text = "Check the plans to evaluate:", Dock = DockStyle.Top });
			_list.ItemChecked += (s, e) =>
			{
				if (!_syncing)
					((Node)e.Item.Tag).Checked = e.Item.Checked;
			};
		}

		/// <summary>
		/// Raised when a plan is checked or unchecked (the node's Tag is its PlanAlternative).
		/// </summary>
		public event EventHandler<NodeEventArgs> NotifyPlansSelected;

		protected override void RefreshView()
		{
			var model = Model;
			var plans = model?.GetPlans() ?? new List<PlanAlternative>();
			// Figure columns are the union of every plan's figure names in first-seen order; plans
			// with figures {A, B} and {B, C} give columns A, B, C.
			var figures = plans.SelectMany(p => p.Figures.Keys).Distinct().ToList();
			_syncing = true;
			_list.BeginUpdate();
			_list.Items.Clear();
			_list.Columns.Clear();
			_list.Columns.Add("Plan", 120);
			foreach (var figure in figures)
				_list.Columns.Add(figure, 130);
			foreach (var plan in plans)
			{
				// The model can be null here only when plans is empty, in which case this loop
				// never runs.
				var node = new Node(plan.Name) { Tag = plan, Checked = model.SelectedPlans.Contains(plan.Id) };
				// A plan without a figure gets an empty cell, and values are rounded to whole
				// numbers, so 12.6 shows as 13.
				var item = new ListViewItem(new[] { plan.Name }.Concat(figures.Select(f => plan.Figures.TryGetValue(f, out double v) ? v.ToString("0") : "")).ToArray())
				{
					Tag = node,
					Checked = node.Checked
				};
				// The handler captures this row's item, so each node updates only its own row.
				node.CheckedChanged += (s, e) => checkedChanged(node, item);
				_list.Items.Add(item);
			}
			_list.EndUpdate();
			_syncing = false;
		}

		private void checkedChanged(Node node, ListViewItem item)
		{
			// Stores the selection in the model first, then mirrors the check onto the row under
			// _syncing so ItemChecked does not set the node again.
			Model.SelectPlan(((PlanAlternative)node.Tag).Id, node.Checked);
			_syncing = true;
			item.Checked = node.Checked;
			_syncing = false;
			NotifyPlansSelected?.Invoke(this, new NodeEventArgs(node));
		}
	}
}
