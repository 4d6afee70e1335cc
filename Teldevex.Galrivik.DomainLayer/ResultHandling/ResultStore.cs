using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.RegionalFramework;
using Teldevex.Galrivik.DomainLayer.TreatmentModel;

namespace Teldevex.Galrivik.DomainLayer.ResultHandling
{
	public enum ResultType
	{
		tResultSimulation
	}

	/// <summary>
	/// A project's results: its simulations, and the result tables it holds.
	/// </summary>
	public class ResultStore
	{
		public List<string> Tables { get; set; } = new List<string>();
		public List<Simulation> Simulations { get; set; } = new List<Simulation>();
	}

	public class Simulation
	{
		[XmlAttribute] public Guid SimulationGuid { get; set; } = Guid.NewGuid();
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public ResultType ResultType { get; set; }
		[XmlAttribute] public int StartYear { get; set; }
		[XmlAttribute] public int PeriodLength { get; set; }
		public List<PeriodResult> Results { get; set; } = new List<PeriodResult>();

		/// <summary>
		/// A stand simulation's treatment unit (OriginalTreatmentUnitGuid), and its treatments.
		/// </summary>
		[XmlAttribute] public Guid TreatmentUnitGuid { get; set; }
		public List<TreatmentData> Treatments { get; set; } = new List<TreatmentData>();

		/// <summary>
		/// The simulated treatment unit: one row, its guid in the column TREATMENTUNITGUID.
		/// </summary>
		public DataTable GetTreatmentUnitData()
		{
			var table = new DataTable();
			table.Columns.Add("TREATMENTUNITGUID", typeof(Guid));
			table.Rows.Add(TreatmentUnitGuid);
			return table;
		}

		public ResultReader GetResultReader() => new ResultReader(this);
	}

	/// <summary>
	/// A treatment unit's figures of a species group at the end of a period (per hectare); period 0 is the start.
	/// </summary>
	public class PeriodResult
	{
		[XmlAttribute] public string TreatmentUnitId { get; set; }
		[XmlAttribute] public int Period { get; set; }
		[XmlAttribute] public SpeciesGroupCode SpeciesGroup { get; set; }
		[XmlAttribute] public double Volume { get; set; }
		[XmlAttribute] public double Harvest { get; set; }
	}

	public class ResultConfiguration
	{
		public SimulationManager SimulationManager { get; private set; }

		/// <summary>
		/// Null for a project without a result store; SimulationManager is set once the store
		/// holds a simulation.
		/// </summary>
		public static ResultConfiguration GetResultConfiguration(IProject project)
		{
			var store = project?.GetItem<ResultStore>();
			return store == null ? null : new ResultConfiguration { SimulationManager = store.Simulations.Count > 0 ? new SimulationManager() : null };
		}
	}
}
