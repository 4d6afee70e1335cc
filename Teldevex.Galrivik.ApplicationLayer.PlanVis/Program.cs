/*
 * Starts the desktop application: sets up logging and WinForms rendering, loads control tables,
 * services and plugin types, and flags the forest and result services for new projects. It then
 * activates services, loads culture and platform libraries, and primes a project from the
 * command-line arguments before running the main form.
 */
using Teldevex.Galrivik.DomainLayer.Import.GIS;
using System;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.DomainLayer.Applications;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.UI;
using log4net;
using Teldevex.Galrivik.BaseLayer.Projects;
namespace Teldevex.Galrivik.ApplicationLayer.PlanVis
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            // Must run before any window is created, which is why it comes ahead of all other
            // setup.
            Application.SetCompatibleTextRenderingDefault(false);

            ControlTableManager.LoadControlTables();

            ServiceManager.Instance.LoadServices();
            PluginLoader.GeneratePluginTypesDict();

            ServiceManager.Instance.GetService<IForestService>().IncludeInNewProjects = true;

            // The result service is also added to existing projects that lack it, not only to new
            // ones.
            var resultService = ServiceManager.Instance.GetService<IResultService>();
            resultService.IncludeInNewProjects = true;
            resultService.AddToProjectsWhenMissing = true;

            ServiceManager.Instance.ActivateServices();
            ProgramBase.LoadCulture();
			ProgramBase.PreparePlatformDependentLibraries();
			ProgramBase.PrimeProjectToLoadAfterApplicationStartup(args);
            
            Application.Run(new MainForm());
            // Reached only after the main form closes; configuration is saved before services are
            // deactivated and culture unloaded.
            Configuration.Instance.Save();
            ServiceManager.Instance.DeactivateServices();
            ProgramBase.UnloadCulture();
        }
    }
}
