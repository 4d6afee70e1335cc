using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.DomainLayer.Localization;

namespace Teldevex.Galrivik.DomainLayer.Applications
{
	/// <summary>
	/// Startup and shutdown steps shared by the applications.
	/// </summary>
	public static class ProgramBase
	{
		public const string CultureKey = "Culture";

		/// <summary>
		/// The project file named on the command line, until the main form takes it.
		/// </summary>
		public static string ProjectToLoad { get; private set; }

		/// <summary>
		/// Uses the culture named in the configuration (key Culture), if any.
		/// </summary>
		public static void LoadCulture()
		{
			string name = Configuration.Instance[CultureKey];
			if (!string.IsNullOrEmpty(name))
				CultureManager.Load(name);
		}

		public static void UnloadCulture() => CultureManager.Unload();

		/// <summary>
		/// Puts the native libraries' folder for this process (dll/x64 or dll/x86 beside the
		/// program) on the PATH.
		/// </summary>
		public static void PreparePlatformDependentLibraries()
		{
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dll", Environment.Is64BitProcess ? "x64" : "x86");
			Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + Path.PathSeparator + dir);
		}

		/// <summary>
		/// Remembers the first argument that names an existing file, for the main form to open.
		/// From here on an exception that a UI event leaves unhandled is shown in the error dialog
		/// and the program goes on, as on .NET Framework under Windows.
		/// </summary>
		public static void PrimeProjectToLoadAfterApplicationStartup(string[] args)
		{
			ProjectToLoad = Array.Find(args, File.Exists);
			Application.ThreadException -= showThreadException;
			Application.ThreadException += showThreadException;
		}

		private static void showThreadException(object sender, ThreadExceptionEventArgs e)
		{
			using (var dialog = new ErrorDialog(e.Exception, false))
				dialog.ShowDialog();
		}

		public static string TakeProjectToLoad()
		{
			string fileName = ProjectToLoad;
			ProjectToLoad = null;
			return fileName;
		}
	}
}
