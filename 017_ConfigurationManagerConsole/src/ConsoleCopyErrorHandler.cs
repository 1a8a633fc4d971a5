/*
 * Subscribes to a ConfigurationManager's copy events, writes each successful copy to standard
 * output and each failure in red to standard error, and keeps every failure message so the caller
 * can count and replay them once copying ends. It only sees events raised after its constructor
 * has subscribed, so it must be created before the copy starts.
 */
using System;
using System.Collections.Generic;
using ConfigurationManager;

namespace ConfigurationManagerConsole
{
	
	/// <summary>
	/// Handles file copying errors from ConfigurationManager
	/// </summary>
	public class ConsoleCopyErrorHandler
	{
		private const ConsoleColor m_errorColour = ConsoleColor.Red;
		private List<string> m_errors = new List<string>();

		/// <summary>
		/// Constructor
		/// </summary>
		public ConsoleCopyErrorHandler(ConfigurationManager.ConfigurationManager configManager)
		{
			configManager.OnFileCopied += HandleFileCopied;
			configManager.OnFileReadOnly += HandleReadOnlyFile;
			// Not-found, IO and general errors share one handler, which stores only the exception
			// message, so the file argument never appears in the recorded text.
			configManager.OnFileNotFound += HandleFileError;
			configManager.OnFileIOError += HandleFileError;
			configManager.OnFileError += HandleFileError;
		}

		/// <summary>
		/// List of errors
		/// </summary>
		public IEnumerable<string> Errors
		{
			get { return m_errors; }
		}

		private void HandleFileCopied(string sourceFile, string destFile)
		{
			string statement = String.Format("Copied {0} to {1}", sourceFile, destFile);
			Console.Out.WriteLine(statement);
		}
		
		private bool HandleReadOnlyFile(string sourceFile, string destFile)
		{
			ConsoleColor originalColour = Console.ForegroundColor;
			Console.ForegroundColor = m_errorColour;
			// Read-only failures are built from both paths, unlike the other errors, which use
			// only the exception message.
			string errorMessage = String.Format("Failed to copy {0} to {1}, file was read-only", sourceFile, destFile);
			Console.Error.WriteLine(errorMessage);
			m_errors.Add(errorMessage);
			// Restoring the saved colour keeps later console output from staying red.
			Console.ForegroundColor = originalColour;
			return false;
		}

		private bool HandleFileError(string file, Exception exception)
		{
			ConsoleColor originalColour = Console.ForegroundColor;
			Console.ForegroundColor = m_errorColour;
			Console.Error.WriteLine(exception.Message);
			m_errors.Add(exception.Message);
			Console.ForegroundColor = originalColour;
			return false;
		}
	}
}
