using Home.Scripting.Attributes;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Home.Core.Logging;

namespace LanvalioApi.Core.Debug
{
    /// <summary>
    /// Provides simple file logging functionality, allowing output from a program to be written to a log file.
    /// </summary>
    [LanvalioClassDoc("Logger", "Provides simple file logging functionality, allowing output from a program to be written to a log file.")]
    [LANVALIOLibrary("Debug")]
    [LanvalioVersion("1.60")]
    [LanvalioAuthor("author_one@devteam.example")]
    [LanvalioExample("Examples/logger_example.py")]
    [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    public class Logger
    {
        /// <summary>
        /// Each instance holds its own log4net logger, named by the log file path passed to the
        /// constructor.
        /// </summary>
        private ILog m_logger;


        /// <summary>
        /// Logger constructor
        /// </summary>
        /// <param name="logFilePath">The path of the file to write all logged messages to</param>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioConstructorDoc("Logger", "Creates a new Logger")]
        [LanvalioAuthor("author_one@devteam.example")]
        public Logger(
            [LanvalioParameterDoc("logFilePath", "The path of the file to write all logged messages to")] string logFilePath)
        {
            Home.Core.Logging.Helpers.Initialize();

            // The file path doubles as the logger name, so two Logger objects built with the same
            // path get the same log4net logger and share its appenders.
            m_logger = log4net.LogManager.GetLogger(Assembly.GetExecutingAssembly(), logFilePath);

            log4net.Repository.ILoggerRepository repository = log4net.LogManager.GetRepository(Assembly.GetExecutingAssembly());
            // Setting the repository threshold to All lets messages of every level through, so the
            // four Log methods below are never filtered out at repository level.
            repository.Threshold = Level.All;

            log4net.Repository.ILoggerRepository[] repositories = LogManager.GetAllRepositories();

            foreach(log4net.Repository.ILoggerRepository repo in repositories)
            {
                // This cast assumes every repository is a log4net Hierarchy; any other repository
                // type throws InvalidCastException here.
                log4net.Repository.Hierarchy.Hierarchy hierarchy = (log4net.Repository.Hierarchy.Hierarchy)repo;
                log4net.Core.ILogger[] loggers = hierarchy.GetCurrentLoggers();

                foreach (var _ilogger in loggers)
                {
                    // The name is lower-cased before the prefix test, so the match ignores case.
                    string logger_name = _ilogger.Name.ToLower();
                    if (logger_name.StartsWith("nhibernate"))
                    {
                        log4net.Repository.Hierarchy.Logger logger = ((log4net.Repository.Hierarchy.Logger)_ilogger);
                        // Loggers whose names begin with "nhibernate" are switched off in every
                        // repository, keeping their output away from this logger.
                        logger.Level = hierarchy.LevelMap["OFF"];
                    }
                }
            }

            // The file appender is added last, after the repository setup above, so it is attached
            // to the logger that was just configured.
            Home.Core.Logging.Helpers.AddFileAppender(m_logger, logFilePath, false);
        }


        /// <summary>
        /// Clears the log
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("ClearLog", "Clears the log")]
        [LanvalioAuthor("author_one@devteam.example")]
        public void ClearLog()
        {
            // Retrieve the log file from the logger, close it, clear the contents, then re-register the logger.
            // Attempting to clear the log file through the File.Create function fails because the logger will still
            // have a read lock on the file
            log4net.Repository.Hierarchy.Logger logger = m_logger.Logger as log4net.Repository.Hierarchy.Logger;
            // With no appender attached there is no file to clear, so this throws instead of
            // indexing into an empty collection.
            if (logger.Appenders.Count < 1)
            {
                throw new Exception("Failed to clear log file: No registered log files could be found");
            }

            // Only the first appender is cleared; it is taken to be the file appender added by the
            // constructor or by an earlier ClearLog.
            IAppender appender = logger.Appenders[0];
            FileAppender fileAppender = appender as FileAppender;
            // The appender is removed before the file is truncated so its handle on the file no
            // longer blocks the write below.
            Home.Core.Logging.Helpers.RemoveAppender(m_logger, fileAppender);

            Stream stream = File.OpenWrite(fileAppender.File);
            // Truncating to length 0 empties the file in place, keeping the same path for the
            // appender that is re-added.
            stream.SetLength(0);
            stream.Close();

            // The appender is re-added for the same file path so that later messages go on being
            // written to the now empty log.
            Home.Core.Logging.Helpers.AddFileAppender(m_logger, fileAppender.File, false);
        }


        /// <summary>
        /// Writes the info message to the log
        /// </summary>
        /// <param name="info">The message to log</param>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("LogInfo", "Writes the info message to the log")]
        [LanvalioAuthor("author_one@devteam.example")]
        public void LogInfo(
            [LanvalioParameterDoc("info", "The message to log")] string info)
        {
            m_logger.Info(info);
        }


        /// <summary>
        /// Writes the warning to the log
        /// </summary>
        /// <param name="warning">The warning to log</param>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("LogWarning", "Writes the warning to the log")]
        [LanvalioAuthor("author_one@devteam.example")]
        public void LogWarning(
            [LanvalioParameterDoc("warning", "The warning to log")] string warning)
        {
            m_logger.Warn(warning);
        }


        /// <summary>
        /// Writes the error to the log
        /// </summary>
        /// <param name="error">The error to log</param>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("LogError", "Writes the error to the log")]
        [LanvalioAuthor("author_one@devteam.example")]
        public void LogError(
            [LanvalioParameterDoc("error", "The error to log")] string error)
        {
            m_logger.Error(error);
        }


        /// <summary>
        /// Writes the fatal error to the log
        /// </summary>
        /// <param name="fatal">The fatal error to log</param>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("LogFatal", "Writes the fatal error to the log")]
        [LanvalioAuthor("author_one@devteam.example")]
        public void LogFatal(
            [LanvalioParameterDoc("error", "The fatal error to log")] string fatal)
        {
            m_logger.Fatal(fatal);
        }
    }
}
