using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.ComponentModel;

namespace Teldevex.Galrivik.DomainLayer.Mcda
{
	public enum WeightMethod
	{
		/// <summary>
		/// Each criterion of a level weighs the same.
		/// </summary>
		NoWeighting,

		/// <summary>
		/// Each stakeholder sets the weights of the criteria.
		/// </summary>
		DirectWeighting
	}

	/// <summary>
	/// A node of the criteria tree. A leaf is configured by the plan figure it measures and whether
	/// more of it is better.
	/// </summary>
	public class CriteriaNode
	{
		[XmlAttribute] public Guid Id { get; set; } = Guid.NewGuid();
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public string Figure { get; set; }
		[XmlAttribute] public bool MoreIsBetter { get; set; } = true;
		public List<CriteriaNode> Children { get; set; } = new List<CriteriaNode>();

		[XmlIgnore] public bool IsLeaf => Children.Count == 0;

		public IEnumerable<CriteriaNode> Descendants() => Children.SelectMany(c => new[] { c }.Concat(c.Descendants()));

		public CriteriaNode ParentOf(CriteriaNode node) =>
			Children.Contains(node) ? this : Children.Select(c => c.ParentOf(node)).FirstOrDefault(p => p != null);
	}

	/// <summary>
	/// A stakeholder's weight of a criterion (relative to its siblings).
	/// </summary>
	public class NodeWeight
	{
		[XmlAttribute] public Guid NodeId { get; set; }
		[XmlAttribute] public double Weight { get; set; }
	}

	/// <summary>
	/// Someone whose view the evaluation takes: the criteria left out and the weights set.
	/// </summary>
	public interface IStakeholder
	{
		string Name { get; }
		List<Guid> ExcludedNodes { get; }
		List<NodeWeight> Weights { get; }
	}

	/// <summary>
	/// A stakeholder of the model, saved with the project.
	/// </summary>
	public class Stakeholder : IStakeholder, IUndoablePropertyChanged
	{
		private string _name;

		[XmlAttribute]
		public string Name
		{
			get => _name;
			set
			{
				string old = _name;
				_name = value;
				if (old != null && old != value)
					ExtendedPropertyChanged?.Invoke(this, new ExtendedPropertyChangedEventArgs(nameof(Name), old, value));
			}
		}

		[XmlArrayItem("Node")] public List<Guid> ExcludedNodes { get; set; } = new List<Guid>();
		public List<NodeWeight> Weights { get; set; } = new List<NodeWeight>();

		public event ExtendedPropertyChangedEventHandler ExtendedPropertyChanged;

		public override string ToString() => Name;
	}

	/// <summary>
	/// An online user's weights, fetched from the web database; held until the next fetch.
	/// </summary>
	public class TemporaryStakeholder : IStakeholder
	{
		public TemporaryStakeholder(string name) => Name = name;

		public string Name { get; }
		public List<Guid> ExcludedNodes { get; } = new List<Guid>();
		public List<NodeWeight> Weights { get; } = new List<NodeWeight>();

		public override string ToString() => Name;
	}
}
