namespace Teldevex.Galrivik.DomainLayer.Import.GIS
{
	/// <summary>
	/// Holds the namespace that PlanVis's Program imports; nothing in it is used yet.
	/// </summary>
	internal static class GisImport
	{
	}
}
