// Stand-in for the outside Pridaren framework: PythonService, the script console service of the editor host, handing on to IronPython. Written from this project's callers.
using System;
using System.Reflection;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Pridaren.Editors.Plugins;

namespace Pridaren.Editors.Services
{
    /// <summary>
    /// Runs Python scripts in one IronPython scope that the editor's objects and types are put in.
    /// TODO(F/G): derive from Belravel.Atf.Applications.PythonService once G lands (that also
    /// brings the help command event with its G argument type).
    /// </summary>
    public class PythonService : PluginBase
    {
        private ScriptEngine m_engine;
        private ScriptScope m_scope;

        public PythonService()
        {
            m_engine = Python.CreateEngine();
            m_scope = m_engine.CreateScope();
        }

        public ScriptEngine Engine
        {
            get { return m_engine; }
        }

        public ScriptScope Scope
        {
            get { return m_scope; }
        }

        /// <summary>
        /// Raised when a script asks for the tests to run.
        /// </summary>
        public event EventHandler OnTestCommand;

        /// <summary>
        /// Makes the assembly's namespaces importable from scripts.
        /// </summary>
        public void LoadAssembly(Assembly assembly)
        {
            m_engine.Runtime.LoadAssembly(assembly);
        }

        /// <summary>
        /// Runs "from ns import name" in the scope.
        /// </summary>
        public void ImportType(string ns, string name)
        {
            m_engine.Execute(string.Format("from {0} import {1}", ns, name), m_scope);
        }

        public void SetObject(string name, object value)
        {
            m_scope.SetVariable(name, value);
        }

        /// <summary>
        /// Runs the file in the scope; isInternal marks the editor's own startup scripts.
        /// </summary>
        public object RunFile(string path, bool isInternal)
        {
            ScriptSource source = m_engine.CreateScriptSourceFromFile(path);
            return source.Execute(m_scope);
        }

        /// <summary>
        /// Runs the text as a whole file (statements), not as one console line.
        /// </summary>
        public object RunCommandAsFile(string script, bool isInternal)
        {
            ScriptSource source = m_engine.CreateScriptSourceFromString(script, SourceCodeKind.File);
            return source.Execute(m_scope);
        }

        /// <summary>
        /// Compiles the text as a whole file without running it; throws on a syntax error.
        /// </summary>
        public void CompileCommandAsFile(string script, bool isInternal)
        {
            ScriptSource source = m_engine.CreateScriptSourceFromString(script, SourceCodeKind.File);
            source.Compile();
        }

        /// <summary>
        /// Prints a script's exception as the engine formats it.
        /// </summary>
        public void HandleException(Exception exception)
        {
            PrintError(m_engine.GetService<ExceptionOperations>().FormatException(exception));
        }

        public void PrintMessage(string message)
        {
            Print(message, false);
        }

        public void PrintError(string message)
        {
            Print(message, true);
        }

        private void Print(string message, bool isError)
        {
            Pridaren.Editors.Host.OutputService output = Plugins == null ? null : Plugins.GetPlugin<Pridaren.Editors.Host.OutputService>();
            if (output != null)
            {
                output.Write(message + "\n");
            }
            else if (isError)
            {
                Console.Error.WriteLine(message);
            }
            else
            {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// Raises OnTestCommand; scripts call it to start the tests.
        /// </summary>
        public void RunTests()
        {
            if (OnTestCommand != null)
            {
                OnTestCommand(this, EventArgs.Empty);
            }
        }
    }
}
