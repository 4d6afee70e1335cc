using System;
using System.Linq;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.StandReports
{
	/// <summary>
	/// Stand key figures from the trees (per hectare).
	/// </summary>
	public static class KeyFigures
	{
		private const double FormFactor = 0.5;

		public static double BasalArea(Tree tree) => Math.PI * Math.Pow(tree.Diameter / 200, 2) * tree.Stems;

		/// <summary>
		/// The volume of one stem in m³: its basal area × height × a form factor of 0.5.
		/// </summary>
		public static double StemVolume(Tree tree) => Math.PI * Math.Pow(tree.Diameter / 200, 2) * tree.Height * FormFactor;

		/// <summary>
		/// Stem volume in m³/ha.
		/// </summary>
		public static double Volume(Tree tree) => StemVolume(tree) * tree.Stems;

		public static double Volume(TreatmentUnit unit) => unit.Trees.Sum(Volume);
	}
}
