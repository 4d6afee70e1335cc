using System.ComponentModel;
using System.IO;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;

namespace Teldevex.Galrivik.BaseLayer.AppSettings
{
	/// <summary>
	/// Where the web database is: the user's configuration keys ServerSettings.DatabaseAddress (by
	/// default the folder PlanEvalWeb beside the configuration file) and ServerSettings.DatabaseName
	/// (by default PlanEval).
	/// </summary>
	public class ServerSettings : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public string DatabaseAddress
		{
			get => Configuration.Instance["ServerSettings." + nameof(DatabaseAddress)]
				?? Path.Combine(Path.GetDirectoryName(Configuration.Instance.FilePath), "PlanEvalWeb");
			set => set(nameof(DatabaseAddress), value);
		}

		public string DatabaseName
		{
			get => Configuration.Instance["ServerSettings." + nameof(DatabaseName)] ?? "PlanEval";
			set => set(nameof(DatabaseName), value);
		}

		public string GetConnectionString() => $"Data Source={DatabaseAddress};Initial Catalog={DatabaseName}";

		private void set(string name, string value)
		{
			Configuration.Instance["ServerSettings." + name] = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
