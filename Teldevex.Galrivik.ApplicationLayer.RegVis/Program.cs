using System;
using System.Windows.Forms;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.DomainLayer.Applications;
using Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling;

namespace Teldevex.Galrivik.ApplicationLayer.RegVis;

/// <summary>
/// Static program class.
/// 
/// The application starts in Main() in this class.
/// </summary>
static class Program
{
  /// <summary>
  /// The main entry point for the application. This is where it all starts.
  /// </summary>
  [STAThread]
  static void Main(string[] args)
  {
    // Runs outside the try block, so a failure to load the assembly never reaches the error
    // dialog.
    loadOptimizationAssembly();

    // Also outside the try block.
    log4net.Config.XmlConfigurator.Configure();

    try
    {
      // load core configuration
      ControlTableManager.LoadControlTables();

      // Load and activate services
      ServiceManager.Instance.LoadServices();

      // map plugin types/names
      PluginLoader.GeneratePluginTypesDict();

      // include this service in all new projects
      ServiceManager.Instance.GetService<IForestService>().IncludeInNewProjects = true;

      // settings for result service
      var resultService = ServiceManager.Instance.GetService<IResultService>();
      resultService.IncludeInNewProjects = true;
      // Projects that lack the result service get it added, not only new ones.
      resultService.AddToProjectsWhenMissing = true;

      // activate
      ServiceManager.Instance.ActivateServices();

      // load new culture
      ProgramBase.LoadCulture();

      // load platform dependent stuff
      ProgramBase.PreparePlatformDependentLibraries();

      // settings
      Application.EnableVisualStyles();
      // Windows Forms requires this before any window is created, so it must stay ahead of
      // MainForm.
      Application.SetCompatibleTextRenderingDefault(false);

      // prime project to load after startup from the arguments
      ProgramBase.PrimeProjectToLoadAfterApplicationStartup(args);

      // Blocks until the main window closes; if anything throws, the save and shutdown steps below
      // are skipped.
      Application.Run(new MainForm());

      // persist major config changes
      Configuration.Instance.Save();
      // deactive all services
      ServiceManager.Instance.DeactivateServices();
      // unload stuff
      ProgramBase.UnloadCulture();
    }
    catch (Exception e)
    {
      string message = e.Message;

      // Only one level of inner exception is added to the message.
      if (e.InnerException is not null)
        message = $"{message}{Environment.NewLine}{e.InnerException.Message}";

      message = $"{message}{Environment.NewLine}{e.StackTrace}";

      // No owner window, since the failure may come before or after the main form exists.
      MessageBox.Show(null, message, "HeuReg", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
  }

  /// <summary>
  /// Automagic at app start (loads optimization assembly)  
  /// </summary> 
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
  static string loadOptimizationAssembly()
  {
    // referencing a type of the optimization assembly makes sure it is loaded
    return typeof(ModelManager).Name;
  }
}
