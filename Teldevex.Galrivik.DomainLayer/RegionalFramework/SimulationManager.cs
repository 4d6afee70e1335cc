namespace Teldevex.Galrivik.DomainLayer.RegionalFramework
{
	/// <summary>
	/// The regional simulation.
	/// </summary>
	public class SimulationManager
	{
		/// <summary>
		/// The forest tables the simulation reads.
		/// </summary>
		public static string[] RequiredTables => new[] { "unit", "tree" };

		/// <summary>
		/// The result tables the simulation writes.
		/// </summary>
		public static string[] RequiredResultTables() => new[] { "Result", "Result_TreatmentData" };
	}
}
