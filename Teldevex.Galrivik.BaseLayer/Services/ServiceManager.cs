using System;
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.BaseLayer.PluginHandling;

namespace Teldevex.Galrivik.BaseLayer.Services
{
	/// <summary>
	/// A service that ServiceManager.LoadServices finds and creates (a class with a parameterless
	/// constructor in a plug-in assembly).
	/// </summary>
	public interface IService
	{
		void Activate();
		void Deactivate();
	}

	/// <summary>
	/// The application's service locator.
	/// </summary>
	public class ServiceManager
	{
		private readonly List<object> _services = new List<object>();

		public static ServiceManager Instance { get; } = new ServiceManager();

		/// <summary>
		/// Creates one instance of every IService class in the plug-in assemblies, replacing the
		/// services loaded before.
		/// </summary>
		public void LoadServices()
		{
			_services.Clear();
			foreach (var type in PluginLoader.GetPluginAssemblies().SelectMany(PluginLoader.GetTypes))
				if (typeof(IService).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
					_services.Add(Activator.CreateInstance(type));
		}

		public T GetService<T>()
		{
			var service = _services.OfType<T>().FirstOrDefault();
			if (service == null)
				throw new InvalidOperationException($"No service {typeof(T).Name} is loaded.");
			return service;
		}

		/// <summary>
		/// Adds a service that is not found by LoadServices.
		/// </summary>
		public void AddService(object service) => _services.Add(service);

		public bool IsServiceLoaded<T>() => _services.OfType<T>().Any();

		public void ActivateServices()
		{
			foreach (var service in _services.OfType<IService>())
				service.Activate();
		}

		public void DeactivateServices()
		{
			foreach (var service in _services.OfType<IService>().Reverse())
				service.Deactivate();
		}
	}

	public static class Service<T>
	{
		public static T Get() => ServiceManager.Instance.GetService<T>();
	}
}
