/*
 * Creates, loads and activates projects, announcing each step by event. NewProject raises
 * ProjectCreated without activating the project. OpenProject raises ProjectOpened before
 * SetActiveProject, so handlers can add their items before ActiveProjectChanged listeners see the
 * project.
 */
using System;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	public class ProjectEventArgs : EventArgs
	{
		public ProjectEventArgs(Project project) => Project = project;
		public Project Project { get; }
	}

	/// <summary>
	/// Makes, opens and activates projects. Other services add their items to a project when it
	/// is created or opened.
	/// </summary>
	public class ProjectService : IProjectService, IService
	{
		public IProject ActiveProject { get; private set; }

		public event EventHandler ActiveProjectChanged;
		public event EventHandler<ProjectEventArgs> ProjectCreated;
		public event EventHandler<ProjectEventArgs> ProjectOpened;

		public Project NewProject(string name)
		{
			var project = new Project { Name = name };
			// The new project is not made active here; the wizard's Finish does that through
			// SetActiveProject.
			ProjectCreated?.Invoke(this, new ProjectEventArgs(project));
			return project;
		}

		public Project OpenProject(string fileName)
		{
			var project = Project.Load(fileName);
			ProjectOpened?.Invoke(this, new ProjectEventArgs(project));
			SetActiveProject(project);
			return project;
		}

		public void SetActiveProject(IProject project)
		{
			ActiveProject = project;
			ActiveProjectChanged?.Invoke(this, EventArgs.Empty);
		}

		public void Activate()
		{
		}

		/// <summary>
		/// Clears the active project without raising ActiveProjectChanged.
		/// </summary>
		public void Deactivate() => ActiveProject = null;
	}
}
