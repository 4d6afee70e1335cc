/*
 * Commands run through Do; CommandManager runs each one at once and keeps nothing to undo or redo.
 */
namespace Teldevex.Galrivik.BaseLayer.CommandHandling
{
	public interface ICommand
	{
		void Do();
	}

	public abstract class CommandBase : ICommand
	{
		public abstract void Do();
	}
}

namespace Teldevex.Galrivik.BaseLayer.CommandHandling
{
	public class CommandManager
	{
		public void ExecuteCommand(ICommand command) => command.Do();
	}
}
