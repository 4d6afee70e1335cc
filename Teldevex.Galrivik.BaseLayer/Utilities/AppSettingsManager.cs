/*
 * Gives each settings type one instance, made with its parameterless constructor on first request
 * and cached by type.
 */
using System;
using System.Collections.Generic;

namespace Teldevex.Galrivik.BaseLayer.Utilities.AppHelpers
{
	/// <summary>
	/// One shared instance of each settings class.
	/// </summary>
	public static class AppSettingsManager
	{
		private static readonly Dictionary<Type, object> _settings = new Dictionary<Type, object>();

		public static T Settings<T>() where T : new()
		{
			// Later calls return that same object.
			if (!_settings.TryGetValue(typeof(T), out var settings))
				_settings[typeof(T)] = settings = new T();
			return (T)settings;
		}
	}
}
