using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.StandReports;

namespace Teldevex.Galrivik.DomainLayer.Forest
{
	/// <summary>
	/// The phase of a period a result belongs to.
	/// </summary>
	public enum TreatmentUnitResultType
	{
		TREATMENT,
		BEFORE_TREATMENT,
		AFTER_TREATMENT,
		/// <summary>
		/// A tree record's own values through the periods (class diagrams).
		/// </summary>
		Tree
	}

	public class ResultCollection
	{
		[Flags]
		public enum AllowedTypes
		{
			TREATMENT = 1,
			AFTER = 2,
			BEFORE = 4
		}
	}

	/// <summary>
	/// Marks a class of a treatment unit's results. A treatment result belongs to the treatment phase;
	/// a result with multiple rows may hold several objects in one period.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TreatmentUnitResultAttribute : Attribute
	{
		public string Description { get; set; } = "";
		public bool TreatmentResult { get; set; }
		public bool MultipleResultRows { get; set; }
	}

	/// <summary>
	/// A treatment unit's results of one period: the result objects before and after its treatments,
	/// and those of the treatments, by their class.
	/// </summary>
	public class Result
	{
		private readonly Dictionary<TreatmentUnitResultType, Dictionary<Type, object[]>> _phases =
			Enum.GetValues(typeof(TreatmentUnitResultType)).Cast<TreatmentUnitResultType>().ToDictionary(p => p, p => new Dictionary<Type, object[]>());

		public Result(TreatmentUnit treatmentUnit, int period)
		{
			TreatmentUnit = treatmentUnit;
			Period = period;
		}

		public TreatmentUnit TreatmentUnit { get; }
		public int Period { get; }

		/// <summary>
		/// The unit's trees as the period leaves them, after its treatments.
		/// </summary>
		public List<Tree> Trees { get; set; }

		public object[] Before(Type type) => get(TreatmentUnitResultType.BEFORE_TREATMENT, type);
		public object[] After(Type type) => get(TreatmentUnitResultType.AFTER_TREATMENT, type);
		public object[] Treatment(Type type) => get(TreatmentUnitResultType.TREATMENT, type);
		public bool ContainsBefore(Type type) => _phases[TreatmentUnitResultType.BEFORE_TREATMENT].ContainsKey(type);
		public bool ContainsAfter(Type type) => _phases[TreatmentUnitResultType.AFTER_TREATMENT].ContainsKey(type);
		public bool ContainsTreatment(Type type) => _phases[TreatmentUnitResultType.TREATMENT].ContainsKey(type);

		/// <summary>
		/// Sets the phase's objects of each class in data.
		/// </summary>
		public void Set(TreatmentUnitResultType phase, params object[] data)
		{
			foreach (var group in data.GroupBy(o => o.GetType()))
				_phases[phase][group.Key] = group.ToArray();
		}

		/// <summary>
		/// A copy holding the objects of the classes that keep says.
		/// </summary>
		public Result Copy(Func<Type, bool> keep)
		{
			var copy = new Result(TreatmentUnit, Period) { Trees = Trees };
			foreach (var phase in _phases)
				foreach (var data in phase.Value.Where(d => keep(d.Key)))
					copy._phases[phase.Key][data.Key] = data.Value;
			return copy;
		}

		private object[] get(TreatmentUnitResultType phase, Type type) =>
			_phases[phase].TryGetValue(type, out var data) ? data : new object[0];
	}

	/// <summary>
	/// A stand's key figures (per hectare).
	/// </summary>
	[TreatmentUnitResult(Description = "Stand")]
	public class StandData
	{
		public StandData(ICollection<Tree> trees)
		{
			NoOfStems = trees.Sum(t => t.Stems);
			BasalArea = trees.Sum(KeyFigures.BasalArea);
			Volume = trees.Sum(KeyFigures.Volume);
			MeanHeight = NoOfStems > 0 ? trees.Sum(t => t.Height * t.Stems) / NoOfStems : 0;
			MeanDiameter = NoOfStems > 0 ? trees.Sum(t => t.Diameter * t.Stems) / NoOfStems : 0;
			VolumePerSpecies = new SpeciesCollection(trees.Select(t => new KeyValuePair<SpeciesGroupCode, double>(t.SpeciesGroup, KeyFigures.Volume(t))));
		}

		[DisplayName("Stems"), Unit("st/ha"), NumberOfDecimals(0)]
		public double NoOfStems { get; }

		[DisplayName("Basal area"), Unit("m²/ha"), NumberOfDecimals(1)]
		public double BasalArea { get; }

		[Unit("m³/ha"), NumberOfDecimals(1), Description("Stem volume")]
		public double Volume { get; }

		[DisplayName("Mean height"), Unit("m"), NumberOfDecimals(1)]
		public double MeanHeight { get; }

		[DisplayName("Mean diameter"), Unit("cm"), NumberOfDecimals(1)]
		public double MeanDiameter { get; }

		[DisplayName("Volume per species"), Unit("m³/ha"), NumberOfDecimals(1)]
		public SpeciesCollection VolumePerSpecies { get; }
	}

	/// <summary>
	/// A thinning: the share of the stems it removed, and the stems and volume removed (per hectare).
	/// </summary>
	[TreatmentUnitResult(Description = "Thinning", TreatmentResult = true, MultipleResultRows = true)]
	public class ThinningData
	{
		[Unit("%"), NumberOfDecimals(0)]
		public double Share { get; set; }

		[DisplayName("Removed stems"), Unit("st/ha"), NumberOfDecimals(0)]
		public double RemovedStems { get; set; }

		[DisplayName("Removed volume"), Unit("m³/ha"), NumberOfDecimals(1)]
		public double RemovedVolume { get; set; }
	}

	/// <summary>
	/// The volume of each of the project's species classes (per hectare), from the volume per species.
	/// </summary>
	[TreatmentUnitResult(Description = "Species classes")]
	public class SpeciesClassData
	{
		private readonly SpeciesCollection _volumes;
		private readonly SpeciesClassControlTable _table;

		public SpeciesClassData(SpeciesCollection volumes, SpeciesClassControlTable table)
		{
			_volumes = volumes;
			_table = table;
		}

		[Unit("m³/ha")]
		public double[] Volume => _table.Classes.Select(c => c.Species.Sum(s => _volumes[s] ?? 0)).ToArray();
	}

	public class SiteData
	{
		[Unit("ha"), NumberOfDecimals(2)]
		public double Hectares { get; set; }
	}

	public class StandObjectData
	{
		[StandRegisterColumnAlias("Stand id")]
		public string Id { get; set; }
	}

	/// <summary>
	/// The names that the stand register gives its columns.
	/// </summary>
	public class StandRegisterColumnAlias
	{
		public string GetAlias(StandRegisterColumnAliasAttribute attribute) => attribute?.Alias;
	}

	/// <summary>
	/// A treatment unit as it is stepped through its periods: its results of each period so far.
	/// </summary>
	public partial class TreatmentUnit
	{
		/// <summary>
		/// Kept by the working copies of the unit, so that their results are found by the unit.
		/// </summary>
		[XmlAttribute] public Guid OriginalTreatmentUnitGuid { get; set; } = Guid.NewGuid();

		[XmlIgnore] public string Description => Id;
		[XmlIgnore] public List<Result> Results { get; } = new List<Result>();
		[XmlIgnore] public int CurrentPeriod => Math.Max(0, Results.Count - 1);

		/// <summary>
		/// The number of periods (period 0 included) the unit may be stepped through.
		/// </summary>
		[XmlIgnore] public int PlanningHorizon { get; set; }

		/// <summary>
		/// The largest planning horizon the unit has had.
		/// </summary>
		[XmlIgnore] public int MaxPeriod { get; private set; }

		public void IncreaseMaxPeriod(int maxPeriod) => MaxPeriod = Math.Max(MaxPeriod, maxPeriod);

		[XmlIgnore] public SiteData SiteData => new SiteData { Hectares = Hectares };
		[XmlIgnore] public StandObjectData StandObjectData => new StandObjectData { Id = Id };
		[XmlIgnore] public StandRegisterColumnAlias StandRegisterColumnAlias { get; } = new StandRegisterColumnAlias();

		/// <summary>
		/// The unit's tree records through its periods so far, as one prediction unit of the whole unit
		/// (values per hectare). The stems of a tree class that a period's thinning removes are a record of
		/// their own, a stub from that period on.
		/// </summary>
		[XmlIgnore] public IEnumerable<PredictionUnit> PredictionUnits
		{
			get
			{
				var periods = Results.Select(r => r.Trees).ToList();
				var records = new List<Tree>();
				for (int i = 0; i < (periods.Count > 0 ? periods[0].Count : 0); i++)
				{
					var states = periods.Select(trees => trees[i]).ToList();
					for (int last = 0; last < periods.Count; last++)
					{
						double stems = states[last].Stems - (last + 1 < periods.Count ? states[last + 1].Stems : 0);
						if (stems > 0)
							records.Add(new Tree
							{
								SpeciesGroup = states[0].SpeciesGroup,
								Stems = stems,
								TreeCategoryArray = states.Select((t, p) => p <= last ? TreeCategory.Living : TreeCategory.STUB).ToArray(),
								StemsArray = states.Select(t => stems).ToArray(),
								VolumeArray = states.Select(t => KeyFigures.StemVolume(t) * 1000).ToArray(),
								DiameterArray = states.Select(t => t.Diameter).ToArray(),
								HeightArray = states.Select(t => t.Height).ToArray(),
								AgeTotalArray = states.Select(t => (double)t.Age).ToArray()
							});
					}
				}
				return new[] { new PredictionUnit { Trees = records } };
			}
		}

		/// <summary>
		/// Copies of the results with the objects of the given classes.
		/// </summary>
		public List<Result> CopyResults(ICollection<Type> resultTypes) => Results.Select(r => r.Copy(resultTypes.Contains)).ToList();
	}
}
