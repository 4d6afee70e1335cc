/*
 * Supplies project-wizard settings for a project start that has no default pricelists, no custom
 * pages and no template loading. The wizard still shows the pricelist and forest-import pages. The
 * name, description and icon come from the assembly resources, and DoCustomInitialization leaves
 * the project unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.DomainLayer.ValueModel;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;
using System.Drawing;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Properties;
using Teldevex.Galrivik.BaseLayer.Projects;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.ProjectHandling
{
    public class StandwiseStart : IProjectStart
    {
        #region IProjectStart Members

        public IEnumerable<Pricelist> GetDefaultPricelists()
        {
            // Returns an empty sequence, so this start contributes no pricelists.
            return Enumerable.Empty<Pricelist>();
        }

        public void DoCustomInitialization(IProject project)
        {
            // Do nothing       
        }

        public Image TemplateIcon
        {
            get { return Resources.standwise_start; }
        }

        public string Name
        {
            get { return Resources.StandwiseStart_Name; }
        }

        public string Description
        {
            get { return Resources.StandwiseStart_Description; }
        }

        public bool OverwritePricelists
        {
            get { return false; }
        }

        public bool HasCustomPages
        {
            get { return false; }
        }
     

        public bool LoadFromTemplate
        {
            get { return false; }
        }

        public bool ShowPricelistPage
        {
            // True here, even though this start supplies no pricelists of its own.
            get { return true; }
        }

        public bool ShowImportForestPage
        {
            get { return true; }
        }

        public ICollection<ICustomPage> GetCustomPages(IProject project)
        {
            // Each call returns a new empty array rather than null, which agrees with
            // HasCustomPages being false.
            return new ICustomPage[0];
        }

        #endregion
    }
}
