/*
 * Holds four views of the multi-criteria model, each reading McdaModel.GetCurrentMcdaModel.
 * WeightAssignTreeControl shows one stakeholder's included criteria as a tree with weight and
 * share, and writes a weight changed in its number box back to the model, rebuilding the tree
 * after each change and after active-project changes. WeightAssignOnlineUser lists a stakeholder's
 * stored weights by criterion name. CriteriaAssignmentControl is one shared grid that toggles
 * which criteria each stakeholder includes, and EvaluatedResultsControl scores the selected plans
 * each time it becomes visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PlanEvalWeb.Data.Data;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;

namespace Teldevex.Galrivik.DomainLayer.Mcda.UI
{
	/// <summary>
	/// A stakeholder's weight page: the criteria it includes, each with the weight it sets (under
	/// DirectWeighting) and its share among its siblings.
	/// </summary>
	public class WeightAssignTreeControl : UserControl
	{
		private readonly IStakeholder _stakeholder;
		/// <summary>
		/// The model is fetched once here, so later UpdateTree calls, including those after a
		/// project change, keep reading this same instance.
		/// </summary>
		private readonly McdaModel _model = McdaModel.GetCurrentMcdaModel();
		private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
		/// <summary>
		/// Accepts 0 to 1000 with one decimal place; NumericUpDown throws if Value is set outside
		/// that range.
		/// </summary>
		private readonly NumericUpDown _weight = new NumericUpDown { Maximum = 1000, DecimalPlaces = 1, Width = 80 };
		/// <summary>
		/// Marks showSelected's own writes to _weight so ValueChanged does not store them as a new
		/// weight.
		/// </summary>
		private bool _loading;

		public WeightAssignTreeControl(IStakeholder stakeholder)
		{
			_stakeholder = stakeholder;
			var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
			bar.Controls.Add(new Label { Text = "Weight of the selected criterion:", AutoSize = true });
			bar.Controls.Add(_weight);
			Controls.Add(_tree);
			Controls.Add(bar);
			_tree.AfterSelect += (s, e) => showSelected();
			_weight.ValueChanged += (s, e) =>
			{
				if (!_loading && _tree.SelectedNode?.Tag is CriteriaNode node)
				{
					_model.SetWeight(_stakeholder, node, (double)_weight.Value);
					// The whole tree is rebuilt because a changed weight can change the shares of
					// the node's siblings.
					UpdateTree();
				}
			};
			// The service's event holds a reference to this control, so
			// StopListeningToProjectChangedEvent has to be called when the page is discarded;
			// until then each project change calls UpdateTree here.
			Service<IProjectService>.Get().ActiveProjectChanged += projectChanged;
			UpdateTree();
		}

		public void StopListeningToProjectChangedEvent() => Service<IProjectService>.Get().ActiveProjectChanged -= projectChanged;

		private void projectChanged(object sender, EventArgs e) => UpdateTree();

		public void UpdateStatusChange(object sender, EventArgs e) => UpdateTree();

		/// <summary>
		/// Removes the stakeholder's weights of the leaves.
		/// </summary>
		public void MarkLeavesAsNonWeighted()
		{
			// Collects the ids of leaves across the whole tree, not only included criteria. Every
			// weight of the stakeholder on those leaves is dropped, while weights on inner nodes
			// stay.
			var leaves = new HashSet<Guid>(_model.Root.Descendants().Where(n => n.IsLeaf).Select(n => n.Id));
			_stakeholder.Weights.RemoveAll(w => leaves.Contains(w.NodeId));
		}

		public void UpdateTree()
		{
			// Guards against project-change calls that arrive after the control is disposed.
			if (IsDisposed)
				return;
			// The selection is restored by matching the CriteriaNode object in the Tag, so it
			// survives only if the model keeps the same node instances.
			var keep = _tree.SelectedNode?.Tag;
			var plans = _model.GetSelectedPlans();
			_tree.BeginUpdate();
			_tree.Nodes.Clear();
			// Only criteria the stakeholder includes are shown, and an excluded node hides its
			// whole subtree because treeNode recurses only into included children.
			_tree.Nodes.AddRange(_model.Root.Children.Where(n => McdaModel.IsIncluded(_stakeholder, n)).Select(n => treeNode(n, plans)).ToArray());
			_tree.ExpandAll();
			// Searches the rebuilt nodes for the one tagged with the kept criterion; if none is
			// found, nothing is selected.
			_tree.SelectedNode = CriteriaEditor.all(_tree.Nodes).FirstOrDefault(n => n.Tag == keep);
			_tree.EndUpdate();
			// Runs after the rebuild so the number box follows the restored selection.
			showSelected();
		}

		private TreeNode treeNode(CriteriaNode node, IList<PlanAlternative> plans)
		{
			// A missing weight shows "not set". A weight of 2.34 shows as 2.3 (format 0.#), and a
			// share of 0.4 shows as 40% with culture-dependent spacing.
			double? weight = McdaModel.GetWeight(_stakeholder, node);
			string text = $"{node.Name}: weight {(weight?.ToString("0.#") ?? "not set")}, share {_model.NormalizedWeight(_stakeholder, node, plans):P0}";
			var tn = new TreeNode(text) { Tag = node };
			tn.Nodes.AddRange(node.Children.Where(n => McdaModel.IsIncluded(_stakeholder, n)).Select(n => treeNode(n, plans)).ToArray());
			return tn;
		}

		private void showSelected()
		{
			_loading = true;
			var node = _tree.SelectedNode?.Tag as CriteriaNode;
			// Disabled when no criterion is selected or when the model uses NoWeighting.
			_weight.Enabled = node != null && _model.PlanWeightMethod != WeightMethod.NoWeighting;
			// With no selection or no stored weight, the box shows 1.
			_weight.Value = (decimal)(node == null ? 1 : McdaModel.GetWeight(_stakeholder, node) ?? 1);
			_loading = false;
		}
	}

	/// <summary>
	/// An online user's weights, as fetched from the web database.
	/// </summary>
	public class WeightAssignOnlineUser : UserControl
	{
		private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
		private readonly Label _title = new Label { Dock = DockStyle.Top };

		public WeightAssignOnlineUser()
		{
			_list.Columns.Add("Criterion", 200);
			_list.Columns.Add("Weight", 80);
			Controls.Add(_list);
			Controls.Add(_title);
		}

		public void LoadStakeholder(IStakeholder stakeholder)
		{
			// A weight whose node id is missing from the model's flat node map shows its raw id
			// instead of a name; weights show up to two decimals.
			var nodes = McdaModel.GetCurrentMcdaModel().GetFlatNodesStructure();
			_title.Text = "Weights given online by " + stakeholder.Name;
			_list.Items.Clear();
			foreach (var weight in stakeholder.Weights)
				_list.Items.Add(new ListViewItem(new[] { nodes.TryGetValue(weight.NodeId, out var n) ? n.Name : weight.NodeId.ToString(), weight.Weight.ToString("0.##") }));
		}
	}

	/// <summary>
	/// Which criteria each stakeholder includes: a row per criterion, a check box column per stakeholder.
	/// </summary>
	public class CriteriaAssignmentControl : UserControl
	{
		/// <summary>
		/// The shared instance handed out by GetInstance; it is recreated once the previous one has
		/// been disposed.
		/// </summary>
		private static CriteriaAssignmentControl _instance;
		private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
		private List<IStakeholder> _stakeholders = new List<IStakeholder>();
		private bool _loading;

		private CriteriaAssignmentControl()
		{
			Controls.Add(_grid);
			// Commits a check box click at once, so CellValueChanged fires on the click rather
			// than when the cell loses focus.
			_grid.CurrentCellDirtyStateChanged += (s, e) => _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
			_grid.CellValueChanged += (s, e) =>
			{
				// Skips writes made while loading, the header row and the Criterion column at
				// index 0.
				if (_loading || e.RowIndex < 0 || e.ColumnIndex < 1)
					return;
				var node = (CriteriaNode)_grid.Rows[e.RowIndex].Tag;
				// Column n holds _stakeholders[n - 1], following the order UpdateData stored.
				McdaModel.GetCurrentMcdaModel().SetIncluded(_stakeholders[e.ColumnIndex - 1], node, (bool)_grid[e.ColumnIndex, e.RowIndex].Value);
			};
		}

		public static CriteriaAssignmentControl GetInstance()
		{
			if (_instance == null || _instance.IsDisposed)
				_instance = new CriteriaAssignmentControl();
			return _instance;
		}

		public void UpdateData(IEnumerable<IStakeholder> stakeholders, IEnumerable<CriteriaNode> nodes)
		{
			// Suppresses CellValueChanged while the columns and rows are rebuilt with their
			// initial values.
			_loading = true;
			// Copied into a list so column indices stay tied to the same stakeholders until the
			// next UpdateData.
			_stakeholders = stakeholders.ToList();
			_grid.Rows.Clear();
			_grid.Columns.Clear();
			_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Criterion", ReadOnly = true });
			foreach (var stakeholder in _stakeholders)
				_grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = stakeholder.Name });
			foreach (var node in nodes)
			{
				int row = _grid.Rows.Add(new object[] { node.Name }.Concat(_stakeholders.Select(s => (object)McdaModel.IsIncluded(s, node))).ToArray());
				_grid.Rows[row].Tag = node;
			}
			_loading = false;
		}
	}

	/// <summary>
	/// The results page: each checked plan's score for each stakeholder and online user, and their mean.
	/// </summary>
	public class EvaluatedResultsControl : UserControl
	{
		private readonly DataGridView _grid = RegionalFramework.UI.ProjectPage.NewGrid();

		/// <param name="context">The web database; the online users' weights come into the model by its fetch.</param>
		public EvaluatedResultsControl(PlanEvalDbContext context)
		{
			Controls.Add(_grid);
		}

		public void UpdateResults()
		{
			var model = McdaModel.GetCurrentMcdaModel();
			// Rebuilt from scratch each time; with no current model only the Plan column remains.
			_grid.Rows.Clear();
			_grid.Columns.Clear();
			_grid.Columns.Add("plan", "Plan");
			if (model == null)
				return;
			var stakeholders = model.StakeHoldersAndTemporaryStakeholders.ToList();
			// One Evaluate result per stakeholder, in column order, each read by plan id below.
			var scores = stakeholders.Select(model.Evaluate).ToList();
			foreach (var name in stakeholders.Select(s => s.Name).Concat(new[] { "Mean" }))
				_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = name, DefaultCellStyle = { Format = "0.000" } });
			foreach (var plan in model.GetSelectedPlans())
			{
				var values = scores.Select(s => s[plan.Id]).ToList();
				// The Mean column averages the row's stakeholder scores, so 0.2 and 0.5 give 0.350
				// in the 0.000 format. With no stakeholders, the row holds only the plan name and
				// a mean of 0.
				_grid.Rows.Add(new object[] { plan.Name }.Concat(values.Cast<object>()).Concat(new object[] { values.Count > 0 ? values.Average() : 0 }).ToArray());
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Recomputing on each show keeps the page in line with weight and selection changes
			// made on other pages.
			if (Visible)
				UpdateResults();
		}
	}
}
