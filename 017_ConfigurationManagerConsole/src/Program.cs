/*
 * Parses a project path plus copy and overwrite flags from the command line, then points the
 * configuration manager at that path, optionally copying manifest-listed files into it. Run copies
 * nothing unless -c is given and the target resolves to a different location than the install
 * root. In that case, manifest entries pass through a ManifestFilter whose FilterDirectories holds
 * three names. After the update, a summary counts successes as the files requested minus the
 * errors recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using ConfigurationManager;
using Home.Core;
using Home.Core.CommandLine;

namespace ConfigurationManagerConsole
{
	class Program
	{
		private const ConsoleColor m_errorColour = ConsoleColor.Red;
		private const ConsoleColor m_warningColour = ConsoleColor.Yellow;

		/// <summary>
		/// Main program entry point - handles command line arguments
		/// and performs required setup before running the job
		/// </summary>
		/// <param name="args">Array of arguments from the console</param>
		static int Main(string[] args)
		{
			string appName = Assembly.GetExecutingAssembly().GetName().Name;
			string appVersionDescription = "Configuration Manager Console";
			Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
			CommandLineFramework cmdLine = new CommandLineFramework(appName, appVersionDescription, appVersion);
			cmdLine.Arguments.Register(0, "ProjectPath", "The new project path to use as the LANVALIO content folder");

			Option copyFilesOption = new Option("c", "copyFiles", false);
			Option forceOverwriteOption = new Option("f", "forceOverwrite", false);
			cmdLine.Options.Register(copyFilesOption);
			cmdLine.Options.Register(forceOverwriteOption);

			//try and parse
			try
			{
				cmdLine.Run(args);
			}
			catch (Exception e)
			{
				string error = String.Format("Failed to parse arguments: {0}", e.Message);
				OutputMessage(error, m_errorColour);
				// Parse failures, help and missing paths all return 1; only a completed run
				// returns 0.
				return /*false*/1;
			}

			// "h" is not registered in this method, yet asking for it ends the run here with exit
			// code 1.
			if (cmdLine.Options.OptionProvided("h"))
			{
				return /*false*/1;
			}
			string projectPath = cmdLine.Arguments.GetValue(0);
			// When the positional argument was not supplied, the value is null or empty, so usage
			// is printed instead of running.
			if (String.IsNullOrEmpty(projectPath))
			{
				cmdLine.PrintUsage();
				return /*false*/1;
			}

			//at this point, we're good to run the actual utility
			bool copyFiles = cmdLine.Options.OptionProvided("c");
			bool forceOverwrite = cmdLine.Options.OptionProvided("f");

			try
			{
				Run(projectPath, copyFiles, forceOverwrite);
			}
			catch (Exception e)
			{
				string error = String.Format("Configuration Manager encoutered an error: {0}", e.Message);
				OutputMessage(error, m_errorColour);
				return /*false*/1;
			}
			return /*true*/0;
		}

		private static void OutputMessage(string error, ConsoleColor colour)
		{
			ConsoleColor originalColour = Console.ForegroundColor;
			Console.ForegroundColor = colour;
			Console.Error.WriteLine(error);
			Console.ForegroundColor = originalColour;
		}

		private static void Run(string projectPath, bool copyFiles, bool forceOverwrite)
		{
			ConfigurationManager.ConfigurationManager configManager = new ConfigurationManager.ConfigurationManager();

			string contentDir = PathUtils.SimplifyPath(projectPath);
			// A missing folder only produces a warning and Run carries on. No warning is printed
			// when -c is given.
			if (!Directory.Exists(contentDir) && !copyFiles)
			{
				string warning = String.Format("The selected content folder '{0}' does not exist.", contentDir);
				OutputMessage(warning, m_warningColour);
			}

			//setting the engine path to be the same as the old engine path should be a no-op
			//so we can avoid trying to copy anything
			string fullyResolvedContentDir = PathUtils.GetComparablePath(contentDir);
			string fullyResolvedEngineDir = PathUtils.GetComparablePath(configManager.InstallRoot);
			// Both paths go through GetComparablePath first, and then the results are compared
			// with plain string equality.
			bool isSameAsEngineDir = (fullyResolvedContentDir == fullyResolvedEngineDir);


			List<string> filesToCopy = new List<string>();
			
			if (copyFiles && !isSameAsEngineDir)
			{
				// The manifest is read from the install root, not from the new project path.
				string manifestPath = Path.Combine(configManager.InstallRoot, ConfigurationManager.ConfigurationManager.ManifestFile);
				
				ManifestFilter run = new ManifestFilter();
				run.FilterDirectories = new[] { "artsource", "build", "intermediate" };

				IEnumerable<string> runManifestFiles = ManifestReader.GetManifestFiles(manifestPath, run.RunFilter);
				filesToCopy.AddRange(runManifestFiles);
			}
			
			// This must come before UpdateConfigPath, since the handler only records events raised
			// after it subscribes.
			ConsoleCopyErrorHandler errors = new ConsoleCopyErrorHandler(configManager);
			configManager.UpdateConfigPath(contentDir, filesToCopy.ToArray(), forceOverwrite);
			
			string pathChangedMessage = String.Format("\nProject path changed to: {0}", contentDir);
			Console.Out.WriteLine(pathChangedMessage);
			
			if (filesToCopy.Count > 0)
			{
				// For example, 10 requested files with 2 recorded errors print "Copied 8 of 10
				// files".
				int copied = filesToCopy.Count - errors.Errors.Count();
				string statement = String.Format("\nCopied {0} of {1} files\n", copied, filesToCopy.Count);
				Console.Out.WriteLine(statement);

				// These messages were already shown as they happened. They are repeated here after
				// the summary, each followed by a blank line on standard output.
				foreach (string error in errors.Errors)
				{
					OutputMessage(error, m_errorColour);
					Console.Out.Write(Console.Out.NewLine);
				}
			}
		}
	}
}
