using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.Services;

namespace Teldevex.Galrivik.BaseLayer.EnvironmentHandling
{
	public interface IEnvironmentService
	{
		CommandManager CommandManager { get; }
	}

	/// <summary>
	/// The application's environment: the command manager that runs its commands.
	/// </summary>
	public class EnvironmentService : IEnvironmentService, IService
	{
		public CommandManager CommandManager { get; } = new CommandManager();

		public void Activate()
		{
		}

		public void Deactivate()
		{
		}
	}
}
