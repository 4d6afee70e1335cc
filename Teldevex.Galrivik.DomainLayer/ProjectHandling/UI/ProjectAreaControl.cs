/*
 * Shows the active project's forest areas as tree nodes, with their treatment units as child
 * nodes. When check boxes are on, it keeps the analysis area's selected area ids in step with the
 * checks. RefreshNodes rebuilds the tree from the project and sets _refreshing, so that its own
 * Checked assignments are not written back. afterCheck writes the user's checks to AnalysisArea
 * and then notifies the project.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.UI
{
	/// <summary>
	/// The active project's areas with their treatment units, as a tree.
	/// </summary>
	public class ProjectAreaControl : UserControl
	{
		public enum SelectionTypes
		{
			FullReport
		}

		private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };
		/// <summary>
		/// True while RefreshNodes sets Checked, so afterCheck ignores those events.
		/// </summary>
		private bool _refreshing;

		public ProjectAreaControl()
		{
			Controls.Add(_tree);
			_tree.AfterCheck += afterCheck;
		}

		public TreeView Tree => _tree;

		// A checked area (or one of its units) is in the analysis area.
		private void afterCheck(object sender, TreeViewEventArgs e)
		{
			var project = Service<IProjectService>.Get().ActiveProject as Project;
			// A unit node's Tag is a TreatmentUnit, so for a unit node the parent's area is used.
			// Checking or unchecking a unit therefore selects or deselects its whole area.
			var area = e.Node.Tag as Area ?? e.Node.Parent?.Tag as Area;
			if (_refreshing || project == null || area == null)
				return;
			var analysisArea = AnalysisArea.Of(project);
			// Removing first and then adding only when checked keeps the id in the set at most
			// once, whatever its previous state.
			analysisArea.SelectedAreas.Remove(area.Id);
			if (e.Node.Checked)
				analysisArea.SelectedAreas.Add(area.Id);
			project.NotifyChanged(analysisArea, nameof(AnalysisArea.SelectedAreas));
		}

		public SelectionTypes SelectionType { get; set; }

		public bool NodesSelectable
		{
			get => _tree.CheckBoxes;
			set => _tree.CheckBoxes = value;
		}

		public void RefreshNodes(bool expand)
		{
			_refreshing = true;
			_tree.BeginUpdate();
			_tree.Nodes.Clear();
			var project = Service<IProjectService>.Get().ActiveProject;
			var forest = project?.GetItem<ForestData>();
			if (forest != null)
			{
				var selected = AnalysisArea.Of(project).SelectedAreas;
				foreach (var area in forest.Areas)
				{
					// The node key is the area id as a string, which lets RefreshNodes(Guid?) find
					// the node again.
					var node = _tree.Nodes.Add(area.Id.ToString(), area.Name);
					node.Tag = area;
					node.Checked = selected.Contains(area.Id);
					foreach (var id in area.TreatmentUnitIds)
					{
						var unit = node.Nodes.Add(id, id);
						// First throws if the area lists a unit id that the forest has no unit
						// for.
						unit.Tag = forest.TreatmentUnits.First(u => u.Id == id);
						// Unit nodes take their area's check state.
						unit.Checked = node.Checked;
					}
				}
			}
			if (expand)
				_tree.ExpandAll();
			_tree.EndUpdate();
			_refreshing = false;
		}

		/// <summary>
		/// Rebuilds the tree; areaId names the area that changed (null: any).
		/// </summary>
		public void RefreshNodes(Guid? areaId)
		{
			RefreshNodes(false);
			if (areaId.HasValue)
				_tree.Nodes[areaId.Value.ToString()]?.Expand();
		}
	}
}
