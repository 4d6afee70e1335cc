/*
 * Starts the PlanBeslut application. It configures logging and WinForms text rendering, then loads
 * the control tables, services and plugin types. It marks forest and result data for inclusion in
 * new projects before activating the services. It then loads the culture and platform libraries,
 * primes the project named in args, and runs MainForm. Once the window closes, it saves the
 * configuration, deactivates the services and unloads the culture.
 */
using System;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Applications;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling;

namespace Teldevex.Galrivik.ApplicationLayer.PlanBeslut
{
	static class Program
	{
		/// <summary>
		/// The main entry point: the services, the culture and the project named on the command line,
		/// then the main window.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			log4net.Config.XmlConfigurator.Configure();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			ControlTableManager.LoadControlTables();
			ServiceManager.Instance.LoadServices();
			PluginLoader.GeneratePluginTypesDict();
			ServiceManager.Instance.GetService<IForestService>().IncludeInNewProjects = true;
			var resultService = ServiceManager.Instance.GetService<IResultService>();
			resultService.IncludeInNewProjects = true;
			resultService.AddToProjectsWhenMissing = true;
			ServiceManager.Instance.ActivateServices();

			ProgramBase.LoadCulture();
			ProgramBase.PreparePlatformDependentLibraries();
			ProgramBase.PrimeProjectToLoadAfterApplicationStartup(args);

			Application.Run(new MainForm());

			// Runs only after Application.Run returns, which is when the main window has closed.
			Configuration.Instance.Save();
			ServiceManager.Instance.DeactivateServices();
			ProgramBase.UnloadCulture();
		}
	}
}
