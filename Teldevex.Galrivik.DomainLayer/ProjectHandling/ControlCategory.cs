using System;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	/// <summary>
	/// A control category of a project. The project holds one control table of each type, which
	/// serves all its categories.
	/// </summary>
	public class ControlCategory
	{
		private readonly Project _project;

		private ControlCategory(Project project) => _project = project;

		public static ControlCategory GetDefault(Project project, ControlCategoryType type) => new ControlCategory(project);

		/// <summary>
		/// The project's control table of that type; with create, one is added when it has none.
		/// </summary>
		public object GetControlTable(Type type, bool create)
		{
			object table = _project.GetItem(type);
			if (table == null && create)
			{
				if (type == typeof(SpeciesClassControlTable))
					return SpeciesClassControlTable.Of(_project);
				_project.AddItem(table = Activator.CreateInstance(type));
			}
			return table;
		}
	}
}
