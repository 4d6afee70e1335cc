using System;
using Teldevex.Galrivik.DomainLayer.Forest;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram;
using SlimDX.Windows;
using Teldevex.Galrivik.ApplicationLayer.StandVis;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using System.Reflection;
using System.IO;
using Teldevex.Galrivik.DomainLayer.Applications;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis
{
    /// <summary>
    /// The assigned class for showing the main application window
    /// </summary>
    public static class StandVisMain
    {
        /// <summary>
        /// The main method
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // This must run before anything loads native DLLs, because the process PATH is only
            // searched when a library is first loaded.
            SetupMultiArchitectureDLLEnvironment();
            #region Control table management
            try
            {
                ControlTableManager.LoadControlTables();
            }
            catch (Exception e)
            {
                // A type load failure gets its loader messages shown, any other exception its own.
                if (e is System.Reflection.ReflectionTypeLoadException)
                {
                    System.Reflection.ReflectionTypeLoadException reflectionTypeLoadException = e as System.Reflection.ReflectionTypeLoadException;
                    Exception[] LoaderExceptions = reflectionTypeLoadException.LoaderExceptions;
                    System.Windows.Forms.MessageBox.Show(e.Message);

                    foreach (Exception exception in LoaderExceptions)
                    {
                        System.Windows.Forms.MessageBox.Show(exception.Message);
                    }
                }
                else
                    System.Windows.Forms.MessageBox.Show(e.Message);

                // Startup stops here, since the services below depend on the control tables.
                return;
            }

            // This is added after loading succeeds, so the species table joins the loaded set.
            ControlTableManager.AddControlTable(typeof(SpeciesClassControlTable));
            #endregion

            #region Service management

            //Load services
            ServiceManager.Instance.LoadServices();

            //Check for forest service to add appropriate core plugins to the opened project
            PluginLoader.GeneratePluginTypesDict();
            ServiceManager.Instance.GetService<IForestService>().IncludeInNewProjects = true;

            //Disable adding of results simply by application start (may be changed by using a plugin)
            IResultService resultService = ServiceManager.Instance.GetService<IResultService>();
            // New projects start without results, but AddToProjectsWhenMissing still attaches the
            // service to projects that lack it.
            resultService.IncludeInNewProjects = false;

            resultService.AddToProjectsWhenMissing = true;

            //Add diagrams
            ServiceManager.Instance.AddService(new StandWiseDiagramManager());

            //Activate services
            ServiceManager.Instance.ActivateServices();

            #endregion

            // Load the culture
            ProgramBase.LoadCulture();
            ProgramBase.PreparePlatformDependentLibraries();
            ProgramBase.PrimeProjectToLoadAfterApplicationStartup(args);

            using (MainForm mainForm = new MainForm())
            {
                mainForm.Show();
                // This blocks until the form closes, calling Render on every idle loop iteration.
                MessagePump.Run(mainForm, mainForm.Render);
            }


            // Settings are saved before the services are deactivated, while they are still
            // available.
            Configuration.Instance.Save();
            //Deactivate services
            ServiceManager.Instance.DeactivateServices();

            // go back to original lang
            ProgramBase.UnloadCulture();
        }

        /// <summary>
        /// Determines the location of the multisuported plugin dlls in the path and sets the environemnt variable to that path
        /// </summary>
        private static void SetupMultiArchitectureDLLEnvironment()
        {
            // CodeBase is a URI, so it is converted to a local path before taking its directory.
            var currentAssemblyPath = new FileInfo(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath).Directory.FullName;
            string subpath;
            if (Environment.Is64BitProcess)
            {
                subpath = "dll\\x64";
            }
            else
            {
                subpath = "dll\\x86";
            }
            var path = System.IO.Path.Combine(currentAssemblyPath, subpath);
            // This appends to PATH, so existing entries are searched before the
            // architecture-specific folder. The change affects only this process.
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ";" + path);
        }



    }
}
