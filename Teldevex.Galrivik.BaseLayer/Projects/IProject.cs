using System;
using System.Collections;

namespace Teldevex.Galrivik.BaseLayer.Projects
{
	/// <summary>
	/// A project: a named container of items (forest, results, settings, ...) saved to one file.
	/// </summary>
	public interface IProject
	{
		string Name { get; }
		string FileName { get; }
		object GetItem(Type type);
		T GetItem<T>();
		IEnumerable GetItems(Type type);
		void AddItem(object item);
		void RemoveItem(object item);
	}

	/// <summary>
	/// A project item that needs its project; AddItem sets it.
	/// </summary>
	public interface IProjectItem
	{
		IProject Project { get; set; }
	}

	public interface IProjectService
	{
		IProject ActiveProject { get; }
		event EventHandler ActiveProjectChanged;
		void SetActiveProject(IProject project);
	}
}
