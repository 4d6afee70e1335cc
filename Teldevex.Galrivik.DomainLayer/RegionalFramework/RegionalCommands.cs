// Stand-in: the regional simulation subsystems (stand growth and treatment, the regional simulation, Monte
// Carlo, start-year growth, the habitat model and buffer zones), each by the simplest rule that fits its name.
using System;
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.StandReports;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework
{
	public static class RegionalSimulator
	{
		public const string NoAreaMessage = "No treatment units in the analysis area.";

		/// <summary>
		/// Growth: diameter and height grow by rate (a fraction) a year, age by the years.
		/// </summary>
		public static TreatmentUnit Grow(TreatmentUnit unit, int years, double rate)
		{
			double f = Math.Pow(1 + rate, years);
			return new TreatmentUnit
			{
				Id = unit.Id,
				Hectares = unit.Hectares,
				Trees = unit.Trees.Select(t => new Tree { SpeciesGroup = t.SpeciesGroup, Stems = t.Stems, Diameter = t.Diameter * f, Height = t.Height * f, Age = t.Age + years }).ToList()
			};
		}

		/// <summary>
		/// Thinning: every tree class keeps the same share (keep, a fraction) of its stems.
		/// </summary>
		public static void Thin(TreatmentUnit unit, double keep)
		{
			foreach (var tree in unit.Trees)
				tree.Stems *= keep;
		}

		/// <summary>
		/// Simulates each unit over the settings' periods: it grows for a period, then a unit past the
		/// harvest volume is thinned (every tree class by the same share) down to it.
		/// </summary>
		public static Simulation Simulate(IList<TreatmentUnit> units, RegionalSettings settings, double rate, int startYear, UpdateStatus updateStatus)
		{
			var simulation = new Simulation { ResultType = ResultType.tResultSimulation, StartYear = startYear, PeriodLength = settings.PeriodLength };
			for (int i = 0; i < units.Count; i++)
			{
				var unit = units[i];
				record(simulation, unit, 0, 1);
				for (int period = 1; period <= settings.Periods; period++)
				{
					unit = Grow(unit, settings.PeriodLength, rate);
					double volume = KeyFigures.Volume(unit);
					double keep = volume > settings.HarvestVolume ? settings.HarvestVolume / volume : 1;
					record(simulation, unit, period, keep);
					Thin(unit, keep);
				}
				updateStatus?.Invoke($"Simulated {unit.Id} ({i + 1} of {units.Count})", (i + 1) * 100 / units.Count);
			}
			return simulation;
		}

		private static void record(Simulation simulation, TreatmentUnit unit, int period, double keep)
		{
			foreach (var species in unit.Trees.GroupBy(t => t.SpeciesGroup))
			{
				double volume = species.Sum(KeyFigures.Volume);
				simulation.Results.Add(new PeriodResult { TreatmentUnitId = unit.Id, Period = period, SpeciesGroup = species.Key, Volume = volume * keep, Harvest = volume * (1 - keep) });
			}
		}

		/// <summary>
		/// The total volume (m³) of the simulated units per period.
		/// </summary>
		public static double[] TotalVolumes(Simulation simulation, IEnumerable<TreatmentUnit> units)
		{
			var hectares = units.ToDictionary(u => u.Id, u => u.Hectares);
			return simulation.Results.GroupBy(r => r.Period).OrderBy(g => g.Key)
				.Select(g => g.Sum(r => r.Volume * (hectares.TryGetValue(r.TreatmentUnitId, out double ha) ? ha : 0))).ToArray();
		}

		/// <summary>
		/// Monte Carlo: repeats the simulation with a growth rate drawn at random within the
		/// settings' variation around the rate, and gives the spread of the total volume per period.
		/// </summary>
		public static MonteCarloResult MonteCarlo(IList<TreatmentUnit> units, RegionalSettings settings, int seed, UpdateStatus updateStatus)
		{
			var random = new Random(seed);
			double rate = settings.GrowthRate / 100;
			var runs = new List<double[]>();
			for (int run = 1; run <= settings.MonteCarloRuns; run++)
			{
				double r = rate * (1 + settings.GrowthVariation / 100 * (2 * random.NextDouble() - 1));
				runs.Add(TotalVolumes(Simulate(units, settings, r, 0, null), units));
				updateStatus?.Invoke($"Monte Carlo run {run} of {settings.MonteCarloRuns}", run * 100 / settings.MonteCarloRuns);
			}
			var result = new MonteCarloResult { Runs = runs.Count, Seed = seed };
			for (int p = 0; runs.Count > 0 && p < runs[0].Length; p++)
			{
				var v = runs.Select(x => x[p]).ToList();
				double mean = v.Average();
				result.Periods.Add(new MonteCarloPeriod { Period = p, Mean = mean, StdDev = Math.Sqrt(v.Sum(x => (x - mean) * (x - mean)) / v.Count), Min = v.Min(), Max = v.Max() });
			}
			return result;
		}

		/// <summary>
		/// Habitat value: the unit's broadleaf share of volume times its volume per hectare at the end
		/// of the last simulation (its present volume without one).
		/// </summary>
		public static double HabitatValue(TreatmentUnit unit, Simulation simulation)
		{
			double volume = KeyFigures.Volume(unit);
			double broadleaf = unit.Trees.Where(t => t.SpeciesGroup >= SpeciesGroupCode.Birch).Sum(KeyFigures.Volume);
			var results = simulation?.Results.Where(r => r.TreatmentUnitId == unit.Id).ToList();
			double final = results?.Count > 0 ? results.Where(r => r.Period == results.Max(x => x.Period)).Sum(r => r.Volume) : volume;
			return volume > 0 ? broadleaf / volume * final : 0;
		}

		/// <summary>
		/// Buffer zone: the hectares within width metres of the edge of the unit, taken as a square.
		/// </summary>
		public static double BufferZone(TreatmentUnit unit, double width)
		{
			double inner = Math.Max(0, Math.Sqrt(unit.Hectares * 10000) - 2 * width);
			return unit.Hectares - inner * inner / 10000;
		}

		internal static Project ActiveProject => Service<IProjectService>.Get().ActiveProject as Project;

		/// <summary>
		/// The analysis area's units, or null (reported) when it has none.
		/// </summary>
		internal static List<TreatmentUnit> AreaUnits(Project project, UpdateStatus updateStatus)
		{
			var units = project == null ? new List<TreatmentUnit>() : Service<InitialStateManager>.Get().TreatmentUnits.ToList();
			if (units.Count > 0)
				return units;
			updateStatus?.Invoke(NoAreaMessage, 0);
			return null;
		}

		internal static void Replace<T>(Project project, T item)
		{
			var old = project.GetItem<T>();
			if (old != null)
				project.RemoveItem(old);
			project.AddItem(item);
		}
	}

	public class RegionalSimulationCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public RegionalSimulationCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
			var project = RegionalSimulator.ActiveProject;
			var units = RegionalSimulator.AreaUnits(project, _updateStatus);
			if (units == null)
				return;
			var settings = RegionalSettings.Of(project);
			var manager = Service<InitialStateManager>.Get();
			var simulation = RegionalSimulator.Simulate(units, settings, settings.GrowthRate / 100, manager.Year, _updateStatus);
			var store = project.GetItem<ResultStore>();
			if (store == null)
				project.AddItem(store = new ResultStore());
			simulation.Name = "Simulation " + (store.Simulations.Count + 1);
			store.Simulations.Add(simulation);
			project.NotifyChanged(store, nameof(ResultStore.Simulations));
			_updateStatus?.Invoke($"{simulation.Name}: {units.Count} treatment units over {settings.Periods} periods", 100);
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo
{
	public class RegionalMonteCarloCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public RegionalMonteCarloCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
			var project = RegionalSimulator.ActiveProject;
			var units = RegionalSimulator.AreaUnits(project, _updateStatus);
			if (units == null)
				return;
			var settings = RegionalSettings.Of(project);
			int seed = settings.MonteCarloSeed != 0 ? settings.MonteCarloSeed : Environment.TickCount;
			RegionalSimulator.Replace(project, RegionalSimulator.MonteCarlo(units, settings, seed, _updateStatus));
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.StartYearManagement.UI
{
	public class GrowToStartYearCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public GrowToStartYearCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
			var project = RegionalSimulator.ActiveProject;
			var forest = project?.GetItem<ForestData>();
			if (forest == null)
				return;
			var settings = RegionalSettings.Of(project);
			int years = settings.StartYear - settings.InventoryYear;
			if (years <= 0)
			{
				_updateStatus?.Invoke($"The start year {settings.StartYear} is not after the inventory year {settings.InventoryYear}.", 0);
				return;
			}
			RegionalSimulator.Replace(project, new StartYearSimulation
			{
				Year = settings.StartYear,
				TreatmentUnits = forest.TreatmentUnits.Select(u => RegionalSimulator.Grow(u, years, settings.GrowthRate / 100)).ToList()
			});
			_updateStatus?.Invoke($"Grew the forest {years} years to {settings.StartYear}", 100);
		}
	}

	public class RemoveStartYearSimulationCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public RemoveStartYearSimulationCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
			var project = RegionalSimulator.ActiveProject;
			var grown = project?.GetItem<StartYearSimulation>();
			if (grown == null)
				return;
			project.RemoveItem(grown);
			_updateStatus?.Invoke("Removed the start-year simulation", 100);
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.HabitatModel
{
	using RegionalFramework;

	public class RunHabitatModelCommand : CommandBase
	{
		public override void Do()
		{
			var project = RegionalSimulator.ActiveProject;
			var units = RegionalSimulator.AreaUnits(project, null);
			if (units == null)
				return;
			var simulation = project.GetItem<ResultStore>()?.Simulations.LastOrDefault();
			RegionalSimulator.Replace(project, new HabitatResult
			{
				Values = units.Select(u => new RegionalFramework.UnitValue { TreatmentUnitId = u.Id, Value = RegionalSimulator.HabitatValue(u, simulation) }).ToList()
			});
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.ProductionModel
{
	public class ProductionModelControlTable : ProjectHandling.IControlTable
	{
	}
}

namespace Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling
{
	public static class ModelManager
	{
	}
}
