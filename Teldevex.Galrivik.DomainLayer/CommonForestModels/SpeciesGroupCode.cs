namespace Teldevex.Galrivik.DomainLayer.CommonForestModels
{
	/// <summary>
	/// Tree species groups; the forest file names them.
	/// </summary>
	public enum SpeciesGroupCode
	{
		Unknown,
		Pine,
		Spruce,
		Birch,
		Oak,
		Beech,
		OtherBroadleaf
	}
}
