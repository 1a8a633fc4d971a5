using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Threading; 

namespace ExportConfigRunner
{
	class Utils
	{
		// we need more of these getXPathStrings directly on the XmlElement style collections 
		// such as SelectNodes rather than SelectSingleNodes hence this approach
		internal static string GetXPathString(XmlElement context, string xpath)
		{
			// Throws if the node is missing, not an element, or has no leading text child.
			return GetStringFromTextElement(context.SelectSingleNode(xpath) as XmlElement);
		}
		
		internal static string GetStringFromTextElement(XmlElement stringElement)
		{
			return (stringElement.ChildNodes[0] as XmlText).Value;
		}

		// an overly complicated class used by the function below
		public class ProcessExitedInfo
		{
			public int exitCode = 0;
			public string output = "";
		}

		// a function to launch a process syncronously, waiting for it to respond before continuing whilst checking if it hasn't responded
		// and returning a few bits of info about its result.
		internal static ProcessExitedInfo LaunchProcess(string executable, string arguments)
		{
			FileInfo startInfoExecutable = new FileInfo(executable);

			Process process = new Process();
			process.StartInfo.FileName = startInfoExecutable.FullName;
			process.StartInfo.Arguments = arguments;
			process.StartInfo.WorkingDirectory = startInfoExecutable.Directory.FullName;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.UseShellExecute = false;
			process.Start();
			process.BeginErrorReadLine();
			string output = process.StandardOutput.ReadToEnd();

			// Polls every 50 ms and stops polling once the process is not responding, but
			// WaitForExit still blocks until it ends.
			while (!process.HasExited)
			{
				if (!process.Responding)
					break;
				
				Thread.Sleep(50);
			}
			process.WaitForExit();

			ProcessExitedInfo info = new ProcessExitedInfo();
			info.exitCode = process.ExitCode;
			// Output is read before waiting for exit, so the redirected pipe is drained as it fills.
			info.output = output;

			return info;
		}
	}
}
