using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;

namespace Teldevex.Galrivik.DomainLayer.ResultHandling
{
	/// <summary>
	/// Answers SQL over a simulation's result tables, held in an SQLite database:
	/// Result (ResultGuid, SimulationGuid, TreatmentUnitGuid, Period, Volume, Harvest), one row per
	/// period with the volume after its treatments and the harvest (m³/ha), and
	/// Result_TreatmentData (ResultGuid, Share), one row per treatment of a period.
	/// </summary>
	public class ResultReader
	{
		private readonly Simulation _simulation;

		public ResultReader(Simulation simulation) => _simulation = simulation;

		public DataTable GetDataTable(string sql)
		{
			using (var connection = new SqliteConnection("Data Source=:memory:"))
			{
				connection.Open();
				execute(connection, "create table Result (ResultGuid text primary key, SimulationGuid text, TreatmentUnitGuid text, Period integer, Volume real, Harvest real)");
				execute(connection, "create table Result_TreatmentData (ResultGuid text, Share real)");
				foreach (var period in _simulation.Results.GroupBy(r => r.Period))
				{
					string resultGuid = Guid.NewGuid().ToString();
					execute(connection, "insert into Result values (@result, @simulation, @unit, @period, @volume, @harvest)",
						resultGuid, _simulation.SimulationGuid.ToString(), _simulation.TreatmentUnitGuid.ToString(), period.Key, period.Sum(r => r.Volume), period.Sum(r => r.Harvest));
					foreach (var treatment in _simulation.Treatments.Where(t => t.Period == period.Key))
						execute(connection, "insert into Result_TreatmentData values (@result, @share)", resultGuid, treatment.Share);
				}
				var table = new DataTable { Locale = CultureInfo.InvariantCulture };
				using (var command = new SqliteCommand(sql, connection))
				using (var reader = command.ExecuteReader())
					table.Load(reader);
				return table;
			}
		}

		/// <summary>
		/// Runs the statement with the values as its parameters, in the order they appear in it.
		/// </summary>
		private static void execute(SqliteConnection connection, string sql, params object[] values)
		{
			using (var command = new SqliteCommand(sql, connection))
			{
				var names = System.Text.RegularExpressions.Regex.Matches(sql, "@\\w+");
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue(names[i].Value, values[i]);
				command.ExecuteNonQuery();
			}
		}
	}
}
