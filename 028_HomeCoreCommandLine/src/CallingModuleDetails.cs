using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Home.Core.CommandLine
{
	/// <summary>
	/// Reads the running executable's module name and product version, used as the program name in
	/// the usage line.
	/// </summary>
	public class CallingModuleDetails
	{
		private string m_name;
		private Version m_version;

		public CallingModuleDetails()
		{
			m_name = string.Empty;
			m_version = new Version(0, 0);

			ParseCallingModuleDetails();
		}

		private void ParseCallingModuleDetails()
		{
			Process process = Process.GetCurrentProcess();

			if (process != null)
			{
				// Under Mono the main module is the runtime, which has no product version; the
				// program run is the entry assembly (the same file as the main module elsewhere).
				string file = Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly().Location : process.MainModule.FileName;
				m_name = Path.GetFileName(file);
				// Version's constructor throws if ProductVersion is not in dotted numeric form,
				// such as "1.2.3".
				m_version = new Version(FileVersionInfo.GetVersionInfo(file).ProductVersion);
			}
		}

		public string Name
		{
			get { return m_name; }
		}

		public Version Version
		{
			get { return m_version; }
		}
	}
}
