using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Teldevex.Galrivik.BaseLayer.ConfigurationHandling
{
	/// <summary>
	/// The user's settings: key=value lines in Teldevex/Galrivik.config in the application data
	/// folder.
	/// </summary>
	public class Configuration
	{
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public static Configuration Instance { get; } = new Configuration(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Teldevex", "Galrivik.config"));

		public Configuration(string filePath)
		{
			FilePath = filePath;
			if (File.Exists(filePath))
				foreach (var line in File.ReadAllLines(filePath))
				{
					int i = line.IndexOf('=');
					if (i > 0)
						_values[line.Substring(0, i)] = line.Substring(i + 1);
				}
		}

		public string FilePath { get; }

		/// <summary>
		/// The value of the key, or null.
		/// </summary>
		public string this[string key]
		{
			get => _values.TryGetValue(key, out var value) ? value : null;
			set => _values[key] = value;
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, _values.Select(kv => kv.Key + "=" + kv.Value));
		}

		/// <summary>
		/// The settings of one part of the application: its keys are stored as "name.key".
		/// </summary>
		public ConfigurationStore GetStore(string name) => new ConfigurationStore(this, name + ".");
	}

	public class ConfigurationStore
	{
		private readonly Configuration _configuration;
		private readonly string _prefix;

		public ConfigurationStore(Configuration configuration, string prefix)
		{
			_configuration = configuration;
			_prefix = prefix;
		}

		public string GetString(string key, string defaultValue) => _configuration[_prefix + key] ?? defaultValue;

		public void SetString(string key, string value) => _configuration[_prefix + key] = value;

		public int GetInt32(string key, int defaultValue) =>
			int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;

		public void SetInt32(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

		public void Save() => _configuration.Save();
	}

	/// <summary>
	/// The control categories of a project; each holds its control tables.
	/// </summary>
	public enum ControlCategoryType
	{
		KeyFigures,
		PredictionUnit,
		DECIDUOUS
	}
}
