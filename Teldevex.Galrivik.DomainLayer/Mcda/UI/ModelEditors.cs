/*
 * MCDA pages as WinForms views that always work on the active project's model, so every edit goes
 * straight into that model. McdaView refreshes a page when it becomes visible or when the active
 * project changes. The method page writes the chosen WeightMethod to the model. The criteria page
 * edits the criteria tree, rebuilds its TreeView after each change, selects the changed node again
 * and raises NodeConfigurationChanged. A _loading flag keeps the control events raised while
 * values are being shown from writing those values back to the model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;

namespace Teldevex.Galrivik.DomainLayer.Mcda.UI
{
	/// <summary>
	/// A view of the active project's model, shown again when the active project changes or the
	/// view becomes visible.
	/// </summary>
	public abstract class McdaView : UserControl
	{
		protected McdaView()
		{
			// The handler is removed again in Dispose. Without that, the service's event would
			// keep a reference to the view and refresh it after it is disposed.
			Service<IProjectService>.Get().ActiveProjectChanged += projectChanged;
		}

		/// <summary>
		/// The model is looked up on each use, not cached, so it follows the active project. It is
		/// null with no active project, and a project without a model gets one added.
		/// </summary>
		protected static McdaModel Model => McdaModel.GetCurrentMcdaModel();

		protected abstract void RefreshView();

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Refreshing only when the view becomes visible means hidden pages aren't rebuilt.
			if (Visible)
				RefreshView();
		}

		protected override void Dispose(bool disposing)
		{
			Service<IProjectService>.Get().ActiveProjectChanged -= projectChanged;
			base.Dispose(disposing);
		}

		private void projectChanged(object sender, EventArgs e) => RefreshView();

		internal static Button AddButton(Control parent, string text, Action click)
		{
			var button = new Button { Text = text, AutoSize = true };
			button.Click += (s, e) => click();
			parent.Controls.Add(button);
			return button;
		}
	}

	/// <summary>
	/// The method page: how the criteria are weighted.
	/// </summary>
	public class McdalModelEditor : McdaView
	{
		private readonly ComboBox _method = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
		/// <summary>
		/// This is set while RefreshView puts the model's method into the combo box, so
		/// SelectedIndexChanged doesn't write that value back as a change.
		/// </summary>
		private bool _loading;

		public McdalModelEditor()
		{
			// The items are the enum values themselves, so SelectedItem casts straight to
			// WeightMethod.
			_method.Items.AddRange(Enum.GetValues(typeof(WeightMethod)).Cast<object>().ToArray());
			_method.SelectedIndexChanged += (s, e) =>
			{
				if (!_loading && Model != null)
					Model.PlanWeightMethod = (WeightMethod)_method.SelectedItem;
			};
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
			panel.Controls.Add(new Label { Text = "Weighting method:", AutoSize = true });
			panel.Controls.Add(_method);
			panel.Controls.Add(new Label
			{
				AutoSize = true,
				Text = "NoWeighting: the criteria of a level weigh the same for every stakeholder.\n"
					+ "DirectWeighting: each stakeholder sets the weights on his weight page."
			});
			Controls.Add(panel);
		}

		protected override void RefreshView()
		{
			_loading = true;
			_method.Enabled = Model != null;
			// With no model, SelectedItem is set to null, which clears the selection.
			_method.SelectedItem = Model?.PlanWeightMethod;
			_loading = false;
		}
	}

	/// <summary>
	/// The criteria page: a tree of criteria under the goal. A leaf measures a figure of the plans,
	/// where more or less is better.
	/// </summary>
	public class CriteriaEditor : McdaView
	{
		/// <summary>
		/// This is always the first item of the figure list, so index 0 means the leaf has no
		/// figure.
		/// </summary>
		private const string NoFigure = "(not configured)";
		private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
		private readonly TextBox _name = new TextBox { Width = 200 };
		private readonly ComboBox _figure = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
		private readonly CheckBox _moreIsBetter = new CheckBox { Text = "More is better", AutoSize = true };
		/// <summary>
		/// This is set by showSelected while it fills the editors, so configure ignores the change
		/// events that filling raises.
		/// </summary>
		private bool _loading;

		public CriteriaEditor()
		{
			var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 64 };
			bar.Controls.Add(new Label { Text = "Name:", AutoSize = true });
			bar.Controls.Add(_name);
			AddButton(bar, "Add", () => AddCriterion(_name.Text));
			AddButton(bar, "Rename", () => RenameSelected(_name.Text));
			AddButton(bar, "Remove", RemoveSelected);
			bar.Controls.Add(new Label { Text = "Figure:", AutoSize = true });
			bar.Controls.Add(_figure);
			bar.Controls.Add(_moreIsBetter);
			Controls.Add(_tree);
			Controls.Add(bar);
			_tree.AfterSelect += (s, e) => showSelected();
			_figure.SelectedIndexChanged += (s, e) => configure();
			_moreIsBetter.CheckedChanged += (s, e) => configure();
		}

		/// <summary>
		/// Raised on each change of the criteria.
		/// </summary>
		public event EventHandler NodeConfigurationChanged;

		/// <summary>
		/// Read from the selected tree node's Tag; null when nothing is selected.
		/// </summary>
		private CriteriaNode selected => _tree.SelectedNode?.Tag as CriteriaNode;

		/// <summary>
		/// Adds a criterion under the selected one (under the goal if none is selected).
		/// </summary>
		public CriteriaNode AddCriterion(string name)
		{
			var model = Model;
			if (model == null)
				return null;
			// A blank name gets a numbered default. For example, with three criteria under the
			// goal the new one is named "Criterion 4".
			var node = new CriteriaNode { Name = name.Trim().Length > 0 ? name.Trim() : "Criterion " + (model.GetFlatNodesStructure().Count + 1) };
			(selected ?? model.Root).Children.Add(node);
			changed(node);
			return node;
		}

		public void RenameSelected(string name)
		{
			if (selected == null || name.Trim().Length == 0)
				return;
			selected.Name = name.Trim();
			changed(selected);
		}

		public void RemoveSelected()
		{
			// The goal has no parent, so neither the goal nor an empty selection can be removed.
			var parent = selected == null ? null : Model.Root.ParentOf(selected);
			if (parent == null)
				return;
			parent.Children.Remove(selected);
			changed(parent);
		}

		private void configure()
		{
			var node = selected;
			if (_loading || node == null || node == Model.Root)
				return;
			// Index 0 is NoFigure and is stored as null.
			node.Figure = _figure.SelectedIndex > 0 ? (string)_figure.SelectedItem : null;
			node.MoreIsBetter = _moreIsBetter.Checked;
			changed(node);
		}

		private void changed(CriteriaNode select)
		{
			UpdateTree();
			// UpdateTree creates every TreeNode anew, so the node to select is found again by its
			// Tag.
			_tree.SelectedNode = all(_tree.Nodes).FirstOrDefault(n => n.Tag == select);
			NodeConfigurationChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The number of criteria, and of those that a stakeholder has set a weight for.
		/// </summary>
		public Tuple<int, int> NumNodesAndWeightedNodes()
		{
			var model = Model;
			if (model == null)
				return Tuple.Create(0, 0);
			var nodes = model.GetFlatNodesStructure();
			// This counts distinct criterion ids weighted by any saved stakeholder and skips
			// weights of criteria no longer in the tree. Temporary stakeholders aren't counted.
			var weighted = model.Stakeholders.SelectMany(s => s.Weights).Select(w => w.NodeId).Distinct().Count(nodes.ContainsKey);
			return Tuple.Create(nodes.Count, weighted);
		}

		/// <summary>
		/// Shows each leaf as configured or not for the checked plans.
		/// </summary>
		public void UpdateConfiguredForLeaves()
		{
			var model = Model;
			var plans = model?.GetSelectedPlans();
			foreach (var treeNode in all(_tree.Nodes))
			{
				var node = (CriteriaNode)treeNode.Tag;
				if (node == model.Root || !node.IsLeaf)
					continue;
				bool configured = model.IsConfigured(node, plans);
				// The label shows the figure and its direction, for example "Yield [Harvest, total
				// (m³), more is better]". Leaves not configured for the checked plans are drawn
				// grey.
				treeNode.Text = node.Name + (node.Figure == null ? " " + NoFigure : $" [{node.Figure}, {(node.MoreIsBetter ? "more" : "less")} is better]");
				treeNode.ForeColor = configured ? SystemColors.WindowText : SystemColors.GrayText;
			}
		}

		/// <summary>
		/// Removes the stakeholders' weights of the leaves.
		/// </summary>
		public void MarkLeavesAsNonWeighted()
		{
			var model = Model;
			if (model == null)
				return;
			// Only leaf ids are collected, so the weights of inner criteria stay.
			var leaves = new HashSet<Guid>(model.Root.Descendants().Where(n => n.IsLeaf).Select(n => n.Id));
			foreach (var stakeholder in model.Stakeholders)
				stakeholder.Weights.RemoveAll(w => leaves.Contains(w.NodeId));
		}

		public void UpdateTree()
		{
			var model = Model;
			// The selection is kept across the rebuild; if its node is gone, the goal is selected.
			var keep = selected;
			_tree.BeginUpdate();
			_tree.Nodes.Clear();
			if (model != null)
			{
				_tree.Nodes.Add(treeNode(model.Root));
				_tree.ExpandAll();
				_tree.SelectedNode = all(_tree.Nodes).FirstOrDefault(n => n.Tag == keep) ?? _tree.Nodes[0];
			}
			_tree.EndUpdate();
			UpdateConfiguredForLeaves();
			_figure.Items.Clear();
			_figure.Items.Add(NoFigure);
			// The choices are every figure of any plan plus those already set on criteria, so a
			// leaf's figure stays selectable even when no plan holds it.
			if (model != null)
				_figure.Items.AddRange(model.GetPlans().SelectMany(p => p.Figures.Keys)
					.Concat(model.Root.Descendants().Select(n => n.Figure).Where(f => f != null)).Distinct().Cast<object>().ToArray());
			showSelected();
		}

		protected override void RefreshView() => UpdateTree();

		private static TreeNode treeNode(CriteriaNode node)
		{
			var tn = new TreeNode(node.Name) { Tag = node };
			tn.Nodes.AddRange(node.Children.Select(treeNode).ToArray());
			return tn;
		}

		internal static IEnumerable<TreeNode> all(TreeNodeCollection nodes) =>
			nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));

		private void showSelected()
		{
			var node = selected;
			_loading = true;
			_name.Text = node?.Name ?? "";
			// Only leaves take a figure, and the goal is excluded even when it has no children.
			bool leaf = node != null && node != Model?.Root && node.IsLeaf;
			_figure.Enabled = _moreIsBetter.Enabled = leaf;
			_figure.SelectedItem = leaf && node.Figure != null ? node.Figure : NoFigure;
			_moreIsBetter.Checked = node?.MoreIsBetter ?? true;
			_loading = false;
		}
	}
}
