using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NetTopologySuite.Geometries;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;

namespace Teldevex.Galrivik.DomainLayer.StandVis.Visual
{
	/// <summary>
	/// Keeps the visual forest of the treatment manager's unit, made anew whenever the unit changes.
	/// </summary>
	public class VisualForestManager
	{
		private readonly TreatmentManager _treatmentManager;

		public VisualForestManager(TreatmentManager treatmentManager)
		{
			_treatmentManager = treatmentManager;
			_treatmentManager.TreatmentUnitChanged += (s, e) => VisualForestHasChanged();
		}

		public VisualForest VisualForest { get; private set; }

		/// <summary>
		/// Makes the visual forest of the unit as it is now.
		/// </summary>
		public void VisualForestHasChanged()
		{
			var unit = _treatmentManager.TreatmentUnit;
			VisualForest = unit == null ? null : new VisualForest(unit);
		}
	}

	/// <summary>
	/// A treatment unit's trees, one visual tree per stem, at random (seeded by the unit) positions
	/// inside its boundary: a square of its area with its corner at the origin.
	/// </summary>
	public class VisualForest
	{
		public VisualForest(TreatmentUnit unit)
		{
			double side = Math.Sqrt(unit.Hectares * 10000);
			PolygonBoundary = new PolygonBoundary(new GeometryFactory().ToGeometry(new Envelope(0, side, 0, side)));
			var random = new Random(unit.OriginalTreatmentUnitGuid.GetHashCode());
			foreach (var tree in unit.Trees)
				VisualTrees.Add(tree, Enumerable.Range(0, (int)Math.Round(tree.Stems * unit.Hectares))
					.Select(i => new VisualTree(tree, new Stem(new PointF((float)(random.NextDouble() * side), (float)(random.NextDouble() * side))))).ToList());
		}

		public PolygonBoundary PolygonBoundary { get; }
		public VisualTreeCollection VisualTrees { get; } = new VisualTreeCollection();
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

	public class VisualTree
	{
		public VisualTree(Tree tree, Stem stem)
		{
			Tree = tree;
			Stem = stem;
		}

		public Tree Tree { get; }
		public Stem Stem { get; }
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
