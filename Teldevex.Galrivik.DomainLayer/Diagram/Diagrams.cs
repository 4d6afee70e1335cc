using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.Diagram
{
	/// <summary>
	/// How a diagram draws its series: H28 clustered bars, S2 stacked bars, V3D points, V3DB lines.
	/// </summary>
	public enum ChartType
	{
		H28,
		S2,
		V3D,
		V3DB
	}

	/// <summary>
	/// What a class diagram classes the trees by.
	/// </summary>
	public enum XAxisColumnType
	{
		Age,
		Height,
		Diameter
	}

	/// <summary>
	/// A diagram definition: a period diagram has a point per period, a class diagram a point per
	/// class of the trees of one period.
	/// </summary>
	public interface IDiagram
	{
		string Name { get; }
		string Header { get; }
		ChartType ChartType { get; set; }
		string XAxisLabel { get; }
		string YAxisLabel { get; }
		List<Column> YAxisColumns { get; }
		List<Column> XAxisColumns { get; }
		bool SupportsClasses();
		XAxisColumnType XAxisType { get; }

		/// <summary>
		/// The number of classes and their width; 0 gives 10.
		/// </summary>
		int Classes { get; }
		int ClassWidth { get; }
	}

	public class DiagramDefinition : IDiagram
	{
		private readonly bool _classDiagram;

		public DiagramDefinition(bool classDiagram) => _classDiagram = classDiagram;

		public string Name { get; set; }
		public string Header { get; set; }
		public ChartType ChartType { get; set; }
		public string XAxisLabel { get; set; }
		public string YAxisLabel { get; set; }
		public List<Column> YAxisColumns { get; } = new List<Column>();
		public List<Column> XAxisColumns { get; } = new List<Column>();
		public bool SupportsClasses() => _classDiagram;
		public XAxisColumnType XAxisType { get; set; }
		public int Classes { get; set; }
		public int ClassWidth { get; set; }
	}

	/// <summary>
	/// A result variable of a diagram: a property of a result class in one phase of the periods, for
	/// one species group, for each of the project's species classes, or as it is.
	/// </summary>
	public class Column
	{
		public Column(PropertyInfo property, SpeciesGroupCode? species, TreatmentUnitResultType treatmentUnitResultType, bool useUserDefinedSpeciesGroups)
		{
			Property = property;
			Species = species;
			TreatmentUnitResultType = treatmentUnitResultType;
			UseUserDefinedSpeciesGroups = useUserDefinedSpeciesGroups;
		}

		public Column(Column column, TreatmentUnitResultType treatmentUnitResultType)
			: this(column.Property, column.Species, treatmentUnitResultType, column.UseUserDefinedSpeciesGroups)
		{
		}

		public PropertyInfo Property { get; }
		public SpeciesGroupCode? Species { get; }
		public TreatmentUnitResultType TreatmentUnitResultType { get; }
		public bool UseUserDefinedSpeciesGroups { get; }

		/// <summary>
		/// The results table of the property's class: RESULT_ and the class name (RESULT_STANDDATA).
		/// </summary>
		public string TableName => "RESULT_" + Property.DeclaringType.Name.ToUpperInvariant();

		public string FriendlyNameWithoutResultType =>
			(Property.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? Property.Name) + (Species.HasValue ? " " + Species : "");

		/// <summary>
		/// The name with the phase, as the table names its rows; a tree's own values have none.
		/// </summary>
		public string FriendlyName => FriendlyNameWithoutResultType + (TreatmentUnitResultType == TreatmentUnitResultType.Tree ? "" : " " + TreatmentUnitResultType);
	}
}
