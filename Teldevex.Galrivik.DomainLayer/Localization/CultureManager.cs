/*
 * Load saves the thread's culture and UI culture, then sets both to the named culture. Unload puts
 * the saved pair back once, and does nothing when nothing is saved.
 */
using System.Globalization;
using System.Threading;

namespace Teldevex.Galrivik.DomainLayer.Localization
{
	/// <summary>
	/// Switches the thread's culture and back.
	/// </summary>
	public static class CultureManager
	{
		private static CultureInfo _culture, _uiCulture;

		public static void Load(string name)
		{
			_culture = Thread.CurrentThread.CurrentCulture;
			_uiCulture = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
		}

		public static void Unload()
		{
			if (_culture == null)
				return;
			Thread.CurrentThread.CurrentCulture = _culture;
			Thread.CurrentThread.CurrentUICulture = _uiCulture;
			// Clearing the saved pair makes a second Unload do nothing until the next Load.
			_culture = _uiCulture = null;
		}
	}
}
