using System;
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.PluginHandling;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	/// <summary>
	/// A table of control settings (a model's parameters) kept per project.
	/// </summary>
	public interface IControlTable
	{
	}

	/// <summary>
	/// The registry of control-table types the projects hold.
	/// </summary>
	public static class ControlTableManager
	{
		private static readonly List<Type> _types = new List<Type>();

		public static IReadOnlyList<Type> ControlTableTypes => _types;

		/// <summary>
		/// Registers every control table of the plug-in assemblies.
		/// </summary>
		public static void LoadControlTables()
		{
			foreach (var type in PluginLoader.GetPluginAssemblies().SelectMany(PluginLoader.GetTypes))
				if (typeof(IControlTable).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
					AddControlTable(type);
		}

		public static void AddControlTable(Type type)
		{
			if (!_types.Contains(type))
				_types.Add(type);
		}
	}
}
