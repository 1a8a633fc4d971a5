/*
 * Builds and adjusts log4net loggers: Initialize runs BasicConfigurator once, then the Create and
 * Add methods attach trace, file or console appenders to a named logger by casting its ILog.Logger
 * to the hierarchy Logger. CreateConsoleLogger depends on that setup having put a ConsoleAppender
 * on the root logger. LogStart and LogEnd share one static stopwatch and label, so LogEnd reports
 * on the most recent LogStart.
 */
using System;
using System.Diagnostics;
using System.Xml.Xsl;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Config;
using log4net.Core;

namespace Home.Core.Logging
{
	public static class Helpers
	{
		/// <summary>
		/// Static, so BasicConfigurator.Configure runs only on the first Initialize call while this
		/// stays true.
		/// </summary>
		private static bool m_isInitialised = false;

		public static ILog CreateFileLogger(string filename, string name)
		{
			Initialize();
			
			ILog log = LogManager.GetLogger(name);
			AddTraceAppender(log);
			// append is false, so an existing log file at this path is overwritten rather than
			// extended.
			AddFileAppender(log, filename, false);

			return log;
		}//end
		
		public static ILog CreateConsoleLogger(string name)
		{
			Initialize();
			
			ILog log = LogManager.GetLogger(name);
			// Assumes the root logger holds, as its first appender, the ConsoleAppender added by
			// BasicConfigurator. If the root has no appenders, or a different appender first, this
			// line throws.
			ConsoleAppender consoleAppender = ((Logger)log.Logger).Hierarchy.Root.Appenders[0] as ConsoleAppender;
			consoleAppender.Layout = new SimpleLayout();

			return log;
		}//end

		public static void Initialize()
		{
			// If this is the first time we access the logger, initialize it.
			if(!m_isInitialised)
			{
				BasicConfigurator.Configure();
				m_isInitialised = true;
			}
		}//end
		
		public static void SetLevel(ILog logger, Level level)
		{
			((Logger)logger.Logger).Level = level;
		}//end

		public static void AddTraceAppender(ILog logger)
		{
			AddTraceAppender(logger, "%timestamp [%thread] %level %logger %ndc - %message%newline");
		}//end

		public static void AddTraceAppender(ILog logger, string format)
		{
			TraceAppender appender = new TraceAppender();
			AddAppender(appender, logger, format);
		}//end
		
		public static void AddFileAppender(ILog logger, string file, bool append)
		{
			AddFileAppender(logger, file, append, "%timestamp [%thread] %level %logger %ndc - %message%newline");
		}//end
		
		public static void AddFileAppender(ILog logger, string file, bool append, string format)
		{
			FileAppender appender = new FileAppender();
			appender.AppendToFile = append;
			appender.File = file;
			// MinimalLock holds the file open only during each write, so other processes can open
			// it between log calls.
			appender.LockingModel = new FileAppender.MinimalLock();
			
			// Must come after File, AppendToFile and LockingModel are set, since it opens the file
			// using them.
			appender.ActivateOptions();
			AddAppender(appender, logger, format);
		}//end

		public static void AddConsoleAppender(ILog logger)
		{
			ConsoleAppender appender = new ConsoleAppender();
			appender.Layout = new SimpleLayout();
			AddAppender(appender, logger);
		}//end

		private static void AddAppender(AppenderSkeleton appender, ILog logger, string format)
		{
			appender.Layout = new PatternLayout(format);

			((Logger)logger.Logger).AddAppender(appender);
		}//end
		
		private static void AddAppender(AppenderSkeleton appender, ILog logger)
		{
			((Logger)logger.Logger).AddAppender(appender);
		}//end

		public static void RemoveAppender(ILog logger, log4net.Appender.IAppender appenderToRemove)
		{
			Logger loggerImplementation = logger.Logger as Logger;
			try
			{
				loggerImplementation.RemoveAppender(appenderToRemove);
			}
			catch(System.Exception e)
			{
				// The original exception is kept as the inner exception, with the appender's name
				// added to the message.
				string ErrorMessage = string.Format("Failed to remove appender '{0}'", appenderToRemove.Name);
				throw new System.Exception(ErrorMessage, e);
			}
		}//end
		
		public static void RemoveAllAppenders(ILog logger)
		{
			((Logger)logger.Logger).RemoveAllAppenders();
		}//end

		private static Stopwatch watch;
		private static string what;
		
		/// <summary>
		/// Calls to this and LogEnd are removed from builds that lack the DEBUG symbol.
		/// </summary>
		[Conditional("DEBUG")]
		public static void LogStart(string logWhat)
		{
			what = logWhat;
			Trace.WriteLine(string.Format("{0} starting", logWhat));
			watch = new Stopwatch();
			watch.Start();

		}//end

		/// <summary>
		/// Reads the stopwatch that LogStart created, so LogStart must run first; a second LogStart
		/// replaces the label and the timer.
		/// </summary>
		[Conditional("DEBUG")]
		public static void LogEnd()
		{
			watch.Stop();
			Trace.WriteLine(string.Format("{0} took {1}", what, watch.Elapsed));
		}//end
	}//end
} //end
