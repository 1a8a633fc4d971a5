/*
 * Hooks a help provider into the Python service's help command, built from the RegisteredTypes map
 * of SceneEditorScriptingService. PythonService comes from the dictionary passed in, while the
 * scripting service comes from the global LevelEditorApplication.Plugins.
 */
using Belravel.Atf.Applications;
using Pridaren.Editors.Plugins;
using Home.Scripting.ServiceHelper;

namespace SceneEditor.Scripting
{
    class SceneEditorScriptingHelpService : IPlugin
    {
        private HelpServiceProvider m_helpServiceProvider;
        private bool m_initialized;
        #region Implementation of IPlugin

        bool IPlugin.Initialized
        {
            get { return m_initialized; }
        }

        public bool Initialize(PluginDictionary plugins)
        {
            PythonService pythonService = plugins.GetPlugin<PythonService>();
            var scriptingPlugin = LevelEditorApplication.Plugins.GetPlugin<Home.SceneEditor.SceneEditorScriptingService>();
            m_helpServiceProvider = new HelpServiceProvider(scriptingPlugin.RegisteredTypes);
            
            // Each call to Initialize subscribes one more handler to OnHelpCommand.
            pythonService.OnHelpCommand += m_helpServiceProvider.HandleHelpCommand;

            m_initialized = true;
            return m_initialized;
        }
        #endregion
    }
}
