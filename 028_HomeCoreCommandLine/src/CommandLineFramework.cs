/*
 * Ties an OptionList and an ArgumentList into one command line front end. Construction registers
 * the built-in help and verbose options, whose Provided handlers either print usage at once or set
 * the verbose flag while options are parsed. Run parses options first, which removes them and
 * their values from the list, then hands the leftovers to the argument list as positional values.
 * On any failure it prints usage and rethrows. Usage and header text are written to streams opened
 * on standard output rather than through the Out, Warning or Error writers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Home.Core.CommandLine
{
	public class CommandLineFramework
	{
		public CommandLineFramework()
		{
			Initialize();
		}

		public CommandLineFramework(string name, string description, Version version)
		{
			Initialize();
			m_name				= name;
			m_version			= version;
			m_description		= description;
		}

		/// <summary>
		/// Shared by both constructors so that every instance registers the built-in help and
		/// verbose options before any caller options.
		/// </summary>
		private void Initialize()
		{
			m_arguments			= new ArgumentList();
			m_options			= new OptionList();
			m_name				= string.Empty;
			m_description		= string.Empty;
			m_version			= new Version(0,0,0);
			m_outWriter			= Console.Out;
			// Warnings share standard output with normal output, and only errors go to standard
			// error.
			m_warningWriter		= Console.Out;
			m_errorWriter		= Console.Error;

			m_helpOption		= new Option("h", "help", "Display help and usage", false);
			m_helpOption.Provided += new OptionProvidedEventHandler(HelpOptionProvided);
			m_options.Register(m_helpOption);

			m_verboseOption		= new Option("v", "verbose", "Display warnings and errors", false);
			m_verboseOption.Provided += new OptionProvidedEventHandler(VerboseOptionProvided);
			m_options.Register(m_verboseOption);

			m_verbose			= false;
			m_headerPrinted		= false;
		}

		#region event handlers

		void VerboseOptionProvided(Option option)
		{
			m_verbose = true;
		}

		/// <summary>
		/// Runs inside OptionList.Parse as soon as -h is seen, before the positional arguments are
		/// checked.
		/// </summary>
		void HelpOptionProvided(Option option)
		{
			using (StreamWriter writer = new StreamWriter(Console.OpenStandardOutput()))
			{
				PrintUsage(writer);
			}
		}

		#endregion event handlers

		public bool Verbose
		{
			get { return m_verbose; }
		}

		public TextWriter Out
		{
			get { return m_outWriter; }
		}

		public TextWriter Error
		{
			get { return m_errorWriter; }
		}

		public TextWriter Warning
		{
			get { return m_warningWriter; }
		}

		public ArgumentList Arguments
		{
			get { return m_arguments; }
		}
		public OptionList Options
		{
			get { return m_options; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public Version VersionNumber
		{
			get { return m_version; }
			set { m_version = value; }
		}

		#region private methods

		private string GetCopyrightString()
		{
			object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

			if (attributes.Length == 0)
			{
				return string.Empty;
			}

			return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
		}

		private void WriteLineBreak(StreamWriter writer)
		{
			writer.WriteLine("--------------------------------------------------------------------");
		}

		#endregion private methods
		#region public methods

		public void PrintUsage()
		{
			using (StreamWriter writer = new StreamWriter(Console.OpenStandardOutput()))
			{
				PrintUsage(writer);
			}
		}

		private void PrintUsage(StreamWriter writer)
		{
			writer.WriteLine(m_description);
			writer.WriteLine();

			StringBuilder builder = new StringBuilder();

			CallingModuleDetails details = new CallingModuleDetails();
			builder.AppendFormat("{0}", details.Name);

			// Builds a line such as "prog.exe[ -h][ -v][ -o output] in [out]". Hidden options are
			// left out, arguments below MinimumCount appear bare, and later arguments are
			// bracketed as optional.
			foreach (Option option in m_options.RegisteredOptions)
			{
				if (!option.Hidden)
				{
					builder.AppendFormat("[{0}]", option.ExampleUsage());
				}
			}

			int index = 0;
			foreach (Argument argument in m_arguments.RegisteredArguments)
			{
				if (index < m_arguments.MinimumCount)
				{
					builder.AppendFormat(" {0}", argument.Name);
				}
				else
				{
					builder.AppendFormat(" [{0}]", argument.Name);
				}
				++index;
			}

			writer.WriteLine(builder.ToString());
			writer.WriteLine();

			for (int i = 0; i < m_options.RegisteredOptions.Count; ++i)
			{
				if (!m_options.RegisteredOptions[i].Hidden)
				{
					writer.WriteLine(m_options.RegisteredOptions[i].HelpString());
				}
			}
			writer.WriteLine();

			for (int i = 0; i < m_arguments.RegisteredArguments.Count; ++i)
			{
				writer.WriteLine(m_arguments.RegisteredArguments[i].HelpString());
			}
			writer.WriteLine();

			writer.Flush(); //should dispose flush buffers before closing, so this is rednundant

			return;
		}

		public void PrintHeader(StreamWriter writer)
		{
			// Prints at most once per instance, so calls after the first do nothing.
			if (!m_headerPrinted)
			{
				writer.WriteLine("-- {0}", Name);
				writer.WriteLine("-- {0}", VersionNumber);
				writer.WriteLine("-- {0}", GetCopyrightString());
				writer.Flush(); //should dispose flush buffers before closing, so this is rednundant
				m_headerPrinted = true;
			}
		}

		public void Run(string[] args)
		{
			using (StreamWriter printWriter = new StreamWriter(Console.OpenStandardOutput()))
			{
				try
				{
					Parse(args);

					// Verbose is set only by the -v handler during Parse, so the header is printed
					// only after parsing succeeds.
					if (Verbose)
					{
						PrintHeader(printWriter);
					}
				}
				catch (Exception e)
				{
					// When -h was given, its handler has already printed usage, so usage is not
					// printed a second time.
					if (!m_options.OptionProvided("h"))
					{
						PrintUsage(printWriter);
					}

					throw e;
				}
			}
		}

		private void Parse(string[] args)
		{
			// Options are parsed before arguments because OptionList.Parse removes option keys and
			// their values from this list, leaving only positional strings.
			List<string> arguments = new List<string>(args);
			m_options.Parse(ref arguments);
			m_arguments.Parse(ref arguments);
		}

		/// <summary>
		/// Registers option strings in the '-s|long:' format and sets the minimum positional count,
		/// which turns on the count check in ArgumentList.Parse.
		/// </summary>
		public void Register(string[] options, uint numberOfArgs)
		{
			m_options.Register(options);
			m_arguments.RegisterMinimumCount(numberOfArgs);
		}

		public void Register(Option[] options, uint numberOfArgs)
		{
			m_options.Register(options);
			m_arguments.RegisterMinimumCount(numberOfArgs);
		}

		public void Purge()
		{
			PurgeRegisteredArguments();
			PurgeRegisteredOptions();
		}

		public void PurgeRegisteredOptions()
		{
			// The new list is empty, so the built-in help and verbose options are no longer
			// registered after this call.
			m_options = new OptionList();
		}

		public void PurgeRegisteredArguments()
		{
			m_arguments.RegisterMinimumCount(0);
			m_arguments = new ArgumentList();
		}

		#endregion public methods

		#region private member declarations
		private string					m_description;
		private ArgumentList			m_arguments;
		private OptionList				m_options;
		private string					m_name;
		private Version					m_version;
		private Option					m_helpOption;
		private Option					m_verboseOption;
		private TextWriter				m_outWriter;
		private TextWriter				m_warningWriter;
		private TextWriter				m_errorWriter;
		private bool					m_headerPrinted;
		private bool					m_verbose;
		#endregion private member declarations
	}
}
