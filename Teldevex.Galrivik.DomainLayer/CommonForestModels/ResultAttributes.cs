using System;
using System.Collections.Generic;
using System.Linq;

namespace Teldevex.Galrivik.DomainLayer.CommonForestModels
{
	/// <summary>
	/// The number of decimals a result variable is shown with.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class NumberOfDecimalsAttribute : Attribute
	{
		public NumberOfDecimalsAttribute(int numberOfDecimals) => NumberOfDecimals = numberOfDecimals;
		public int NumberOfDecimals { get; }
	}

	/// <summary>
	/// The unit a result variable is measured in (m³/ha, ...).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class UnitAttribute : Attribute
	{
		public UnitAttribute(string description) => Description = description;
		public string Description { get; }
	}

	/// <summary>
	/// The name of the stand register's column that a variable comes from.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class StandRegisterColumnAliasAttribute : Attribute
	{
		public StandRegisterColumnAliasAttribute(string alias) => Alias = alias;
		public string Alias { get; }
	}

	/// <summary>
	/// A value per species group (volume per species, ...).
	/// </summary>
	public class SpeciesCollection
	{
		private readonly Dictionary<SpeciesGroupCode, double> _values = new Dictionary<SpeciesGroupCode, double>();

		/// <summary>
		/// The value of every species group, 0 for those not given.
		/// </summary>
		public SpeciesCollection(IEnumerable<KeyValuePair<SpeciesGroupCode, double>> values)
		{
			foreach (SpeciesGroupCode species in Enum.GetValues(typeof(SpeciesGroupCode)))
				_values[species] = 0;
			foreach (var value in values)
				_values[value.Key] += value.Value;
		}

		public double? this[SpeciesGroupCode species] => _values.TryGetValue(species, out double value) ? value : (double?)null;

		public IEnumerable<SpeciesGroupCode> Species => _values.Keys.Where(s => _values[s] != 0);
	}
}
