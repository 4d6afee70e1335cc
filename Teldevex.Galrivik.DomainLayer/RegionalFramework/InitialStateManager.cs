using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework
{
	/// <summary>
	/// The initial state of the active project's analysis area.
	/// </summary>
	public class InitialStateManager : IService
	{
		public IProject Project { get; private set; }
		public AnalysisArea AnalysisArea { get; private set; }

		public void SetProject(IProject project)
		{
			Project = project;
			AnalysisArea = project == null ? null : AnalysisArea.Of(project);
		}

		public void Activate()
		{
		}

		public void Deactivate() => SetProject(null);
	}
}
