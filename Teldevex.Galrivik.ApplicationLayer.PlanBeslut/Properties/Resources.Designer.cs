namespace Teldevex.Galrivik.ApplicationLayer.PlanBeslut.Properties
{
	/// <summary>
	/// The strings of Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager =>
			resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Teldevex.Galrivik.ApplicationLayer.PlanBeslut.Properties.Resources", typeof(Resources).Assembly));

		/// <summary>
		/// Asks whether to change the plans, which clears the weights of the criteria leaves.
		/// </summary>
		internal static string PlanChangeDialogText => ResourceManager.GetString("PlanChangeDialogText");

		internal static string PlanChangeDialogCaption => ResourceManager.GetString("PlanChangeDialogCaption");
	}
}
