using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NetTopologySuite.Geometries;
using SlimDX;
using Teldevex.Galrivik.BaseLayer.Graphics;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;

namespace Teldevex.Galrivik.DomainLayer.StandVis.Visual
{
	/// <summary>
	/// Keeps the visual forest of the treatment manager's unit: made anew when another unit is chosen,
	/// and brought to the unit after every step, telling which visual trees were added, removed or
	/// changed.
	/// </summary>
	public class VisualForestManager
	{
		private readonly TreatmentManager _treatmentManager;

		public delegate void VisualTreeEventHandler(object sender, VisualTreeEventArgs e);

		public VisualForestManager(TreatmentManager treatmentManager)
		{
			_treatmentManager = treatmentManager;
			_treatmentManager.TreatmentUnitReplaced += (s, e) => replaceVisualForest();
			_treatmentManager.TreatmentUnitChanged += (s, e) => VisualForestHasChanged();
		}

		public VisualForest VisualForest { get; private set; }
		public bool HasTreatmentUnit => _treatmentManager.TreatmentUnit != null;

		/// <summary>
		/// Raised with the changes of one step, each visual tree once.
		/// </summary>
		public event VisualTreeEventHandler VisualTreeEvent;

		/// <summary>
		/// Raised when the visual forest is made anew; its trees then come as added.
		/// </summary>
		public event EventHandler<VisualForestEventArgs> VisualForestReplaced;

		public PolygonBoundary CurrentPolygonBoundary() => VisualForest?.PolygonBoundary;

		/// <summary>
		/// Brings the visual forest to the unit as it is now.
		/// </summary>
		public void VisualForestHasChanged()
		{
			var changes = VisualForest?.Update(_treatmentManager.TreatmentUnit);
			if (changes?.Count > 0)
				VisualTreeEvent?.Invoke(this, new VisualTreeEventArgs(changes));
		}

		private void replaceVisualForest()
		{
			var unit = _treatmentManager.TreatmentUnit;
			VisualForest = unit == null ? null : new VisualForest(unit);
			VisualForestReplaced?.Invoke(this, new VisualForestEventArgs());
			VisualForestHasChanged();
		}
	}

	/// <summary>
	/// A treatment unit's trees, one visual tree per stem, inside its boundary: a square of its area
	/// with its corner at the origin. The stems of a tree class stand at random places (seeded by the
	/// unit and the class), the same places each time, so a class that loses stems loses its last
	/// ones and gets them back at the same places.
	/// </summary>
	public class VisualForest
	{
		private readonly double _side;
		private readonly int _seed;
		private List<List<VisualTree>> _classes = new List<List<VisualTree>>();

		public VisualForest(TreatmentUnit unit)
		{
			_side = Math.Sqrt(unit.Hectares * 10000);
			_seed = unit.OriginalTreatmentUnitGuid.GetHashCode();
			PolygonBoundary = new PolygonBoundary(new GeometryFactory().ToGeometry(new Envelope(0, _side, 0, _side)));
		}

		public PolygonBoundary PolygonBoundary { get; }
		public VisualTreeCollection VisualTrees { get; private set; } = new VisualTreeCollection();

		/// <summary>
		/// Brings the visual trees to the unit's tree classes: the change of each visual tree that was
		/// added, removed, or given a new tree class (a step that grew the unit).
		/// </summary>
		public Dictionary<VisualTree, VisualTreeEventArgs.EventType> Update(TreatmentUnit unit)
		{
			var changes = new Dictionary<VisualTree, VisualTreeEventArgs.EventType>();
			var classes = new List<List<VisualTree>>();
			VisualTrees = new VisualTreeCollection();
			for (int i = 0; i < Math.Max(unit.Trees.Count, _classes.Count); i++)
			{
				var tree = i < unit.Trees.Count ? unit.Trees[i] : null;
				var old = i < _classes.Count ? _classes[i] : new List<VisualTree>();
				int stems = tree == null ? 0 : (int)Math.Round(tree.Stems * unit.Hectares);
				var random = new Random(_seed + i);
				var visualTrees = new List<VisualTree>();
				for (int k = 0; k < Math.Max(stems, old.Count); k++)
				{
					var center = new PointF((float)(random.NextDouble() * _side), (float)(random.NextDouble() * _side));
					if (k >= stems)
					{
						changes[old[k]] = VisualTreeEventArgs.EventType.Removed;
						continue;
					}
					var visualTree = k < old.Count ? old[k] : new VisualTree(tree, new Stem(center));
					visualTrees.Add(visualTree);
					if (k >= old.Count)
						changes[visualTree] = VisualTreeEventArgs.EventType.Added;
					else if (visualTree.Tree != tree)
					{
						visualTree.Tree = tree;
						changes[visualTree] = VisualTreeEventArgs.EventType.Propertychange;
					}
				}
				classes.Add(visualTrees);
				if (tree != null)
					VisualTrees.Add(tree, visualTrees);
			}
			_classes = classes;
			return changes;
		}
	}

	public class VisualTreeEventArgs : EventArgs
	{
		public enum EventType { Added, AddedDead, Removed, RemovedDead, Propertychange, DiedNaturally }

		public VisualTreeEventArgs(IDictionary<VisualTree, EventType> changes) => Changes = changes;

		public IDictionary<VisualTree, EventType> Changes { get; }
	}

	public class VisualForestEventArgs : EventArgs
	{
	}

	public class VisualTreeCollection
	{
		private readonly Dictionary<Tree, List<VisualTree>> _trees = new Dictionary<Tree, List<VisualTree>>();

		public void Add(Tree tree, List<VisualTree> visualTrees) => _trees[tree] = visualTrees;

		/// <summary>
		/// The visual trees of a tree class (its stems).
		/// </summary>
		public IEnumerable<VisualTree> GetVisualTrees(Tree tree) => _trees.TryGetValue(tree, out var trees) ? trees : Enumerable.Empty<VisualTree>();
	}

	/// <summary>
	/// A stem of a tree class, where the 3D view stands it (X and Z in metres from the boundary's
	/// corner, Y up) and its drawable there.
	/// </summary>
	public class VisualTree
	{
		public VisualTree(Tree tree, Stem stem)
		{
			Tree = tree;
			Stem = stem;
		}

		public Tree Tree { get; internal set; }
		public Stem Stem { get; }
		public IDrawable Drawable { get; set; }
		public Vector3 Position => new Vector3(Stem.Center.X, 0, Stem.Center.Y);
		public float Height => (float)Tree.Height;

		/// <summary>
		/// A fifth of a metre per centimetre of stem diameter.
		/// </summary>
		public float CrownDiameter => (float)(Tree.Diameter * 0.2);
	}

	/// <summary>
	/// A stem: its centre in metres from the corner of the boundary's envelope.
	/// </summary>
	public class Stem
	{
		public Stem(PointF center) => Center = center;
		public PointF Center { get; }
	}

	public class PolygonBoundary
	{
		public PolygonBoundary(Geometry geometry) => Geometry = geometry;
		public Geometry Geometry { get; }
	}
}
