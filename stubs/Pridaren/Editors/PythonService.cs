// Stand-in for the outside Pridaren framework: PythonService, the script console service of the editor host: the Belravel.Atf Python service (IronPython) as a Pridaren plug-in. Written from this project's callers.
using System;
using Pridaren.Editors.Plugins;

namespace Pridaren.Editors.Services
{
    /// <summary>
    /// Runs Python scripts in one IronPython scope that the editor's objects and types are put in;
    /// being the Belravel.Atf service, it is found as either, and its console is docked in the
    /// main form through the host's control host service. What scripts print goes to the output
    /// service when there is one.
    /// </summary>
    public class PythonService : Belravel.Atf.Applications.PythonService, IPlugin
    {
        private bool m_initialized;
        private PluginDictionary m_plugins;

        public bool Initialized
        {
            get { return m_initialized; }
        }

        public bool Initialize(PluginDictionary plugins)
        {
            m_plugins = plugins;
            CreateConsole(plugins.GetPlugin<Belravel.Atf.Applications.IControlHostService>());
            m_initialized = true;
            return m_initialized;
        }

        protected override void Write(string text, bool isError)
        {
            Pridaren.Editors.Host.OutputService output = m_plugins == null ? null : m_plugins.GetPlugin<Pridaren.Editors.Host.OutputService>();
            if (output != null)
            {
                output.Write(text.EndsWith("\n") ? text : text + "\n");
            }
            else
            {
                base.Write(text, isError);
            }
        }
    }
}
