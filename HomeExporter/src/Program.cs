using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Home.Core;
using PipelineLib;

namespace HomeExporter
{
    /// <summary>
    /// The pipeline runner that ExportConfigRunner starts:
    /// -pipelinename name [-group group]... [-silent] [-log file] [$ALIAS=value]...
    /// It executes the named pipeline through the services the runner hosts, with the runner's
    /// aliases, and writes to the runner's log. Steps whose group is not named are skipped; steps
    /// without a group always run. Started on its own, it hosts the services itself, loads
    /// config/HomePipeline.xml and logs to the -log file; the aliases the runner would set are
    /// then given as $ALIAS=value arguments.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            Home.Core.FileUtils.Primer.Initialise();
            string pipelineName = null;
            string logFile = "HomeExporterLog.xml";
            List<string> groups = new List<string>();
            List<string> aliases = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string nextArg = (i + 1 < args.Length) ? args[i + 1] : "";
                switch (args[i])
                {
                    case "-pipelinename":
                        pipelineName = nextArg;
                        i++;
                        break;
                    case "-group":
                        groups.Add(nextArg);
                        i++;
                        break;
                    case "-log":
                        logFile = nextArg;
                        i++;
                        break;
                    default:
                        // -silent: nothing is shown anyway. $ALIAS=value: an alias for the steps.
                        if (args[i].StartsWith("$"))
                        {
                            aliases.Add(args[i]);
                        }
                        break;
                }
            }
            if (pipelineName == null)
            {
                Console.Error.WriteLine("Usage: HomeExporter -pipelinename name [-group group]... [-silent] [-log file] [$ALIAS=value]...");
                return 1;
            }

            // Hosting fails while the runner holds the services (a RemotingException; Mono throws
            // other types).
            bool hosted = false;
            try
            {
                Services.RegisterWellKnownServices();
                hosted = true;
            }
            catch (Exception)
            {
            }

            PipelineServices services = Services.GetPipelineServices();
            if (hosted)
            {
                services.LoadPipelineFile(Path.Combine(PathUtils.GetToolsRoot(), "config/HomePipeline.xml"));
            }

            PipelineLog log = Services.GetPipelineLog();
            if (hosted)
            {
                log.BeginLogging(logFile);
            }

            int exitCode = 0;
            try
            {
                Pipeline pipeline = services.GetPipeline(pipelineName);
                if (pipeline == null)
                {
                    throw new PipelineExecutionException("Pipeline '" + pipelineName + "' was not found");
                }
                StringResolver resolver = services.GetStringResolver();
                foreach (string alias in aliases)
                {
                    resolver.AddRawAlias(alias);
                }
                pipeline.Execute(resolver, new ExporterListener(log, groups), new ManualResetEvent(false));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                log.WriteLogEntry(EntryType.Error, e.Message);
            }

            // Errors reported by the steps' output count as a failed export too.
            if (log.ErrorCount > 0)
            {
                exitCode = 1;
            }
            if (hosted)
            {
                log.EndLogging();
            }
            return exitCode;
        }
    }

    /// <summary>
    /// Runs the steps of the chosen groups, shows progress on the console and writes each step and
    /// the parsed output of its program to the log.
    /// </summary>
    class ExporterListener : PipelineProgressListener
    {
        private PipelineLog m_log;
        private List<string> m_groups;
        private ProcessOutputParse m_parse = new ProcessOutputParse();

        public ExporterListener(PipelineLog log, List<string> groups)
        {
            m_log = log;
            m_groups = groups;
            m_parse.ParsedOutput += new ProcessOutputParse.ParsedOutputDelegate(m_log.WriteLogEntry);
            m_parse.ProgressOutput += new ProcessOutputParse.ProgressOutputDelegate(OnProgressOutput);
        }

        private void OnProgressOutput(string task, int pct)
        {
            Console.WriteLine("{0}: {1}%", task, pct);
        }

        public override void OnBatchProgress(int index, int count)
        {
            Console.WriteLine("Batch {0} of {1}", index + 1, count);
        }

        public override void OnPipelineProgress(int index, int count)
        {
            Console.WriteLine("Step {0} of {1}", index + 1, count);
        }

        public override bool OnExecuteTask(PipelineLib.Process proc, string group)
        {
            if (group != null && !m_groups.Contains(group))
            {
                return false;
            }
            string name = (proc.Description != null) ? proc.Description : proc.Command;
            Console.WriteLine(name);
            m_log.WriteLogEntry(EntryType.None, "Executing: " + name);
            return true;
        }

        public override void OnExecutedTask(PipelineLib.Process proc, string group)
        {
        }

        public override void OnProcessOutput(object sender, DataReceivedEventArgs e)
        {
            m_parse.ProcessOutputHandler(sender, e);
        }
    }
}
