using Home.Editors;

namespace SceneEditor
{
    /// <summary>
    /// The menu back end of the script commands: the host's command service, whose menus the
    /// script command client's commands are registered in.
    /// </summary>
    public class AtfMenuSystem
    {
        public AtfMenuSystem(Pridaren.Editors.Host.Internal.CommandService commandService, ScriptCommandClient scriptCommandClient)
        {
            m_commandService = commandService;
            m_scriptCommandClient = scriptCommandClient;
        }

        /// <summary>
        /// Builds the main form's menus again from the registered commands.
        /// </summary>
        public void BuildMenus()
        {
            if (m_commandService != null)
            {
                m_commandService.BuildMenus();
            }
        }

        public ScriptCommandClient ScriptCommandClient
        {
            get { return m_scriptCommandClient; }
        }

        private Pridaren.Editors.Host.Internal.CommandService m_commandService;
        private ScriptCommandClient m_scriptCommandClient;
    }

    /// <summary>
    /// Builds the menus of the script commands that the startup scripts have registered.
    /// </summary>
    public class MenuSystem
    {
        public MenuSystem(AtfMenuSystem menuSystem)
        {
            m_menuSystem = menuSystem;
        }

        public void BuildMenu()
        {
            m_menuSystem.BuildMenus();
        }

        private AtfMenuSystem m_menuSystem;
    }
}
