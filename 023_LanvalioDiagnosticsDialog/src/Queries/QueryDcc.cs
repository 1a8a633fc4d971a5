/*
 * Detects installed 3ds Max and Maya versions by reading keys under HKEY_LOCAL_MACHINE. Each
 * static method fills a new RequirementResult and returns it with only Result set. Some methods
 * only test whether a registry value exists through QueryHelpers.GetRegistryValueString. Most Maya
 * methods pass the key, the value name and an expected version text to
 * QueryHelpers.MayaBatchOutputContains and store the bool it returns. None of the methods reads
 * its args parameter.
 */
using Microsoft.Win32;

namespace LanvalioDiagnosticsDialog.Queries
{
	class QueryDcc
	{
		/// <summary>
		/// The doubled backslashes in the path are C# escapes for single ones. The path is relative
		/// to Registry.LocalMachine.
		/// </summary>
		public static Requirements.RequirementResult Max9Installed(string [] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\3dsmax\\9.0\\MAX-1:409";
			string regKeyValue=QueryHelpers.GetRegistryValueString(Registry.LocalMachine, 
															regPath, 
															"Installdir");
			// Only the presence of a string matters, so any non-null Installdir, even an empty
			// one, sets Result to true. The directory itself is never checked.
			result.Result = (regKeyValue!=null);
			return result;
		}

		/// <summary>
		/// This method has the same steps as Max9Installed and differs only in the version folder,
		/// which is 10.0 here.
		/// </summary>
		public static Requirements.RequirementResult Max2008Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\3dsmax\\10.0\\MAX-1:409";
			string regKeyValue=QueryHelpers.GetRegistryValueString(Registry.LocalMachine, 
															regPath, 
															"Installdir");
			result.Result = (regKeyValue!=null);
			return result;
		}

		public static Requirements.RequirementResult Max2009Installed(string [] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\3dsmax\\11.0\\MAX-1:409";
			string regKeyValue=QueryHelpers.GetRegistryValueString(Registry.LocalMachine, 
															regPath, 
															"Installdir");
			result.Result = (regKeyValue!=null);
			return result;
		}

		/// <summary>
		/// This method reads the 12.0 version folder with the same presence-only test.
		/// </summary>
		public static Requirements.RequirementResult Max2010Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\3dsmax\\12.0\\MAX-1:409";
			string regKeyValue=QueryHelpers.GetRegistryValueString(Registry.LocalMachine, 
															regPath, 
															"Installdir");
			result.Result = (regKeyValue!=null);
			return result;
		}

		public static Requirements.RequirementResult Maya70Installed(string [] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			// The vendor folder is Alias|Wavefront, not Autodesk as in the later Maya keys. The
			// pipe is part of the key name.
			const string regPath="SOFTWARE\\Alias|Wavefront\\Maya\\7.0\\Setup\\InstallPath";
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 7.0.1");
			return result;
		}
		
		/// <summary>
		/// The expected text names a service pack, not just the version.
		/// </summary>
		public static Requirements.RequirementResult Maya85SP1Installed(string [] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\8.5\\Setup\\InstallPath";
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 8.5 Service Pack 1");
			return result;
		}

		public static Requirements.RequirementResult Maya2008SP1Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2008\\Setup\\InstallPath";
			// This method reads the same key as Maya2008Installed. Here the result depends on the
			// "Service Pack 1" text, not just on the value's presence.
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 2008 Service Pack 1");
			return result;
		}


		public static Requirements.RequirementResult Maya2008Installed(string [] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2008\\Setup\\InstallPath";
			string regKeyValue = QueryHelpers.GetRegistryValueString(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION");
			// This is the only Maya check that tests presence alone, so any non-null
			// MAYA_INSTALL_LOCATION passes.
			result.Result = (regKeyValue!=null);
			return result;
		
		}
		
		public static Requirements.RequirementResult Maya2009Installed(string [] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2009\\Setup\\InstallPath";
			// The expected text is "Maya 2009 Service Pack 1a", which is stricter than the bare
			// version string used for 2010 and later.
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 2009 Service Pack 1a");
			return result;
		}

		public static Requirements.RequirementResult Maya2010Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2010\\Setup\\InstallPath";
			// From 2010 on, the expected text is just "Maya" plus the year, with no service pack.
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 2010");
			return result;
		}

		public static Requirements.RequirementResult Maya2011Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2011\\Setup\\InstallPath";
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 2011");
			return result;
		}

		public static Requirements.RequirementResult Maya2012Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2012\\Setup\\InstallPath";
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 2012");
			return result;
		}

		public static Requirements.RequirementResult Maya2013Installed(string[] args)
		{
			Requirements.RequirementResult result = new Requirements.RequirementResult();

			const string regPath="SOFTWARE\\Autodesk\\Maya\\2013\\Setup\\InstallPath";
			// This method follows the same pattern as the 2010–2012 checks, with only the year
			// changed in both the key and the expected text.
			result.Result = QueryHelpers.MayaBatchOutputContains(Registry.LocalMachine, 
															regPath, 
															"MAYA_INSTALL_LOCATION",
															"Maya 2013");
			return result;
		}
	}
}
