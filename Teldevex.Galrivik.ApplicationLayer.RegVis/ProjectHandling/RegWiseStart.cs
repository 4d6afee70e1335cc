/*
 * Supplies a project start option whose values are all fixed: no default price lists, no custom
 * pages, no template loading and no extra setup, while the price list and forest import pages are
 * shown. The icon, name and description come from the resources.
 */
using Teldevex.Galrivik.ApplicationLayer.RegVis.Properties;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using System.Collections.Generic;
using Teldevex.Galrivik.DomainLayer.ValueModel;
using System.Drawing;
using Teldevex.Galrivik.BaseLayer.Projects;
using System.Linq;

namespace Teldevex.Galrivik.ApplicationLayer.RegVis.ProjectHandling
{
  public class RegWiseStart : IProjectStart
  {
    public IEnumerable<Pricelist> GetDefaultPricelists() =>
      Enumerable.Empty<Pricelist>();

    public void DoCustomInitialization(IProject project) { }

    public Image TemplateIcon =>
      Resources.regwise_start;

    public string Name =>
      Resources.RegwiseStart_Name;

    public string Description =>
      Resources.RegwiseStart_Description;

    public bool OverwritePricelists =>
      false;

    public bool HasCustomPages =>
      false;

    public bool LoadFromTemplate =>
      false;

    public bool ShowPricelistPage =>
      true;

    public bool ShowImportForestPage =>
      true;

    /// <summary>
    /// Returns a new empty array on each call.
    /// </summary>
    public ICollection<ICustomPage> GetCustomPages(IProject project) =>
      new ICustomPage[0];
  }
}
