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
