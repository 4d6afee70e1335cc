using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;

namespace Teldevex.Galrivik.DomainLayer.Forest
{
	/// <summary>
	/// A project's forest (its "target"): treatment units with their trees, and the areas that
	/// group them. ForestFileReader makes it from a forest file.
	/// </summary>
	public class ForestData
	{
		public List<TreatmentUnit> TreatmentUnits { get; set; } = new List<TreatmentUnit>();
		public List<Area> Areas { get; set; } = new List<Area>();

		/// <summary>
		/// The tables (record kinds) the forest file held.
		/// </summary>
		public List<string> Tables { get; set; } = new List<string>();

		public bool IsValid => TreatmentUnits.Count > 0;
	}

	public class Area
	{
		[XmlAttribute] public Guid Id { get; set; } = Guid.NewGuid();
		[XmlAttribute] public string Name { get; set; }
		[XmlArrayItem("Unit")] public List<string> TreatmentUnitIds { get; set; } = new List<string>();
	}

	public partial class TreatmentUnit
	{
		[XmlAttribute] public string Id { get; set; }
		[XmlAttribute] public double Hectares { get; set; }
		public List<Tree> Trees { get; set; } = new List<Tree>();
	}

	/// <summary>
	/// A tree class of a treatment unit: Stems trees per hectare of that species and size.
	/// </summary>
	public class Tree
	{
		[XmlAttribute] public SpeciesGroupCode SpeciesGroup { get; set; }
		[XmlAttribute] public double Stems { get; set; }
		[XmlAttribute] public double Diameter { get; set; }
		[XmlAttribute] public double Height { get; set; }
		[XmlAttribute] public int Age { get; set; }

		// A tree record's values in each period of a treatment unit (TreatmentUnit.PredictionUnits).
		[XmlIgnore] public TreeCategory[] TreeCategoryArray { get; set; }
		[XmlIgnore] public double[] StemsArray { get; set; }

		/// <summary>
		/// The volume of one stem, in dm³.
		/// </summary>
		[XmlIgnore] public double[] VolumeArray { get; set; }
		[XmlIgnore] public double[] DiameterArray { get; set; }
		[XmlIgnore] public double[] HeightArray { get; set; }
		[XmlIgnore] public double[] AgeTotalArray { get; set; }
	}

	/// <summary>
	/// Tree records that share a tree expansion factor (the trees a hectare each stem of a record
	/// stands for) and a weight (the share of its treatment unit that the prediction unit covers).
	/// </summary>
	public class PredictionUnit
	{
		public List<Tree> Trees { get; set; } = new List<Tree>();
		public double TreeExpansionFactor { get; set; } = 1;
		public double Weight { get; set; } = 1;
	}
}
