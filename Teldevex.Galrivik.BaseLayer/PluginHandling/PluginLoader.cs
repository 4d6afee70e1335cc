using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Teldevex.Galrivik.BaseLayer.PluginHandling
{
	/// <summary>
	/// Finds the plug-in assemblies (Teldevex.Galrivik.*) and maps their type names to types, so
	/// that stored type names (project items) can be resolved.
	/// </summary>
	public static class PluginLoader
	{
		private const string Prefix = "Teldevex.Galrivik";
		private static Dictionary<string, Type> _types = new Dictionary<string, Type>();

		/// <summary>
		/// Loads the Teldevex.Galrivik.*.dll files beside the program and returns every loaded
		/// plug-in assembly.
		/// </summary>
		public static IEnumerable<Assembly> GetPluginAssemblies()
		{
			foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, Prefix + ".*.dll"))
				Assembly.Load(AssemblyName.GetAssemblyName(file));
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith(Prefix)).ToList();
		}

		public static Type[] GetTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null).ToArray();
			}
		}

		public static void GeneratePluginTypesDict()
		{
			_types = GetPluginAssemblies().SelectMany(GetTypes).Where(t => t.IsPublic)
				.GroupBy(t => t.FullName).ToDictionary(g => g.Key, g => g.First());
		}

		/// <summary>
		/// The plug-in type of that full name, or null.
		/// </summary>
		public static Type GetPluginType(string fullName)
		{
			if (_types.Count == 0)
				GeneratePluginTypesDict();
			return _types.TryGetValue(fullName, out var type) ? type : null;
		}
	}
}
