using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework
{
	/// <summary>
	/// The settings the regional simulation reads, kept in the project.
	/// </summary>
	public class RegionalSettings
	{
		[Description("The year the forest data describe.")]
		public int InventoryYear { get; set; } = DateTime.Today.Year - 5;

		[Description("The year the simulation starts (Grow to start year grows the forest to it).")]
		public int StartYear { get; set; } = DateTime.Today.Year;

		[Description("Number of periods simulated.")]
		public int Periods { get; set; } = 5;

		[Description("Years per period.")]
		public int PeriodLength { get; set; } = 5;

		[Description("Yearly growth of diameter and height, in percent.")]
		public double GrowthRate { get; set; } = 1.5;

		[Description("A unit is thinned down to this volume (m³/ha) when it grows past it.")]
		public double HarvestVolume { get; set; } = 250;

		[Description("Monte Carlo: number of simulations.")]
		public int MonteCarloRuns { get; set; } = 20;

		[Description("Monte Carlo: the growth rate varies at random by up to this percentage.")]
		public double GrowthVariation { get; set; } = 50;

		[Description("Monte Carlo: seed of the random numbers; 0 draws a new seed each time.")]
		public int MonteCarloSeed { get; set; }

		/// <summary>
		/// The project's settings, added to it if it has none.
		/// </summary>
		public static RegionalSettings Of(IProject project)
		{
			var settings = project.GetItem<RegionalSettings>();
			if (settings == null)
				project.AddItem(settings = new RegionalSettings());
			return settings;
		}
	}

	/// <summary>
	/// The forest grown from the inventory year to the start year.
	/// </summary>
	public class StartYearSimulation
	{
		[XmlAttribute] public int Year { get; set; }
		public List<TreatmentUnit> TreatmentUnits { get; set; } = new List<TreatmentUnit>();
	}

	public class UnitValue
	{
		[XmlAttribute] public string TreatmentUnitId { get; set; }
		[XmlAttribute] public double Value { get; set; }
	}

	/// <summary>
	/// Hectares of each treatment unit within Width metres of its edge.
	/// </summary>
	public class BufferZoneResult
	{
		[XmlAttribute] public double Width { get; set; }
		public List<UnitValue> Values { get; set; } = new List<UnitValue>();
	}
}

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo
{
	/// <summary>
	/// The spread of the analysis area's total volume (m³) per period over the Monte Carlo runs.
	/// </summary>
	public class MonteCarloResult
	{
		[XmlAttribute] public int Runs { get; set; }
		[XmlAttribute] public int Seed { get; set; }
		public List<MonteCarloPeriod> Periods { get; set; } = new List<MonteCarloPeriod>();
	}

	public class MonteCarloPeriod
	{
		[XmlAttribute] public int Period { get; set; }
		[XmlAttribute] public double Mean { get; set; }
		[XmlAttribute] public double StdDev { get; set; }
		[XmlAttribute] public double Min { get; set; }
		[XmlAttribute] public double Max { get; set; }
	}
}

namespace Teldevex.Galrivik.DomainLayer.HabitatModel
{
	/// <summary>
	/// The habitat value of each treatment unit.
	/// </summary>
	public class HabitatResult
	{
		public List<RegionalFramework.UnitValue> Values { get; set; } = new List<RegionalFramework.UnitValue>();
	}
}
