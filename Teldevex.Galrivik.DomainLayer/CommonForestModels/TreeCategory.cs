namespace Teldevex.Galrivik.DomainLayer.CommonForestModels
{
	/// <summary>
	/// What a tree record is in a period; the categories of living trees come before STUB.
	/// </summary>
	public enum TreeCategory
	{
		Living,
		/// <summary>
		/// The stump of a harvested tree.
		/// </summary>
		STUB
	}
}
