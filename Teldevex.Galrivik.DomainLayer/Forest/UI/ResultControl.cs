using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;

namespace Teldevex.Galrivik.DomainLayer.Forest.UI
{
	/// <summary>
	/// The result variables as a tree to check: a node per phase (before treatment, after treatment,
	/// treatment), under it the result classes of that phase with their properties, and under a
	/// property of a value per species its species groups. Classes without a TreatmentUnitResult
	/// attribute (site and stand data) go under the treatment phase.
	/// </summary>
	public class ResultControl : UserControl
	{
		public enum SelectionMode
		{
			CHECKBOXES
		}

		private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };

		public ResultControl()
		{
			Controls.Add(_tree);
			_tree.AfterCheck += (s, e) =>
			{
				if (e.Action != TreeViewAction.Unknown)
					setChecked(e.Node.Nodes, e.Node.Checked);
			};
		}

		public SelectionMode Mode { get; set; }
		public bool ShowAfterResults { get; set; }
		public bool ShowOnlyGeneratedResults { get; set; }
		public ResultCollection.AllowedTypes Types { get; set; }
		public ResultVariableCollection ResultVariables { get; } = new ResultVariableCollection();

		/// <summary>
		/// Builds the tree of the result variables; with ShowOnlyGeneratedResults only of the generated
		/// classes. Excluded classes and properties are left out.
		/// </summary>
		public void BuildTree(ICollection<Type> generatedTypes, ICollection<Type> excludedTypes, ICollection<PropertyInfo> excludedProperties)
		{
			_tree.Nodes.Clear();
			var phases = new List<Tuple<TreatmentUnitResultType, string>>();
			if (Types.HasFlag(ResultCollection.AllowedTypes.BEFORE))
				phases.Add(Tuple.Create(TreatmentUnitResultType.BEFORE_TREATMENT, "Before treatment"));
			if (ShowAfterResults && Types.HasFlag(ResultCollection.AllowedTypes.AFTER))
				phases.Add(Tuple.Create(TreatmentUnitResultType.AFTER_TREATMENT, "After treatment"));
			if (Types.HasFlag(ResultCollection.AllowedTypes.TREATMENT))
				phases.Add(Tuple.Create(TreatmentUnitResultType.TREATMENT, "Treatment"));
			foreach (var phase in phases)
			{
				var phaseNode = _tree.Nodes.Add(phase.Item2);
				phaseNode.Tag = phase.Item1;
				foreach (var variable in ResultVariables)
				{
					var type = variable.Key;
					var attribute = (TreatmentUnitResultAttribute)Attribute.GetCustomAttribute(type, typeof(TreatmentUnitResultAttribute));
					bool treatmentPhase = attribute == null || attribute.TreatmentResult;
					if (treatmentPhase != (phase.Item1 == TreatmentUnitResultType.TREATMENT)
						|| (ShowOnlyGeneratedResults && generatedTypes?.Contains(type) == false) || excludedTypes?.Contains(type) == true)
						continue;
					var typeNode = phaseNode.Nodes.Add(variable.Value ?? (attribute?.Description.Length > 0 ? attribute.Description : type.Name));
					typeNode.Tag = type;
					foreach (var property in type.GetProperties().Where(p => excludedProperties?.Contains(p) != true))
					{
						var display = (DisplayNameAttribute)Attribute.GetCustomAttribute(property, typeof(DisplayNameAttribute));
						var propertyNode = typeNode.Nodes.Add(display?.DisplayName ?? property.Name);
						propertyNode.Tag = property;
						if (property.PropertyType == typeof(SpeciesCollection))
							foreach (SpeciesGroupCode species in Enum.GetValues(typeof(SpeciesGroupCode)))
								propertyNode.Nodes.Add(species.ToString()).Tag = species;
					}
				}
			}
			_tree.ExpandAll();
		}

		/// <summary>
		/// Checks the property's node of that phase (its species' node for a value per species).
		/// </summary>
		public void CheckProperty(PropertyInfo property, TreatmentUnitResultType type, SpeciesGroupCode? species, bool expand, bool select)
		{
			var node = propertyNodes(type).FirstOrDefault(n => n.Tag.Equals(property));
			if (node != null && species != null)
				node = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag.Equals(species.Value));
			if (node == null)
				return;
			node.Checked = true;
			if (expand)
				node.EnsureVisible();
			if (select)
				_tree.SelectedNode = node;
		}

		public void CollapseAll() => _tree.CollapseAll();

		public void UncheckAllNodes() => setChecked(_tree.Nodes, false);

		/// <summary>
		/// The checked properties of the phase, with their checked species (null for a property without species).
		/// </summary>
		public Dictionary<PropertyInfo, IList<SpeciesGroupCode>> GetSelectedProperties(TreatmentUnitResultType type)
		{
			var selected = new Dictionary<PropertyInfo, IList<SpeciesGroupCode>>();
			foreach (var node in propertyNodes(type))
			{
				var species = node.Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => (SpeciesGroupCode)n.Tag).ToList();
				if (species.Count > 0)
					selected[(PropertyInfo)node.Tag] = species;
				else if (node.Checked && node.Nodes.Count == 0)
					selected[(PropertyInfo)node.Tag] = null;
			}
			return selected;
		}

		private IEnumerable<TreeNode> propertyNodes(TreatmentUnitResultType type) =>
			_tree.Nodes.Cast<TreeNode>().Where(n => n.Tag.Equals(type)).SelectMany(n => n.Nodes.Cast<TreeNode>()).SelectMany(n => n.Nodes.Cast<TreeNode>());

		private static void setChecked(TreeNodeCollection nodes, bool value)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = value;
				setChecked(node.Nodes, value);
			}
		}
	}

	/// <summary>
	/// The result classes the control offers, each with the name it shows (null: its own).
	/// </summary>
	public class ResultVariableCollection : Dictionary<Type, string>
	{
		/// <summary>
		/// Adds the result classes of the treatment units (those marked TreatmentUnitResult).
		/// </summary>
		public void Populate()
		{
			foreach (var type in typeof(TreatmentUnitResultAttribute).Assembly.GetTypes().Where(t => t.IsDefined(typeof(TreatmentUnitResultAttribute), false)))
				this[type] = null;
		}

		public new void Add(Type type, string name) => this[type] = name;
	}
}
