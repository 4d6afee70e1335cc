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

		public ProjectAreaControl()
		{
			Controls.Add(_tree);
		}

		public SelectionTypes SelectionType { get; set; }

		public bool NodesSelectable
		{
			get => _tree.CheckBoxes;
			set => _tree.CheckBoxes = value;
		}

		public void RefreshNodes(bool expand)
		{
			_tree.BeginUpdate();
			_tree.Nodes.Clear();
			var project = Service<IProjectService>.Get().ActiveProject;
			var forest = project?.GetItem<ForestData>();
			if (forest != null)
			{
				var selected = AnalysisArea.Of(project).SelectedAreas;
				foreach (var area in forest.Areas)
				{
					var node = _tree.Nodes.Add(area.Id.ToString(), area.Name);
					node.Tag = area;
					node.Checked = selected.Contains(area.Id);
					foreach (var id in area.TreatmentUnitIds)
						node.Nodes.Add(id, id).Tag = forest.TreatmentUnits.First(u => u.Id == id);
				}
			}
			if (expand)
				_tree.ExpandAll();
			_tree.EndUpdate();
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
