using System;
using System.Collections.Generic;
using System.IO;
using PipelineLib;
using Home.Core;
using System.Windows.Forms;
using DccComms;

namespace ExportConfigRunner
{
	class Program
	{
		static DccComms.DccComms m_comms;
		static ExportSettingsSet m_exportSettingsSet;

		/// <summary>
		/// Exit code is 1 when another run holds the mutex or the services cannot register,
		/// otherwise the exporter's exit code.
		/// </summary>
		static int Main(string[] args)
		{
			Home.Core.FileUtils.Primer.Initialise();
			Config.SetInvariantCulture();
			Home.Core.FileUtils.Primer.Initialise();

			System.Threading.Mutex m = null;
			bool createdNew;
			// The named mutex lets only one export run per session; a second instance shows a
			// message and exits with 1.
			m = new System.Threading.Mutex(true, "Local\\HomeExportConfigRunner", out createdNew);
			if (!createdNew)
			{
				MessageBox.Show(
					"An export is currently in progress.\n\n"
					+ "Please cancel the current export or wait for the export to complete before initiating another export.", 
					"Export in progress");
				return 1;
			}
			
			DateTime te = System.DateTime.Now;

			Options.Get.ProcessCommandLine(args);
			m_exportSettingsSet = ExportSettingsSet.Load(Options.Get.ExportConfigFile);

			try
			{
				// This fails with a RemotingException when another export tool already holds the
				// services, so the run stops here.
				Services.RegisterWellKnownServices();
			}
			catch (System.Runtime.Remoting.RemotingException)
			{
				// If the HomeLib UI is up then we don't want to run the export system at all because the dcc instances that are created
				//	by the HomeLib will become unstable (mostly causing us to lose the ability to send commands to them) 
				MessageBox.Show(
					"Cannot run export. Ensure the ExportWizard or another Export is not currently running.\n\n"
					+ " If the issue persists, shut down Maya and try again.", 
					"Home Exporter Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

				if (m !=null)
					m.ReleaseMutex();
				return 1;
			}

			Services.GetPipelineServices().LoadPipelineFile(Options.Get.PipelineFile);
			PipelineLib.HomePipeline pipeline = Services.GetPipelineServices().GetHomePipeline();
			
			string pipelineid = m_exportSettingsSet.PipelineId;
			// Starts from the saved settings' groups, then overrides for the current profile
			// adjust the list.
			List<string> groupNames = m_exportSettingsSet.CurrentSettings.GetGroupNames(m_exportSettingsSet.Pipeline);
			
			foreach (UiOverride uiOverride in pipeline.PipelineSet[pipelineid].UiOverrides)
			{
				// Only disabled overrides for this profile apply: checked ones force the group in,
				// unchecked ones force it out, without adding duplicates.
				if (uiOverride.ProfileType == Config.Instance.Profile && !uiOverride.Enabled)
				{
					if (uiOverride.Checked && !groupNames.Contains(uiOverride.Group))
					{
						groupNames.Add(uiOverride.Group);
					}
					else if (!uiOverride.Checked && groupNames.Contains(uiOverride.Group))
					{
						groupNames.Remove(uiOverride.Group);
					}
				}
			}

			// setup the string resolver . . 
			PipelineServices ps = Services.GetPipelineServices();
			
			string logFilePath;
			// Must run before the aliases below so the export settings' own aliases can override
			// the base values it adds. The returned string is not used further here.
			string aliases = ParseBaseAliases(Options.Get.BaseAliases, out logFilePath);
			
			PipelineLib.StringResolver r = ps.GetStringResolver();
			// Environment aliases are added before the settings' aliases, so a settings alias with
			// the same key comes later.
			AddEnvVarsToStringResolver(r, "LANVALIO_ALIAS_");
			
			foreach (Alias a in m_exportSettingsSet.CurrentSettings.Aliases)
			{
				r.Add(a.Key, a.Value);
			}
			
			// Groups are joined with "|", e.g. "Meshes|Textures".
			r.Add("$EXPORT_GROUPS", string.Join("|", groupNames.ToArray()));
			r.Add("$EXPORT_PROFILE", pipelineid);

			ps.SetStringResolver(r);

			// In this mode the commands are printed to the console and no exporter or log is run.
			if (Options.Get.JustGetDccCommands)
			{
				ReturnDccCommands(pipelineid, groupNames);
				m.ReleaseMutex();
				return 0;
			}

			m_comms = DccComms.DccComms.Get(Options.Get.DccCommsId);
			PipelineLib.PipelineLog log = Services.GetPipelineLog();
			Utils.ProcessExitedInfo runHomeExporterInfo = new Utils.ProcessExitedInfo();

			try
			{
				// The log folder is created and any read-only flag cleared so BeginLogging can
				// write over an earlier log.
				FileInfo fileInfo = new FileInfo(logFilePath);
				DirectoryInfo d = fileInfo.Directory;
				
				if (!d.Exists)
				{
					d.Create();
				}

				FileInfo log_fileinfo = new FileInfo(logFilePath);
				if (log_fileinfo.Exists)
				{
					if ((log_fileinfo.Attributes & FileAttributes.ReadOnly) != 0)
					{
						log_fileinfo.Attributes &= ~FileAttributes.ReadOnly;
					}
				}

				log.BeginLogging(logFilePath);
				
				runHomeExporterInfo = RunHomeExporter.RunPipeline(pipelineid, groupNames);
			}
			catch (System.Exception exception)
			{
				log.WriteLogEntry(PipelineLib.EntryType.Error, exception.ToString());
			}
			finally
			{
				TimeSpan ts = DateTime.Now - te;
				// The elapsed span is turned into a DateTime only to format it; e.g. 1 h 2 min 3 s
				// prints 01:02:03. Runs of 24 hours or more wrap round.
				DateTime date = new DateTime(ts.Ticks);
				log.WriteLogEntry("Pipeline Execution Total Time: " + date.ToString("HH:mm:ss"));
				log.EndLogging();
			}

			// Released before reporting so a new export can start while the report is shown.
			m.ReleaseMutex();

			try
			{
				// Paths are lower-cased comparable forms; null or empty paths pass through
				// unchanged.
				m_comms.CallAsync("HomeShowReport", runHomeExporterInfo.exitCode, ConditionPathForApiOutput(logFilePath), ConditionPathForApiOutput(Options.Get.DccFile));
			}
			catch (System.Runtime.Remoting.RemotingException)
			{
				bool success = (runHomeExporterInfo.exitCode == 0);
				MessageBox.Show(
					"Lost communication with " + Options.Get.Dcc + ".\n\n"
					+ "Unable to display export log at: " + logFilePath,
					"Export " + ((success) ? "succeeded" : "failed"), 
					MessageBoxButtons.OK, ((success) ? MessageBoxIcon.Warning : MessageBoxIcon.Error));
			}

			return runHomeExporterInfo.exitCode;
		}

		/// <summary>
		/// Returns null or empty input as is, otherwise a lower-cased comparable path.
		/// </summary>
		private static string ConditionPathForApiOutput(string file)
		{
			if (String.IsNullOrEmpty(file))
			{
				return file;
			}
			else
			{
				return PathUtils.GetComparablePath(file).ToLower();
			}
		}

		#region LANVALIO aliases
		/// <summary>
		/// Helper method to add environment vars to a StringResolver.
		///  This is only needed by tools which are passed override ALIASES
		/// on the command-line via the -basealiases command line flag.
		/// </summary>
		/// <param name="r">The StringResolver to add the vars to.</param>
		/// <param name="envVarPrefix">The prefix of the environment variables to filter on.</param>
		private static void AddEnvVarsToStringResolver(StringResolver r, string envVarPrefix)
		{
			foreach (string keyName in Environment.GetEnvironmentVariables().Keys)
			{
				// Matching is case-insensitive, e.g. lanvalio_alias_foo becomes the alias FOO.
				if (keyName.ToLower().StartsWith(envVarPrefix.ToLower()))
				{
					//Strip off prefix from env var name and convert to upper case.
					// I think this is a good approach given that the 
					// aliases syntax here (without the dollar sign, is generated
					// by the export wizard.
					
					string newKeyName = keyName.Remove(0, envVarPrefix.Length).ToUpper();
					string envVarval = Environment.GetEnvironmentVariable(keyName);
					if (envVarval != null)
					{
						r.Add(newKeyName, envVarval);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Concatenates the base alias arguments as passed from Max/Maya with
		/// h-core Locations-based arguments.
		/// </summary>
		/// <param name="argListString">The list of arguments passed separated by spaces.</param>
		/// <param name="logFilePath">The log file path that the export wizard should look for.</param>
		/// <returns>The adjusted list of arguments.</returns>
		private static string ParseBaseAliases(string argListString, out string logFilePath)
		{
			PipelineServices serv = Services.GetPipelineServices();
			PipelineLib.StringResolver resolver = serv.GetStringResolver();

			// Largely copied from the old Log.cs class, when a call was made to get the path...
			FileInfo dccFileInfo = new FileInfo(Options.Get.DccFile);
			bool isDummyScm = (Config.Instance.SourceControl == Config.SourceControlType.Dummy);

			// Translate the depth of the dcc.ini file in source control into the current level. . .
			string artSrcRoot = PathUtils.GetArtSourceFolder();
			// Lower-cased with forward slashes so it compares with the art source root.
			string dccFileDir = dccFileInfo.DirectoryName.ToLower().Replace("\\", "/");
			
			// relativeDiff will be an empty string if at the root of the source control
			string relativeDiff = PathUtils.GetRelativeDifference(artSrcRoot, dccFileDir);

			string dccFileBasename = dccFileInfo.Name.Substring(0, dccFileInfo.Name .Length - dccFileInfo.Extension.Length);
			// Extension without its dot, e.g. "ma" for "a.ma".
			string dccFileExt = dccFileInfo.Extension.Trim(".".ToCharArray());
			string log = string.Format("{0}/{1}/{2}Log.xml", PathUtils.GetIntermediateFolder(), relativeDiff, dccFileBasename);
			logFilePath = log;
			
	
			// Set up our resolver. . .
			string pwd = PathUtils.GetProjectRoot().TrimEnd("/".ToCharArray());
			string tools_root = PathUtils.GetToolsRoot();
			string dummy_exe = PathUtils.GetToolsRoot() + "/bin/" + (isDummyScm ? "Dummy.exe" : "PerforceManager.exe");
			resolver.Add("$PERFORCE_BASEPATH", pwd);
			resolver.Add("$IN_REL_DIR", relativeDiff);
			resolver.Add("$IN_FILE", dccFileBasename);
			resolver.Add("$IN_EXT", dccFileExt);
			resolver.Add("$TOOLS_ROOT", tools_root);
			resolver.Add("$TOOL_PERFORCE_MANAGER", dummy_exe);

			// might not be used, but if alias are used to set the exclusions, we'll need this info, which we pass through via environment vars
			string outputLogFileString = "";
			outputLogFileString += String.Format("-log {0} ", log);
			if (isDummyScm)
			{
				outputLogFileString += "-exclude Checkin -exclude Checkout ";
			}
			if (Config.Instance.Silent)
			{
				outputLogFileString += "-silent ";
			}

			serv.SetStringResolver(resolver);
			return outputLogFileString;
		}

		private static void ReturnDccCommands(string pipelineId, List<string> groupNames)
		{
			List<string> allCommands = new List<string>();
			
			PipelineServices services = Services.GetPipelineServices();
			List<string> cmds = services.GetDccCommands(pipelineId, Options.Get.Dcc, groupNames);
			
			foreach (string c in cmds)
			{
				if (!allCommands.Contains(c))
					allCommands.Add(c);
			}
			
			// Duplicates are dropped, first occurrence order kept, and lines are joined by CRLF
			// with no trailing newline.
			Console.Write(String.Join("\r\n", allCommands.ToArray()));
		}
	}
}
