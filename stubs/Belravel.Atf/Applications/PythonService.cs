// Stand-in for the outside Belravel.Atf framework: BasicPythonService and PythonService, the scripting service
// that hands on to IronPython (engine, one shared scope, assemblies and types made visible to scripts, files and
// command text run as files) and shows a console docked in the main form ("help ..." and "test" go to the
// OnHelpCommand and OnTestCommand handlers). Written from this project's callers.
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Belravel.Atf.Applications
{
    public class BasicPythonService
    {
        private readonly ScriptEngine m_engine;
        private readonly ScriptScope m_scope;
        private readonly MemoryStream m_output = new MemoryStream();

        /// <summary>A "help" console command: the text after "help", and the stream the answer is written to.</summary>
        public class PythonHelpCommandArgs : EventArgs
        {
            public PythonHelpCommandArgs(string command, Stream outStream)
            {
                Command = command;
                OutStream = outStream;
            }

            public string Command { get; private set; }

            public Stream OutStream { get; private set; }
        }

        public event EventHandler<PythonHelpCommandArgs> OnHelpCommand;

        public event EventHandler OnTestCommand;

        /// <summary>Raised with each piece of text scripts print, and with messages and errors.</summary>
        public event EventHandler<OutputEventArgs> Output;

        public BasicPythonService()
        {
            m_engine = Python.CreateEngine();
            m_scope = m_engine.CreateScope();
            m_engine.Runtime.IO.SetOutput(m_output, Encoding.UTF8);
            m_engine.Runtime.IO.SetErrorOutput(m_output, Encoding.UTF8);
            LoadAssembly(typeof(string).Assembly);
        }

        public ScriptEngine Engine
        {
            get { return m_engine; }
        }

        public ScriptScope Scope
        {
            get { return m_scope; }
        }

        public void LoadAssembly(Assembly assembly)
        {
            m_engine.Runtime.LoadAssembly(assembly);
        }

        /// <summary>Makes a type visible to scripts by its name, as "from ns import name".</summary>
        public void ImportType(string ns, string name)
        {
            m_engine.Execute(string.IsNullOrEmpty(ns) ? "import " + name : "from " + ns + " import " + name, m_scope);
        }

        public void SetObject(string name, object value)
        {
            m_scope.SetVariable(name, value);
        }

        public object GetObject(string name)
        {
            object value;
            return m_scope.TryGetVariable(name, out value) ? value : null;
        }

        /// <summary>Runs a script file in the shared scope; errors are reported, and rethrown for an internal run.</summary>
        public void RunFile(string path, bool isInternal)
        {
            Run(() => m_engine.CreateScriptSourceFromFile(path).Execute(m_scope), isInternal);
        }

        /// <summary>Runs command text as a whole file (several statements), in the shared scope.</summary>
        public void RunCommandAsFile(string command, bool isInternal)
        {
            Run(() => m_engine.CreateScriptSourceFromString(command, SourceCodeKind.File).Execute(m_scope), isInternal);
        }

        /// <summary>Compiles command text as a file without running it, to check it.</summary>
        public void CompileCommandAsFile(string command, bool isInternal)
        {
            Run(() => m_engine.CreateScriptSourceFromString(command, SourceCodeKind.File).Compile(), isInternal);
        }

        /// <summary>Runs one console statement or expression; returns what it printed and the value of an expression.</summary>
        public string ExecuteStatement(string statement)
        {
            try
            {
                ScriptSource source = m_engine.CreateScriptSourceFromString(statement, SourceCodeKind.InteractiveCode);
                object result = source.Execute(m_scope);
                string printed = TakeOutput();
                if (result != null)
                {
                    printed += m_engine.Operations.Format(result) + Environment.NewLine;
                }
                return printed;
            }
            catch (Exception ex)
            {
                return TakeOutput() + FormatException(ex);
            }
        }

        public string FormatException(Exception ex)
        {
            return m_engine.GetService<ExceptionOperations>().FormatException(ex);
        }

        public void HandleException(Exception ex)
        {
            PrintError(FormatException(ex));
        }

        public void PrintMessage(string message)
        {
            Write(message, false);
        }

        public void PrintError(string message)
        {
            Write(message, true);
        }

        private void Run(Action action, bool isInternal)
        {
            try
            {
                action();
                FlushOutput();
            }
            catch (Exception ex)
            {
                FlushOutput();
                HandleException(ex);
                if (isInternal)
                {
                    throw;
                }
            }
        }

        private string TakeOutput()
        {
            string text = Encoding.UTF8.GetString(m_output.ToArray());
            m_output.SetLength(0);
            return text;
        }

        private void FlushOutput()
        {
            string text = TakeOutput();
            if (text.Length > 0)
            {
                Write(text, false);
            }
        }

        protected virtual void Write(string text, bool isError)
        {
            if (Output != null)
            {
                Output(this, new OutputEventArgs(text, isError));
            }
            else
            {
                (isError ? Console.Error : Console.Out).WriteLine(text);
            }
        }

        /// <summary>Handles a console line: "help ..." and "test" go to their handlers, anything else runs.</summary>
        public string HandleConsoleLine(string line)
        {
            string trimmed = (line ?? string.Empty).Trim();
            if (trimmed == "help" || trimmed.StartsWith("help "))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    OnHelpCommand?.Invoke(this, new PythonHelpCommandArgs(trimmed.Substring(4).Trim(), stream));
                    return Encoding.ASCII.GetString(stream.ToArray()) + Environment.NewLine;
                }
            }
            if (trimmed == "test")
            {
                OnTestCommand?.Invoke(this, EventArgs.Empty);
                return TakeOutput();
            }
            return ExecuteStatement(line);
        }

        public class OutputEventArgs : EventArgs
        {
            public OutputEventArgs(string text, bool isError)
            {
                Text = text;
                IsError = isError;
            }

            public string Text { get; private set; }

            public bool IsError { get; private set; }
        }
    }

    /// <summary>The Python service with its console docked at the bottom of the main form.</summary>
    [Export(typeof(PythonService))]
    [Export(typeof(BasicPythonService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PythonService : BasicPythonService, IInitializable, IControlHostClient
    {
        private readonly IControlHostService m_controlHostService;
        private TextBox m_console;
        private const string Prompt = ">>> ";

        public PythonService()
        {
        }

        [ImportingConstructor]
        public PythonService(IControlHostService controlHostService)
        {
            m_controlHostService = controlHostService;
        }

        public void Initialize()
        {
            CreateConsole(m_controlHostService);
        }

        /// <summary>Makes the console and docks it at the bottom of the main form through the control host service.</summary>
        protected void CreateConsole(IControlHostService controlHostService)
        {
            if (controlHostService == null)
            {
                return;
            }
            m_console = new TextBox();
            m_console.Multiline = true;
            m_console.ScrollBars = ScrollBars.Vertical;
            m_console.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9);
            m_console.Text = Prompt;
            m_console.KeyDown += ConsoleKeyDown;
            Output += (s, e) => Append(e.Text.EndsWith(Environment.NewLine) ? e.Text : e.Text + Environment.NewLine);
            controlHostService.RegisterControl(m_console, new ControlInfo("Python", "Python console", StandardControlGroup.Bottom), this);
        }

        private void Append(string text)
        {
            if (m_console == null)
            {
                return;
            }
            int promptAt = m_console.Text.LastIndexOf(Prompt, StringComparison.Ordinal);
            string typed = promptAt >= 0 ? m_console.Text.Substring(promptAt + Prompt.Length) : string.Empty;
            string before = promptAt >= 0 ? m_console.Text.Substring(0, promptAt) : m_console.Text;
            m_console.Text = before + text + Prompt + typed;
            m_console.SelectionStart = m_console.TextLength;
            m_console.ScrollToCaret();
        }

        private void ConsoleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            e.SuppressKeyPress = true;
            int promptAt = m_console.Text.LastIndexOf(Prompt, StringComparison.Ordinal);
            string line = promptAt >= 0 ? m_console.Text.Substring(promptAt + Prompt.Length) : string.Empty;
            m_console.AppendText(Environment.NewLine);
            string result = HandleConsoleLine(line);
            m_console.AppendText(result + Prompt);
        }

        void IControlHostClient.Activate(Control control)
        {
        }

        void IControlHostClient.Deactivate(Control control)
        {
        }

        bool IControlHostClient.Close(Control control)
        {
            return false;
        }
    }
}
