using Teldevex.Galrivik.ApplicationLayer.Common;

namespace Teldevex.Galrivik.ApplicationLayer
{
	/// <summary>
	/// The applications' main window (ExtendedMainForm) under the name PlanBeslut uses.
	/// </summary>
	public class MainFormBase : ExtendedMainForm
	{
		/// <param name="keepPageControls">A project change leaves the closed pages' controls
		/// undisposed, so that the application can open them again.</param>
		public MainFormBase(bool keepPageControls) : base(keepPageControls)
		{
		}
	}
}
