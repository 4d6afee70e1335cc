/*
 * Looks up localized strings by numeric ID in a resource set embedded in the executing assembly.
 * Lookups follow the current thread's UI culture, which ml_UseCulture sets.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace MultiLang
{
    class Localizer
    {
        private static string RootNamespace = "Teldevex.Galrivik.ApplicationLayer.RegVis";
        static ResourceManager ResMgr;

        static public string[] SupportedCultures = {
			  "en",
			  "sv"
			  };
        static Localizer()
        {
            if (RootNamespace.Length > 0)
            {
                // The base name becomes "Teldevex.Galrivik.ApplicationLayer.RegVis.MultiLang".
                ResMgr = new ResourceManager(RootNamespace + ".MultiLang", Assembly.GetExecutingAssembly());
            }
            else
            {
                ResMgr = new ResourceManager("MultiLang", Assembly.GetExecutingAssembly());
            }
        }
        static public void ml_UseCulture(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentUICulture = ci;
        }
        /// <summary>
        /// The result comes only from the ID lookup in ml_resource.
        /// </summary>
        static public string ml_string(int StringID, string Text)
        {
            return ml_resource(StringID);
        }
        static public string ml_resource(int StringID)
        {
            // Keys are the ID with a leading underscore, so ID 42 reads "_42".
            return ResMgr.GetString('_' + StringID.ToString());
        }
    }
}
