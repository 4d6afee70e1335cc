namespace Teldevex.Galrivik.BaseLayer.ProgressHandling
{
	/// <summary>
	/// Reports what a long task is doing; percent runs from 0 to 100.
	/// </summary>
	public delegate void UpdateStatus(string message, int percent);
}

namespace Teldevex.Galrivik.BaseLayer.ProgressHandling
{
	/// <summary>
	/// A long task that ProgressForm runs and shows.
	/// </summary>
	public interface IProgressWorker
	{
		string Title { get; }
		void Run(UpdateStatus updateStatus);
	}
}
