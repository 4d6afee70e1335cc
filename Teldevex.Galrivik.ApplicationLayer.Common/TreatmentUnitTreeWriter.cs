using System;
using System.Globalization;
using System.IO;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.ApplicationLayer.Common
{
	/// <summary>
	/// Writes a treatment unit's tree list as text: a header line, then a line per tree class with its
	/// fields, each followed by ';', and the extra strings given for the tree.
	/// </summary>
	public static class TreatmentUnitTreeWriter
	{
		public static void WriteTreatmentUnitToStream(TreatmentUnit unit, StreamWriter writer, bool truncate, string[] extraHeaders, Func<Tree, string[]> extraData)
		{
			writer.WriteLine("Unit;Species;Stems/ha;Diameter cm;Height m;Age;" + string.Concat(extraHeaders));
			string format = truncate ? "0" : "0.###";
			foreach (var tree in unit.Trees)
				writer.WriteLine(string.Join(";", unit.Id, tree.SpeciesGroup, tree.Stems.ToString(format, CultureInfo.InvariantCulture),
					tree.Diameter.ToString(format, CultureInfo.InvariantCulture), tree.Height.ToString(format, CultureInfo.InvariantCulture), tree.Age) + ";"
					+ string.Concat(extraData(tree)));
		}
	}
}
