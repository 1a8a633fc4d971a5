/*
 * Translates between launcher id strings, App enum values and the names shown to users. The two
 * switch tables are separate, so "Maya-2012-64" gives App.Maya_2012_64, which is shown as "Maya
 * 2012".
 */
using System.Collections.Generic;
using Home;

namespace LanvalioDiagnosticsDialog
{
	public class Apps
	{
		public static App LauncherIdStringToApp(string launcherId)
		{
			// Matching is exact and case-sensitive. Any other id, including null, goes to default
			// and becomes App.Global.
			switch(launcherId)
			{
				case "Max-9-32": return App.Max_9_32;
				case "Max-2009-32": return App.Max_2009_32;
				case "Max-2009-64": return App.Max_2009_64;
				case "Maya-2009-32": return App.Maya_2009_32;
				case "Maya-2010-32": return App.Maya_2010_32;
				case "Maya-2010-64": return App.Maya_2010_64;
				case "Maya-2012-32": return App.Maya_2012_32;
				case "Maya-2012-64": return App.Maya_2012_64;
				case "Maya-2013-32": return App.Maya_2013_32;
				case "Maya-2013-64": return App.Maya_2013_64;
				default:
					return App.Global;
			}
		}

		private static List<App> GetDccApps(App app)
		{
			// The ten DCC values are listed in the same order as the cases above, and each call
			// returns a new List copied from this array.
			App[] allValues = {App.Max_9_32, App.Max_2009_32, App.Max_2009_64, App.Maya_2009_32, App.Maya_2010_32, App.Maya_2010_64, App.Maya_2012_32, App.Maya_2012_64, App.Maya_2013_32, App.Maya_2013_64};

			return new List<App>(allValues);
		}

		public static string AppToString(App app)
		{
			// The 32- and 64-bit variants of one release share a name, so the bitness is not
			// shown. Global maps to an empty string, and any value not listed maps to "Unknown".
			switch(app)
			{
				case App.Max_9_32: return "Max 9";
				case App.Max_2009_32: return "Max 2009";
				case App.Max_2009_64: return "Max 2009";
				case App.Maya_2009_32: return "Maya 2009";
				case App.Maya_2010_32: return "Maya 2010";
				case App.Maya_2010_64: return "Maya 2010";
				case App.Maya_2012_32: return "Maya 2012";
				case App.Maya_2012_64: return "Maya 2012";
				case App.Maya_2013_32: return "Maya 2013";
				case App.Maya_2013_64: return "Maya 2013";
				case App.Global: return "";
				default:
					return "Unknown";
			}
		}

	}
}
