/*
 * Gives projects a result store holding the required tables by handling the project service's
 * created and opened events, which Activate subscribes to and Deactivate unsubscribes from. Tables
 * added later reach only stores of projects created or opened afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;

namespace Teldevex.Galrivik.DomainLayer.ResultHandling
{
	public interface IResultService
	{
		/// <summary>
		/// New projects get a result store.
		/// </summary>
		bool IncludeInNewProjects { get; set; }

		/// <summary>
		/// Opened projects without a result store get one.
		/// </summary>
		bool AddToProjectsWhenMissing { get; set; }

		/// <summary>
		/// Tables every result store must hold.
		/// </summary>
		void AddRequiredResultsTables(IEnumerable<string> tables);
	}

	public class ResultService : IResultService, IService
	{
		private readonly List<string> _requiredTables = new List<string>();

		public bool IncludeInNewProjects { get; set; }
		public bool AddToProjectsWhenMissing { get; set; }

		/// <summary>
		/// Except drops names already held and repeats in the input, and ToList fixes the added set
		/// before AddRange changes the list: holding {A}, given {A, B, B}, only B is added.
		/// </summary>
		public void AddRequiredResultsTables(IEnumerable<string> tables) =>
			_requiredTables.AddRange(tables.Except(_requiredTables).ToList());

		public void Activate()
		{
			var projects = Service<ProjectService>.Get();
			projects.ProjectCreated += projectCreated;
			projects.ProjectOpened += projectOpened;
		}

		public void Deactivate()
		{
			var projects = Service<ProjectService>.Get();
			projects.ProjectCreated -= projectCreated;
			projects.ProjectOpened -= projectOpened;
		}

		private void projectCreated(object sender, ProjectEventArgs e) => addStore(e.Project, IncludeInNewProjects);

		private void projectOpened(object sender, ProjectEventArgs e) => addStore(e.Project, AddToProjectsWhenMissing);

		private void addStore(Project project, bool addWhenMissing)
		{
			var store = project.GetItem<ResultStore>();
			if (store == null && addWhenMissing)
				project.AddItem(store = new ResultStore());
			// An existing store is topped up even when the flag is false; with no store the
			// null-conditional skips the whole call.
			store?.Tables.AddRange(_requiredTables.Except(store.Tables).ToList());
		}
	}
}
