using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace MultiLang
{
	// Helper class for multilingual apps.

	// This class assumes that the String ID equals the name of the text resource, preceeded with an underscore character.

	class LocalizationHelper
	{
		static private string RootNamespace;			 // Should point to the namespace where the multilingual files are.
		static private System.Resources.ResourceManager ResMgr = null;
		/// <summary>
		/// Only "en" and "sv" are listed; the resource manager below does not read this array, so
		/// lookups fall back to the neutral resources for other cultures.
		/// </summary>
		static public string[] SupportedCultures = {"en", "sv"};	  // Put the 2-char short cut names here

		static LocalizationHelper()
		{
			RootNamespace = "Teldevex.Galrivik.ApplicationLayer.StandVis";

			if(RootNamespace.Length > 0)
				ResMgr = new System.Resources.ResourceManager(RootNamespace + ".MultiLang", System.Reflection.Assembly.GetExecutingAssembly());
			else
				ResMgr = new System.Resources.ResourceManager("MultiLang", System.Reflection.Assembly.GetExecutingAssembly());
		}

		// Use a new culture
		static public void ml_UseCulture(CultureInfo ci)
		{
			Thread.CurrentThread.CurrentUICulture = ci;
		}

		// Use to look up a string in the multilingual resource.
		static public string ml_string(int StringID, string Text)
		{
			// Text is ignored; the result comes only from the resource named after StringID.
			return ml_resource(StringID);
		}

		// Looks up the resource named after the string ID
		static public string ml_resource(int StringID)
		{
			// The key is the ID with a leading underscore, e.g. 12 looks up "_12". GetString
			// returns null when no such resource exists.
			return ResMgr.GetString("_" + StringID.ToString());
		}
	}
}
