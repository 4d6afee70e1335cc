using System;
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.Projects;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	/// <summary>
	/// The project item types that a new project takes from a template project.
	/// </summary>
	public static class TemplateManager
	{
		private static readonly Dictionary<Type, Tuple<string, Func<object, object>>> _types = new Dictionary<Type, Tuple<string, Func<object, object>>>();

		/// <param name="displayName">Its name on the template page; null gives the type's name.</param>
		/// <param name="copy">Makes the new project's item from the template's; null takes the template's item as read.</param>
		public static void AddType(Type itemType, string displayName, Func<object, object> copy) =>
			_types[itemType] = Tuple.Create(displayName ?? itemType.Name, copy);

		public static IEnumerable<string> DisplayNames => _types.Values.Select(t => t.Item1);

		/// <summary>
		/// Puts the template's items of the registered types into the project, in place of its own.
		/// </summary>
		public static void CopyItems(IProject template, IProject project)
		{
			foreach (var type in _types)
			{
				var item = template.GetItem(type.Key);
				if (item == null)
					continue;
				var old = project.GetItem(type.Key);
				if (old != null)
					project.RemoveItem(old);
				item = type.Value.Item2?.Invoke(item) ?? item;
				(item as ITemplateItem)?.TakenFromTemplate();
				project.AddItem(item);
			}
		}
	}

	/// <summary>
	/// A project item that a new project can take from a template; it then drops what belongs to
	/// the template project alone.
	/// </summary>
	public interface ITemplateItem
	{
		void TakenFromTemplate();
	}
}
