/*
 * Adds an empty ForestData to each project created while the service is active, when
 * IncludeInNewProjects is set.
 */
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;

namespace Teldevex.Galrivik.DomainLayer.Forest
{
	public interface IForestService
	{
		/// <summary>
		/// New projects get an (empty) forest.
		/// </summary>
		bool IncludeInNewProjects { get; set; }
	}

	public class ForestService : IForestService, IService
	{
		public bool IncludeInNewProjects { get; set; }

		public void Activate() => Service<ProjectService>.Get().ProjectCreated += projectCreated;

		public void Deactivate() => Service<ProjectService>.Get().ProjectCreated -= projectCreated;

		private void projectCreated(object sender, ProjectEventArgs e)
		{
			// The GetItem check leaves a project that already holds a ForestData with that one, so
			// no second forest is added.
			if (IncludeInNewProjects && e.Project.GetItem<ForestData>() == null)
				e.Project.AddItem(new ForestData());
		}
	}
}
