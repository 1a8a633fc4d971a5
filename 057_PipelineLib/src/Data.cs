/*
 * Holds the data model of a pipeline step, runs each step, and shares a log and pipeline lookup
 * between processes over .NET remoting IPC. A Process is read from XML; Resolve copies it with
 * every string expanded by a StringResolver, and Execute starts it through StartProcess, then
 * waits for either its exit or a cancel signal. File and sub-pipeline steps do their work at once
 * on the calling thread and then launch a no-op command, so every step type ends through RunProc
 * and the same exit-code check. Services registers the singleton PipelineLog and PipelineServices
 * on the "HomePipeline" port, and any process reaches them through GetService. ProcessOutputParse
 * turns each line a child process prints into a log entry or a progress report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace PipelineLib
{
    //  BEGIN BASIC DATA TYPES

    [Serializable]
    public enum GuiType { DropDown };
    /// <summary>
    /// PipelineLog counts Error entries, and ProcessOutputParse maps a validation type of "Debug"
    /// to None.
    /// </summary>
    public enum EntryType { None, Error, Warning, Report }
    /// <summary>
    /// The step type picks both the StartProcess branch and the separator ConcatenatedArguments
    /// puts after each argument.
    /// </summary>
    [Serializable]
    public enum ProcessType { Run, RunPipeline, CreateFile, AppendFile, DeleteFile };

    //  END BASIC DATA TYPES

    //  BEGIN SERIALIZABLE CLASSES

    [Serializable]
    public class Process
    {
        /// <summary>
        /// Starts as an empty list, so Arguments, ConcatenatedArguments and Resolve can enumerate
        /// it when the XML gives no arguments.
        /// </summary>
        private List<String> _args = new List<String>();
        private string _caption;
        private string _description;
        private string _command;
        private string _startDir;
        private ProcessType _processType;
        private string _keyword;
        /// <summary>
        /// When a RunPipeline step sets this, StartProcess reads the file and runs the sub-pipeline
        /// once per line.
        /// </summary>
        private string _stdinFile;
        /// <summary>
        /// ProcessSet's string indexer matches on this value, which is how ProcessReference finds
        /// its step.
        /// </summary>
        private string _id;

        [XmlAttribute("id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public ProcessType ProcessType
        {
            get { return _processType; }
            set { _processType = value; }
        }

        public string Keyword
        {
            get { return _keyword; }
            set { _keyword = value; }
        }

        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public string StartDir
        {
            get { return _startDir; }
            set { _startDir = value; }
        }

        /// <summary>
        /// Each argument is written as its own Arg element inside the Arguments element.
        /// </summary>
        [XmlArrayItem("Arg")]
        public List<String> Arguments
        {
            get { return _args; }
            set { _args = value; }
        }

        public string StdinFile
        {
            get { return _stdinFile; }
            set { _stdinFile = value; }
        }

        /// <summary>
        /// Left out of XML because it is derived from Arguments, which is already serialized.
        /// </summary>
        [XmlIgnore]
        public string ConcatenatedArguments
        {
            // The separator goes after every argument, the last one included: a Run step with "-a"
            // and "b" gives "-a b ", a CreateFile step gives "-a\nb\n", and RunPipeline or
            // DeleteFile gives "-ab".
            get {
                string argsep;

                switch (ProcessType) 
                {
                    case ProcessType.Run:
                        argsep = " ";
                        break;
                    case ProcessType.CreateFile:
                    case ProcessType.AppendFile:
                        argsep = "\n";
                        break;
                    default:
                        argsep = "";
                        break;
                }

                StringBuilder conargs = new StringBuilder();
                foreach (string a in Arguments)
                {
                    conargs.Append(a);
                    conargs.Append(argsep);
                }

                return conargs.ToString();
            }

            // Replaces the whole list with one element holding the given string, so reading it
            // back yields that string plus one trailing separator.
            set {
                Arguments.Clear();
                Arguments.Add(value);
            }
        }

        /// <summary>
        /// Returns a new Process and leaves this one unchanged; Id and the argument request
        /// settings are not copied, so the copy keeps their defaults.
        /// </summary>
        public Process Resolve(StringResolver resolver)
        {
            Process p = new Process();

            p.ProcessType = ProcessType;
            p.Keyword = resolver.ResolveString(Keyword);
            p.Caption = resolver.ResolveString(Caption);
            p.Description = resolver.ResolveString(Description);
            p.Command = resolver.ResolveString(Command);

            // RunPipeline arguments stay separate because GetAliasesFromArguments parses each one
            // as name=value; other types are joined, resolved as one string, and stored back as a
            // single argument.
            if (ProcessType == ProcessType.RunPipeline)
            {
                foreach (string a in Arguments)
                {
                    // '^' becomes '$' only after resolving, so "^OUT=x" reaches the sub-pipeline
                    // as "$OUT=x" without being expanded in this pass.
                    p.Arguments.Add(resolver.ResolveString(a).Replace('^', '$'));
                }
            }
            else
            {
                // The joined string keeps its trailing separator: Run arguments "a" and "b"
                // resolve to the single argument "a b ", which StartProcessRun later reads as "a b
                // ".
                string conargs = resolver.ResolveString(ConcatenatedArguments);
                p.ConcatenatedArguments = conargs.Replace('^', '$');
            }

            p.StartDir = resolver.ResolveString(StartDir);
            p.StdinFile = resolver.ResolveString(StdinFile);
            return p;
        }

        private class ProcExit
        {
            /// <summary>
            /// The event Execute waits on; ProcessExitHandler sets it.
            /// </summary>
            EventWaitHandle m_event;

            //  This class is used to handle the event when the process completes.
            //
            public ProcExit(EventWaitHandle ev)
            {
                m_event = ev;
                // Clears any earlier signal, so only this process's exit can set it after Start.
                m_event.Reset();
            }
                        
            public void ProcessExitHandler(
                Object sender,
                EventArgs e)
            {
                // Called by the Exited event; setting the handle wakes the WaitAny in Execute.
                m_event.Set();
            }
        }

        /***********************************************************
         *
         *  Code to manage a Process's user argument requests
         *
         */

        public List<DynamicArgRequest> DynamicArgRequestList
        {
            get { return _argRequestList; }
            set { _argRequestList = value; }
        }

        /// <summary>
        /// Starts empty, so the list is null only if a caller sets it to null.
        /// </summary>
        private List<DynamicArgRequest> _argRequestList = new List<DynamicArgRequest>();

        //  The user-visible name this argument request set should appear under.
        //
        public string ArgRequestListCaption
        {
            get { return _argRequestListCaption; }
            set { _argRequestListCaption = value; }
        }
        private string _argRequestListCaption = "Untitled";

        //  When this is false, the Arg Request List should be hidden from the user.
        //
        public bool ArgRequestListVisible
        {
            get { return _argRequestListVisible; }
            set { _argRequestListVisible = value; }
        }
        private bool _argRequestListVisible = true;

        /***********************************************************
         *
         *  Code to execute this process.
         *
         */

        public void Execute(StringResolver resolver, PipelineProgressListener listener, WaitHandle cancelEvent)
        {
            // Starts unsignaled; RunProc hooks it to the child's Exited event for every step type.
            ManualResetEvent exited = new ManualResetEvent (false);
            // A null result means RunProc caught a Win32Exception; file deletes, writes and
            // sub-pipeline runs have already happened by then.
            System.Diagnostics.Process proc = StartProcess(resolver, listener, exited, cancelEvent);

            if (proc == null)
            {
                throw new PipelineExecutionException("Could not start task '" + Description + "'");
            }
            else
            {
                // WaitAny returns the index of the handle that fired: 0 for exit, 1 for cancel.
                // When both are already set it returns the lower index, so the exit wins.
                int res = WaitHandle.WaitAny(new WaitHandle [2] { exited, cancelEvent });

                if (res == 1)
                {
                    try 
                    {
                        // Kill throws InvalidOperationException if the process has already exited;
                        // that is ignored, so the cancel exception is still thrown.
                        proc.Kill();
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    throw new PipelineExecutionException("Pipeline Execution Cancelled");
                }

                // if the process exits, we know that it must be complete.
                //
                proc.WaitForExit();

                //   At this point, we should make sure that the process actually exited
                //      successfully. If our process can pass on its exit code, then we
                //      can check for that here.

                if (proc.ExitCode != 0)
                {
                    // Any nonzero code fails the step; for file and sub-pipeline steps, this is
                    // the code of the no-op command.
                    throw new PipelineExecutionException("The task '" + Description + "' failed.");
                }
            }
        }

        /// <summary>
        /// Only the RunPipeline branches use resolver and cancelEvent; the other step types use
        /// their fields as they are, so alias expansion for them comes from Resolve.
        /// </summary>
        public System.Diagnostics.Process StartProcess(StringResolver resolver, PipelineProgressListener listener, EventWaitHandle exitEvent, WaitHandle cancelEvent)
        {
            switch (ProcessType)
            {
                case ProcessType.Run:
                    return StartProcessRun(listener, exitEvent);
                case ProcessType.RunPipeline:
                        // A non-null StdinFile switches to batch mode, one sub-pipeline run per
                        // line of that file.
                        if (StdinFile != null)
                        {
                            return StartProcessRunPipelineBatch(resolver, listener, exitEvent, cancelEvent);
                        }
                        else
                        {
                            return StartProcessRunPipeline(resolver, listener, exitEvent, cancelEvent);
                        }
                case ProcessType.CreateFile:
                    return StartProcessCreateFile(listener, exitEvent);
                case ProcessType.AppendFile:
                    return StartProcessAppendFile(listener, exitEvent);
                case ProcessType.DeleteFile:
                    return StartProcessDeleteFile(listener, exitEvent);
                default:
                    // Reached only for an integer cast to ProcessType that matches none of the
                    // named values.
                    throw new ArgumentException("Unknown Process Type");
            }
        }

        public System.Diagnostics.Process StartProcessDeleteFile(PipelineProgressListener listener, EventWaitHandle exitEvent)
        {
            // Command holds the path; File.Delete does not throw when the file is absent.
            File.Delete(Command);
            return RunProc(GetDummyProcess(), listener, exitEvent);
        }

        public System.Diagnostics.Process StartProcessAppendFile(PipelineProgressListener listener, EventWaitHandle exitEvent)
        {
            // AppendText creates the file if it is missing, and each argument is followed by a
            // newline.
            StreamWriter sw = File.AppendText(Command);
            sw.Write(ConcatenatedArguments);
            sw.Close();
            return RunProc(GetDummyProcess(), listener, exitEvent);
        }

        public System.Diagnostics.Process StartProcessCreateFile(PipelineProgressListener listener, EventWaitHandle exitEvent)
        {
            // This StreamWriter constructor overwrites an existing file and writes UTF-8.
            StreamWriter sw = new StreamWriter(Command);
            sw.Write(ConcatenatedArguments);
            sw.Close();
            return RunProc(GetDummyProcess(), listener, exitEvent);
        }

        /// <summary>
        /// Runs the named sub-pipeline to its end on the calling thread and only then starts the
        /// no-op process, so Execute's own wait begins after the sub-pipeline has returned.
        /// </summary>
        public System.Diagnostics.Process StartProcessRunPipeline(StringResolver resolver, PipelineProgressListener listener, EventWaitHandle exitEvent, WaitHandle cancelEvent)
        {
            string pipelineName = Command;

            //  Take the arguments and parse them as "key=value" tuples.
            //
            // First, get the default aliases from the parent pipeline.
            StringResolver pipelineResolver = new StringResolver(resolver);

            //  Then, get the arguments from the process and set them in the aliases.
            //
            GetAliasesFromArguments(pipelineResolver);

            //  Now, get and execute the requested pipeline.

            Pipeline subPipeline
                = Services.GetPipelineServices().GetPipeline(pipelineName);

            if (subPipeline == null)
            {
                throw new PipelineExecutionException("Pipeline '" + pipelineName + "' was not found");
            }

            // Uses the copied resolver, so aliases set from this step's arguments do not change
            // the parent's resolver.
            subPipeline.Execute(pipelineResolver, listener, cancelEvent);

            return RunProc(GetDummyProcess(), listener, exitEvent);
        }

        /// <summary>
        /// Same setup as StartProcessRunPipeline, then runs the sub-pipeline once for each line of
        /// StdinFile; an empty file gives zero runs.
        /// </summary>
        public System.Diagnostics.Process StartProcessRunPipelineBatch(StringResolver resolver, PipelineProgressListener listener, EventWaitHandle exitEvent, WaitHandle cancelEvent)
        {
            string pipelineName = Command;

            //  Take the arguments and parse them as "key=value" tuples.
            //
            // First, get the default aliases from the parent pipeline.
            StringResolver pipelineResolver = new StringResolver(resolver);

            //  Then, get the arguments from the process and set them in the aliases.
            //
            GetAliasesFromArguments(pipelineResolver);

            //  Now, get and execute the requested pipeline.

            Pipeline subPipeline
                = Services.GetPipelineServices().GetPipeline(pipelineName);

            if (subPipeline == null)
            {
                throw new PipelineExecutionException("Pipeline '" + pipelineName + "' was not found");
            }

            LinkedList<Dictionary<String, String>> aliasList
                = new LinkedList<Dictionary<String, String>>();

            // Each line becomes one dictionary, blank lines included, so the run count equals the
            // file's line count.
            StringResolver.ParseAliasFile(StdinFile, ref aliasList);


            int indicesDone = 0;
            // The total is fixed before the loop, while the list shrinks by one entry per pass.
            int indicesTotal = aliasList.Count;

            while (indicesDone < indicesTotal)
            {
                // Reported before each run, so with three lines the listener sees (0,3), (1,3) and
                // (2,3), never (3,3).
                listener.OnBatchProgress(indicesDone, indicesTotal);

                if (aliasList.Count > 0)
                {
                    Dictionary<String, String> newAliases = aliasList.First.Value;
                    aliasList.RemoveFirst();

                    foreach (KeyValuePair<string, string> kvp in newAliases)
                    {
                        // Aliases carry over between runs: if line one sets $A and $B and line two
                        // sets only $A, the second run still sees line one's $B.
                        pipelineResolver.Add(kvp.Key, kvp.Value);
                    }
                }

                //  Execute once per new alias.
                //
                subPipeline.Execute(pipelineResolver, listener, cancelEvent);

                indicesDone++;
            }

            return RunProc(GetDummyProcess(), listener, exitEvent);
        }

        /// <summary>
        /// The name is the text before the first '=' and the value is everything after it; an
        /// argument without '=' fails the match, gives an empty name and is skipped. A '^' in the
        /// name turns into '$', so "^OUT=c:\x" sets the alias "$OUT".
        /// </summary>
        private void GetAliasesFromArguments(StringResolver pipelineResolver)
        {
            Regex regex;
            Match match;

            foreach (string arg in Arguments)
            {
                regex = new Regex("([^=]+)=(.*)");
                match = regex.Match(arg);

                string name = match.Groups[1].Value.Replace('^','$');
                string value = match.Groups[2].Value;

                if (name != "")
                {
                    pipelineResolver.Add(name, value);
                }
            }
        }

        /// <summary>
        /// Command is the program to run, and the arguments are joined with spaces, including a
        /// trailing one.
        /// </summary>
        public System.Diagnostics.Process StartProcessRun(PipelineProgressListener listener, EventWaitHandle exitEvent)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = Command;
            proc.StartInfo.Arguments = ConcatenatedArguments;
            return RunProc(proc, listener, exitEvent);
        }

        /// <summary>
        /// A command that exits at once, giving file and sub-pipeline steps a real process whose
        /// exit and exit code Execute can wait on; it needs the Windows cmd shell.
        /// </summary>
        private System.Diagnostics.Process GetDummyProcess()
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "cmd";
            proc.StartInfo.Arguments = "/c rem do nothing";
            return proc;
        }

        private System.Diagnostics.Process RunProc(
            System.Diagnostics.Process proc,
            PipelineProgressListener listener,
            EventWaitHandle exitEvent)
        {
            proc.StartInfo.CreateNoWindow = true;
            // Redirecting the output streams requires UseShellExecute to be false.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;

            // With a null StartDir, the child starts in this process's current directory.
            if (StartDir != null)
            {
                proc.StartInfo.WorkingDirectory = StartDir;
            }

            // Stdout and stderr lines both go to the same listener handler, one line at a time.
            proc.OutputDataReceived +=
                    new DataReceivedEventHandler(listener.OnProcessOutput);
            proc.ErrorDataReceived +=
                    new DataReceivedEventHandler(listener.OnProcessOutput);

            // Without an exitEvent no Exited handler is hooked; Execute always passes one.
            if (exitEvent != null)
            {
                proc.EnableRaisingEvents = true;
                // The ProcExit constructor resets the event here, before Start, so a fast exit
                // still leaves it set.
                ProcExit pe = new ProcExit(exitEvent);
                proc.Exited +=
                    new EventHandler(pe.ProcessExitHandler);
            }

            try
            {
                proc.Start();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Start throws Win32Exception when the program cannot be found or launched; the
                // null return lets Execute report the step by its Description.
                return null;
            }

            // Asynchronous line reading may only begin after Start; it is what makes the two
            // handlers above fire.
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            return proc;
        }
    }

    /// <summary>
    /// A list of steps with lookup by Id; the string indexer scans in order and returns the first
    /// match, or null if there is none.
    /// </summary>
    [Serializable]
    public class ProcessSet : List<Process>
    {
        public Process this[String id]
        {
            get
            {
                foreach (Process target in this)
                {
                    if (target.Id == id)
                    {
                        return target;
                    }
                }

                return null;
            }
        }
    }

    [Serializable]
    public class ProcessReference
    {
        private string _group;
        private string _processId;
        /// <summary>
        /// Not written to XML, because the Process property has only a getter.
        /// </summary>
        private Process _process;

        [XmlAttribute("id")]
        public string Id
        {
            get { return _processId; }
            set {
                _processId = value;
                // Binds the step as soon as the id is set, so HomePipeline._instance and its
                // ProcessSet must already be filled; an unknown id leaves Process null.
                _process = HomePipeline._instance.ProcessSet[_processId];
            }
        }

        [XmlAttribute("group")]
        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public Process Process
        {
            get { return _process; }
        }
    }

    /// <summary>
    /// Wraps a List so that references can be looked up by Id or by position; the string indexer
    /// returns the first reference whose Id matches, or null.
    /// </summary>
    [Serializable]
    public class ProcessReferenceSet : ICollection<ProcessReference>
    {
        private List<ProcessReference> _list = new List<ProcessReference>();

        public ProcessReference this[String id]
        {
            get
            {
                foreach (ProcessReference target in this)
                {
                    if (target.Id == id)
                    {
                        return target;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// XmlSerializer needs a public int indexer and an Add method on ICollection types; both
        /// pass straight through to _list.
        /// </summary>
        public ProcessReference this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        [XmlElement("Process")]
        public List<ProcessReference> ProcRefList
        {
            get { return _list; }
            set { _list = value; }
        }

       public void Add(ProcessReference item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(ProcessReference item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(ProcessReference[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ProcessReference item)
        {
            return _list.Remove(item);
        }

        public IEnumerator<ProcessReference> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    //  END SERIALIZABLE CLASSES

    //  BEGIN REMOTING CLASSES

    public class PipelineLog : MarshalByRefObject
    {
        /// <summary>
        /// Null until BeginLogging, and WriteLogEntry refuses to write before then.
        /// </summary>
        protected XmlWriter m_writer;
        /// <summary>
        /// Counts Error entries since the last BeginLogging, including those passed over remoting
        /// from other processes.
        /// </summary>
        protected int       m_numErrors;

        internal PipelineLog() { }

        /// <summary>
        /// A null lease gives the remoted singleton an unlimited lifetime, so it is not released
        /// while clients are idle.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

        public void BeginLogging(String filename)
        {
            XmlWriterSettings ws = new XmlWriterSettings();
            // CloseOutput makes closing the writer in EndLogging also close the file; entries sit
            // inside the HomeExporterLog root element that is opened below.
            ws.CloseOutput = true;
            ws.Encoding = System.Text.Encoding.UTF8;
            ws.Indent = true;
            ws.OmitXmlDeclaration = true;
            m_writer = XmlWriter.Create(filename, ws);
            m_writer.WriteStartElement("HomeExporterLog");
            m_numErrors = 0;
        }

        public void WriteLogEntry(String message) {
            WriteLogEntry(EntryType.None, message, null, null);
        }

        public void WriteLogEntry(EntryType type, String message) {
            WriteLogEntry(type, message, null, null);
        }

        /// <summary>
        /// All overloads end in the five-argument version, with null for any part not given.
        /// </summary>
        public void WriteLogEntry(EntryType type, String message, String cause, String detail) {
            WriteLogEntry(type, message, cause, detail, null);
        }

        public void WriteLogEntry(
            EntryType type,
            String message,
            String cause,
            String detail,
            String aliases
            )
        {
            if (m_writer == null) {
                throw new InvalidOperationException("Writing log entries before BeginLogging has been called");
            }

            // A null message is dropped without being written or counted as an error.
            if (message == null) {
                return;
            }

            if (type == EntryType.Error) {
                ++m_numErrors;
            }

            // Remoting calls can arrive on different threads; the lock keeps one Entry element
            // from being interleaved with another.
            lock (m_writer)
            {
                m_writer.WriteStartElement("Entry");
                m_writer.WriteElementString("Type", type.ToString());
                // Local time in the current culture's format.
                m_writer.WriteElementString("Time", DateTime.Now.ToString());
                m_writer.WriteElementString("Message", message);
                if (cause != null) {
                    m_writer.WriteElementString("Cause", cause);
                }
                if (detail != null) {
                    m_writer.WriteElementString("Details", detail);
                }
                if (aliases != null) {
                    m_writer.WriteElementString("Aliases", aliases);
                }
                m_writer.WriteEndElement(); // Entry
            }
        }

        /// <summary>
        /// Closes the root element and the file; calling it before BeginLogging fails at the lock
        /// because m_writer is still null.
        /// </summary>
        public void EndLogging()
        {
            lock (m_writer) {
                m_writer.WriteEndElement(); // HomeExporterLog
                m_writer.Close();
            }
        }

        public int ErrorCount {
            get { return m_numErrors; }
        }
    }

    //------------------------------------------------------------------------

    public class PipelineServices : MarshalByRefObject
    {
        /// <summary>
        /// Set only by LoadPipelineFile; AddPipeline, GetPipeline and the fallback in
        /// GetStringResolver all need it.
        /// </summary>
        protected HomePipeline m_pipeline;
        /// <summary>
        /// An optional override; when it is null, GetStringResolver asks the loaded pipeline.
        /// </summary>
        protected StringResolver m_stringResolver;

        internal PipelineServices() { }

        public override object InitializeLifetimeService() {
            return null;
        }

        /// <summary>
        /// Keeps the deserialized pipeline in m_pipeline, while GetHomePipeline returns
        /// HomePipeline._instance instead of this field.
        /// </summary>
        public void LoadPipelineFile(String filename)
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(HomePipeline));
            TextReader reader = new StreamReader(filename);
            m_pipeline = (HomePipeline) serializer.Deserialize(reader);
            reader.Close();
        }

        public HomePipeline GetHomePipeline()
        {
            return HomePipeline._instance;
        }

        public void AddPipeline(String pipelineName, Process[] processSet)
        {
            m_pipeline.AddPipeline(
                                        pipelineName,
                                        processSet);
        }

        public Pipeline GetPipeline(String pipelineName)
        {
            return m_pipeline.PipelineSet[pipelineName];
        }

        public void SetStringResolver( StringResolver r ) {
            m_stringResolver = r;
        }

        public StringResolver GetStringResolver() {
            return (m_stringResolver != null) ? m_stringResolver : m_pipeline.GetStringResolver();
        }

        /// <summary>
        /// Returns an empty list for an unknown pipeline; otherwise, in the pipeline's order, each
        /// command reference with no group or a group in groupNames adds its entry for dcc, with
        /// aliases resolved.
        /// </summary>
        public List<string> GetDccCommands(
            String  pipelineName,
            String  dcc,
            ICollection<String> groupNames
            )
        {
            List<string>    dccCommands = new List<string>();

            Pipeline    pipeline = GetPipeline(pipelineName);
            if (pipeline == null) {
                return dccCommands;
            }

            StringResolver  stringResolver = GetStringResolver();

            foreach (DccCommandReference dccRef in pipeline.DccCommands) {
                if (dccRef.Group == null || groupNames.Contains(dccRef.Group)) {
                    string cmd = dccRef.Command[dcc].Command;
                    cmd = stringResolver.ResolveString(cmd);
                    dccCommands.Add(cmd);
                }
            }

            return dccCommands;
        }
    }

    public class ProcessOutputParse
    {
        /// <summary>
        /// Same parameters as the five-argument PipelineLog.WriteLogEntry, so that method can be
        /// attached directly.
        /// </summary>
        public delegate void ParsedOutputDelegate(
            EntryType type,
            String    message,
            String    cause,
            String    detail,
            String    aliases);
        public delegate void ProgressOutputDelegate(string task, int pct);

        private ParsedOutputDelegate   m_parsedOutput;
        private ProgressOutputDelegate m_progressOutput;

        public event ParsedOutputDelegate ParsedOutput
        {
            add { m_parsedOutput += value; }
            remove { m_parsedOutput -= value; }
        }

        public event ProgressOutputDelegate ProgressOutput
        {
            add { m_progressOutput += value; }
            remove { m_progressOutput -= value; }
        }

        protected void OnParsedOutput(
            EntryType type,
            String    message,
            String    cause,
            String    detail,
            String    aliases
            )
        {
            if (m_parsedOutput != null) {
                m_parsedOutput(type, message, cause, detail, aliases);
            }
        }

        protected void OnProgressOutput(
                string task,
                int percent)
        {
            if (m_progressOutput != null) {
                m_progressOutput(task, percent);
            }
        }

        public void ProcessOutputHandler(object sender, DataReceivedEventArgs args) {
            // A null Data marks the end of that output stream and is skipped.
            if (args.Data != null) {
                LogProcessOutput_SingleLine(args.Data);
            }
        }

        /// <summary>
        /// Checks in order: a "Warning" prefix, then an "Error" prefix (both case-insensitive),
        /// then an XML "&lt;entry&gt;" line, then a trailing '%', and otherwise any non-blank text.
        /// "Errors: 2" is an Error, and "Export: 45%" reports progress ("Export", 45).
        /// </summary>
        public void LogProcessOutput_SingleLine(String line) {
            EntryType entryType = EntryType.Report;
            String message;

            message = line.Trim();

            if (message.StartsWith("Warning", StringComparison.CurrentCultureIgnoreCase))
            {
                entryType = EntryType.Warning;
                OnParsedOutput(entryType, message, null, null, null);
                return;
            }

            if (message.StartsWith("Error", StringComparison.CurrentCultureIgnoreCase))
            {
                entryType = EntryType.Error;
                OnParsedOutput(entryType, message, null, null, null);
                return;
            }

            // Unlike the prefixes above, this match is case-sensitive, and the whole line must
            // parse as a single XML element or LoadXml throws.
            if (message.StartsWith("<entry>"))
            {
                LogProcessOutput_Validation(line);
                return;
            }

            // A line ending in '%' that does not fit "text: digits%" is dropped rather than
            // reported; "100%" has no colon, so it produces nothing.
            if (message.EndsWith("%", StringComparison.CurrentCulture))
            {
                Match match = Regex.Match(message, "([^:]+):\\s*(\\d+)%");
                if (match.Success)
                {
                    OnProgressOutput(match.Groups[1].Value, Int32.Parse(match.Groups[2].Value));
                    return;
                }
            }
            else if (message != "")
            {
                OnParsedOutput(EntryType.Report, message, null, null, null);
            }
        }

        /// <summary>
        /// Each XPath picks a child of the root element, and missing children give null; the
        /// causestring element is passed as the detail argument.
        /// </summary>
        private void LogProcessOutput_Validation(String line) {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(line);

            String type = NodeText(doc, "*/type");
            String message = NodeText(doc, "*/message");
            String cause = NodeText(doc, "*/cause");
            String causeString = NodeText(doc, "*/causestring");
            String aliases = NodeText(doc, "*/aliases");

            OnParsedOutput(ValidationTypeToEntryType(type), message, cause, causeString, aliases);
        }

        private static String NodeText(XmlDocument doc, String xpath) {
            XmlNode node = doc.SelectSingleNode(xpath);
            return (node != null) ? node.InnerText : null;
        }

        private EntryType ValidationTypeToEntryType(String type) {
            // The case labels must match exactly, so "error" falls to the default.
            switch (type) {
            case "Debug": return EntryType.None;
            case "Reminder": return EntryType.Report;
            case "Warning": return EntryType.Warning;
            case "Error": return EntryType.Error;
            }
            // An unknown or missing type is shown as a report, like a plain output line.
            return EntryType.Report;
        }
    }

    //  END REMOTING CLASSES

    //  BEGIN SERVICES CLASS

    public class Services
    {
        /// <summary>
        /// Called once by the server process: it opens the "HomePipeline" IPC port with binary
        /// formatting and publishes one shared PipelineLog at "Log" and one PipelineServices at
        /// "Pipeline".
        /// </summary>
        public static void RegisterWellKnownServices()
        {
            BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
            serverProv.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

            BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();

            System.Collections.IDictionary props = new System.Collections.Hashtable();
            props["portName"] = "HomePipeline";
            System.Runtime.Remoting.Channels.Ipc.IpcChannel ch =
                new System.Runtime.Remoting.Channels.Ipc.IpcChannel(props, clientProv, serverProv);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ch, false);

            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
                typeof(PipelineLog),
                "Log",
                System.Runtime.Remoting.WellKnownObjectMode.Singleton
            );

            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
                typeof(PipelineServices),
                "Pipeline",
                System.Runtime.Remoting.WellKnownObjectMode.Singleton
            );
        }

        /// <summary>
        /// Each process registers its own client channel once, then gets a proxy;
        /// Activator.GetObject does not contact the server, so a missing server shows up on the
        /// first call made through the proxy.
        /// </summary>
        private static Object GetService(Type t, String service)
        {
            try
            {
                BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
                serverProv.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();

                System.Collections.IDictionary props = new System.Collections.Hashtable();
                // The current process handle goes into the port name, so this client's port does
                // not clash with the server's or with other clients' ports.
                string hid = System.Diagnostics.Process.GetCurrentProcess().Handle.ToString();
                props["portName"] = "HomePipelineClient" + hid;
                System.Runtime.Remoting.Channels.Ipc.IpcChannel ch =
                    new System.Runtime.Remoting.Channels.Ipc.IpcChannel(props, clientProv, serverProv);
                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ch, false);
            }
            // A client channel already there is no problem; Mono reports it with other exception types.
            catch (Exception) {}

            return Activator.GetObject(t, "ipc://HomePipeline/" + service);
        }

        public static PipelineLog GetPipelineLog() {
            return (PipelineLog)GetService(typeof(PipelineLog), "Log");
        }

        public static PipelineServices GetPipelineServices() {
            return (PipelineServices)GetService(typeof(PipelineServices), "Pipeline");
        }
    }

    //  END SERVICES CLASS

    //  BEGIN STRING RESOLVER

    [Serializable]
    public class StringResolver
    {
        /// <summary>
        /// Keys are replaced literally wherever they appear; keys from AddAliasSet start with '$',
        /// while Add and AddRawAlias store keys exactly as given.
        /// </summary>
        protected Dictionary<String, String> m_aliases;

        /// <summary>
        /// Copies the dictionary, so aliases added to the new resolver do not reach the source.
        /// </summary>
        public StringResolver(StringResolver from) {
            m_aliases = new Dictionary<String, String>(from.m_aliases);
        }

        public StringResolver(Dictionary<String, String> aliases) {
            m_aliases = new Dictionary<String, String>(aliases);
        }
        
        public StringResolver() {
            m_aliases = new Dictionary<String, String>();
        }

        /// <summary>
        /// Parses one line such as $A="x y" $B=z into {$A: x y, $B: z}. Each key runs from '$' to
        /// the first '=', and its value runs lazily up to the next "$word=" or the end of the line,
        /// with quotes and spaces trimmed from both ends. A repeated key keeps its last value.
        /// </summary>
        private static Dictionary<String, String> AddAliasSet(String aliasSet)
        {
            Dictionary<string, string> tempAliases = new Dictionary<String, String>();

            // Because of the lookahead, a '$' followed by non-space text and '=' inside a value
            // starts a new alias.
            MatchCollection aliases = Regex.Matches(aliasSet, "((\\$[^=]+)=(.*?(?=(\\$[^\\s]+?=)|$)))");

            foreach (Match alias in aliases)
            {
                String key = alias.Groups[2].Value;
                String value = alias.Groups[3].Value.Trim("\" ".ToCharArray());

                if (key != "")
                {
                    tempAliases[key] = value;
                }
            }

            return tempAliases;
        }

        public static void ParseAliasFile(String aliasFile, ref LinkedList<Dictionary<String, String>> aliasList) {
            try {
                TextReader strReader = new StreamReader(aliasFile);
                ParseAliasFile(strReader, ref aliasList);
                strReader.Close();
            } catch (System.Exception) {
                throw;
            }
        }

        public static void ParseAliasFile(TextReader aliasFile, ref LinkedList<Dictionary<String, String>> aliasList) {
            try {
                String line;
                while ((line = aliasFile.ReadLine()) != null) {
                    // A line with no $name= part still adds an empty dictionary.
                    aliasList.AddLast(AddAliasSet(line));
                }
            } catch (System.Exception) {
                throw;
            }
        }

        /// <summary>
        /// Splits at the first '=' only: "a=b=c" stores key "a" with value "b=c", and "=x" stores
        /// the empty key. Without any '=', it returns false and adds nothing.
        /// </summary>
        public bool AddRawAlias(String rawAlias)
        {
            int loc = rawAlias.IndexOf('=');

            if (loc == -1)
            {
                return false;
            }

            String key = rawAlias.Substring(0, loc);
            // The length works out to the rest of the string after the '='.
            String value = rawAlias.Substring(loc+1, rawAlias.Length - (key.Length + 1));

            m_aliases[key] = value;

            return true;
        }

        /// <summary>
        /// Orders keys longest first, so "$OUTDIR" is replaced before "$OUT" can overwrite its
        /// prefix; List.Sort does not keep any fixed order for keys of equal length.
        /// </summary>
        protected class StringLengthComparer : IComparer<KeyValuePair<string, string>>
        {
            public int Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
            {
                return -Comparer<int>.Default.Compare(x.Key.Length, y.Key.Length);
            }
        }

        /// <summary>
        /// Each pass walks the keys longest first and stops at the first key whose Replace changed
        /// the string, which it detects by comparing hash codes; the next pass starts again from
        /// the longest key. With $ROOT=C:\p and $OUT=$ROOT\out, "$OUT\a" becomes "$ROOT\out\a" in
        /// the first pass and "C:\p\out\a" in the second. A null input returns null.
        /// </summary>
        public String ResolveString(String resolve) {
            if (resolve == null) {
                return null;
            }

            String resolved = resolve;

            // Limits the number of passes, so $A=x$A stops after 50 passes with fifty x's before
            // "$A"; a '$' that no alias matches also uses up every pass, and the string is
            // returned as it stands then.
            int recursionLeft = 50;

            List<KeyValuePair<string,string>> keys = new List<KeyValuePair<string,string>>();

            foreach (KeyValuePair<string, string> kp in m_aliases)
                keys.Add(kp);

            keys.Sort(new StringLengthComparer());

            while (resolved.IndexOf('$') != -1 && recursionLeft > 0)
            {
                recursionLeft--;

                foreach (KeyValuePair<string,string> kv in keys)
                {
                    int hash = resolved.GetHashCode();

                    resolved = resolved.Replace(kv.Key, kv.Value);

                    // once a replacement has altered the string, start again
                    // from the longest alias.
                    //
                    if (resolved.GetHashCode() != hash)
                        break;
                }
            }

            return resolved;
        }

        /// <summary>
        /// Overwrites an existing key; the batch loop and argument parsing rely on this to update
        /// aliases.
        /// </summary>
        public void Add(string key, string value)
        {
            m_aliases[key] = value;
        }
    }

    //  END STRING RESOLVER
}

//=========================================================================
//=========================================================================
