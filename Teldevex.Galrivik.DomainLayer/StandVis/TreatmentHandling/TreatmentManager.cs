using System;
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.RegionalFramework;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.StandReports;
using Teldevex.Galrivik.DomainLayer.TreatmentModel;

namespace Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling
{
	/// <summary>
	/// Steps a working copy of the chosen treatment unit through its periods: it grows a period at a
	/// time (the growth rule of the regional simulation, with its default settings) and is thinned,
	/// and each step can be undone. Every period gets a Result with the stand before and after its
	/// thinnings and the thinnings themselves.
	/// </summary>
	public class TreatmentManager
	{
		private static readonly Type[] ResultTypes = { typeof(StandData), typeof(SpeciesClassData), typeof(ThinningData) };

		private readonly Stack<Tuple<List<Tree>, List<Result>>> _history = new Stack<Tuple<List<Tree>, List<Result>>>();
		private SpeciesClassControlTable _speciesClasses;

		public class TreatmentUnitEventArgs : EventArgs
		{
			public TreatmentUnitEventArgs(TreatmentUnit treatmentUnit, List<Result> results)
			{
				TreatmentUnit = treatmentUnit;
				Results = results;
			}

			public TreatmentUnit TreatmentUnit { get; }
			public List<Result> Results { get; }
		}

		public TreatmentUnit TreatmentUnit { get; private set; }
		public RegionalSettings Settings { get; } = new RegionalSettings();

		/// <summary>
		/// Raised after every step, and when another unit is chosen.
		/// </summary>
		public event EventHandler<TreatmentUnitEventArgs> TreatmentUnitChanged;
		public event EventHandler TreatmentUnitReplaced;

		/// <summary>
		/// The result classes of the periods. No result is kept per tree, so includeTrees adds none.
		/// </summary>
		public ICollection<Type> GetExpectedResultTypes(bool includeTrees) => ResultTypes;

		/// <summary>
		/// Takes a copy of the project's unit (none for null) at period 0, with the planning horizon of
		/// the project's analysis area.
		/// </summary>
		public void SetTreatmentUnit(TreatmentUnit original, Project project)
		{
			_history.Clear();
			TreatmentUnit = null;
			if (original != null)
			{
				_speciesClasses = (SpeciesClassControlTable)ControlCategory.GetDefault(project, ControlCategoryType.DECIDUOUS).GetControlTable(typeof(SpeciesClassControlTable), true);
				int periods = AnalysisArea.Of(project).MaxPeriods;
				TreatmentUnit = new TreatmentUnit { Id = original.Id, Hectares = original.Hectares, OriginalTreatmentUnitGuid = original.OriginalTreatmentUnitGuid, Trees = copy(original.Trees), PlanningHorizon = periods };
				TreatmentUnit.IncreaseMaxPeriod(periods);
				TreatmentUnit.Results.Add(standResult(0));
			}
			TreatmentUnitReplaced?.Invoke(this, EventArgs.Empty);
			changed();
		}

		/// <summary>
		/// Grows the unit one period; false (and nothing done) at the end of its planning horizon.
		/// </summary>
		public bool NextPeriod()
		{
			var unit = TreatmentUnit;
			if (unit == null || unit.CurrentPeriod + 1 >= unit.PlanningHorizon)
				return false;
			remember();
			unit.Trees = RegionalSimulator.Grow(unit, Settings.PeriodLength, Settings.GrowthRate / 100).Trees;
			unit.Results.Add(standResult(unit.CurrentPeriod + 1));
			changed();
			return true;
		}

		/// <summary>
		/// Thins the unit in its current period, removing the share (a fraction) of every tree class's stems.
		/// </summary>
		public void Thin(double share)
		{
			var unit = TreatmentUnit;
			if (unit == null)
				return;
			remember();
			double stems = unit.Trees.Sum(t => t.Stems), volume = KeyFigures.Volume(unit);
			RegionalSimulator.Thin(unit, 1 - share);
			var thinning = new ThinningData { Share = share * 100, RemovedStems = stems - unit.Trees.Sum(t => t.Stems), RemovedVolume = volume - KeyFigures.Volume(unit) };
			var result = unit.Results[unit.CurrentPeriod].Copy(t => true);
			result.Set(TreatmentUnitResultType.TREATMENT, result.Treatment(typeof(ThinningData)).Concat(new object[] { thinning }).ToArray());
			result.Set(TreatmentUnitResultType.AFTER_TREATMENT, standData());
			result.Trees = copy(unit.Trees);
			unit.Results[unit.CurrentPeriod] = result;
			changed();
		}

		/// <summary>
		/// Undoes the last step; false when there is none.
		/// </summary>
		public bool Back()
		{
			if (TreatmentUnit == null || _history.Count == 0)
				return false;
			var step = _history.Pop();
			TreatmentUnit.Trees = step.Item1;
			TreatmentUnit.Results.Clear();
			TreatmentUnit.Results.AddRange(step.Item2);
			changed();
			return true;
		}

		/// <summary>
		/// Applies a treatment program from the current period on: grows the unit to each thinning's
		/// period and thins it there.
		/// </summary>
		public void ApplyTreatmentProgram(IEnumerable<TreatmentData> program)
		{
			foreach (var treatment in program.OrderBy(t => t.Period))
			{
				while (TreatmentUnit.CurrentPeriod < treatment.Period && NextPeriod())
				{
				}
				if (TreatmentUnit.CurrentPeriod == treatment.Period)
					Thin(treatment.Share);
			}
		}

		/// <summary>
		/// Saves the unit's periods as a simulation in the project's results: per period and species the
		/// volume after the thinnings and the volume they removed (m³/ha), and the thinnings.
		/// </summary>
		public Simulation SaveSimulation(Project project)
		{
			var unit = TreatmentUnit;
			var store = project.GetItem<ResultStore>();
			if (store == null)
				project.AddItem(store = new ResultStore());
			var simulation = new Simulation { Name = $"{unit.Description} {store.Simulations.Count + 1}", ResultType = ResultType.tResultSimulation, PeriodLength = Settings.PeriodLength, TreatmentUnitGuid = unit.OriginalTreatmentUnitGuid };
			foreach (var result in unit.Results)
			{
				var before = (StandData)result.Before(typeof(StandData))[0];
				var after = (StandData)result.After(typeof(StandData)).FirstOrDefault() ?? before;
				foreach (var species in before.VolumePerSpecies.Species)
					simulation.Results.Add(new PeriodResult { TreatmentUnitId = unit.Id, Period = result.Period, SpeciesGroup = species, Volume = after.VolumePerSpecies[species].Value, Harvest = before.VolumePerSpecies[species].Value - after.VolumePerSpecies[species].Value });
				foreach (ThinningData thinning in result.Treatment(typeof(ThinningData)))
					simulation.Treatments.Add(new TreatmentData { Period = result.Period, Share = thinning.Share / 100 });
			}
			store.Simulations.Add(simulation);
			project.NotifyChanged(store, nameof(ResultStore.Simulations));
			return simulation;
		}

		private object[] standData()
		{
			var stand = new StandData(TreatmentUnit.Trees);
			return new object[] { stand, new SpeciesClassData(stand.VolumePerSpecies, _speciesClasses) };
		}

		private Result standResult(int period)
		{
			var result = new Result(TreatmentUnit, period) { Trees = copy(TreatmentUnit.Trees) };
			result.Set(TreatmentUnitResultType.BEFORE_TREATMENT, standData());
			return result;
		}

		private void remember() => _history.Push(Tuple.Create(copy(TreatmentUnit.Trees), TreatmentUnit.Results.ToList()));

		private static List<Tree> copy(IEnumerable<Tree> trees) =>
			trees.Select(t => new Tree { SpeciesGroup = t.SpeciesGroup, Stems = t.Stems, Diameter = t.Diameter, Height = t.Height, Age = t.Age }).ToList();

		private void changed() =>
			TreatmentUnitChanged?.Invoke(this, new TreatmentUnitEventArgs(TreatmentUnit, TreatmentUnit?.CopyResults(ResultTypes)));
	}
}
