/*
 * Keeps the export runner's command-line settings in one static instance reached through Get.
 * ProcessCommandLine fills the fields from flag and value pairs, and the properties read them
 * back. PipelineFile and HomeExporter are built from the tools root, not from arguments.
 */
using System;
using Home.Core;
using System.IO;
namespace ExportConfigRunner
{
	public class Options
	{
		static Options _options = new Options();
		string m_exportconfigfile = "";
		string m_dcc = "";
		string m_basealiases = "";
		bool m_justGetDccCommands = false;
		bool m_silent = false;
		string m_dccFile = "";
		/// <summary>
		/// Has no initializer, so it stays null when -dccCommsId is absent, while the other strings
		/// default to empty.
		/// </summary>
		string m_dccCommsId;
		
		
		public static Options Get
		{
			get { return _options; }
		}
		
		public string ExportConfigFile
		{
			get { return m_exportconfigfile; }
		}
		
		public string PipelineFile
		{
			get { return Path.Combine(PathUtils.GetToolsRoot(), "config/HomePipeline.xml"); }
		}
		
		public string Dcc
		{
			get { return m_dcc; }
		}
		
		public string HomeExporter
		{
			get { return Path.Combine(PathUtils.GetToolsRoot(), "bin/HomeExporter.exe"); }
		}
		
		public string BaseAliases
		{
			get { return m_basealiases; }
			set { m_basealiases = value; }
		}
		
		public bool JustGetDccCommands
		{
			get { return m_justGetDccCommands; }
		}
		
		public bool Silent
		{
			get { return m_silent; }
		}
		
		public string DccFile
		{
			get { return m_dccFile;	}	
		}
		
		public string DccCommsId
		{
			get { return m_dccCommsId; }
		}

		public void ProcessCommandLine(string[] args)
		{
			for(int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				// A flag given as the last argument gets an empty value, so a trailing -silent
				// leaves Silent false.
				string nextArg = (i+1 < args.Length) ? args[i+1] : "";
				switch(arg)
				{
					case "-exportconfigfile":
						m_exportconfigfile = nextArg;
						i++;
						break;
					case "-dcc":
						m_dcc = nextArg;
						i++;
						break;
					case "-basealiases":
						m_basealiases = nextArg;
						i++;
						break;
					case "-justGetDccCommands":
						// Only the exact text 1 turns the flag on; "true" leaves it false, and the
						// value is consumed either way.
						m_justGetDccCommands = nextArg.Equals("1");
						i++;
						break;
					case "-silent":
						m_silent = nextArg.Equals("1");
						i++;
						break;
					case "-dccFile":
						m_dccFile = nextArg;
						i++;
						break;
					case "-dccCommsId":
						m_dccCommsId = nextArg;
						i++;
						break;
					default:
						break;
				}
			}
		}
	}
}
