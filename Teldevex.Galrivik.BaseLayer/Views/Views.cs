namespace Teldevex.Galrivik.BaseLayer.Views
{
	/// <summary>
	/// Holds the namespace that PlanBeslut's MainForm imports; nothing in it is used yet.
	/// </summary>
	internal static class Views
	{
	}
}
