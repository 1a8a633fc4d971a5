/*
 * Adds a Mode menu with one checkable command per editor mode, and switches modes when a command
 * is chosen. Init runs the base setup, creates the Design and Audio modes with Design as the
 * current one, then registers a command for each. Commands are registered under the mode name,
 * which UpdateCommand, DoCommand and GetCommandName read back through commandTag.ToString(). A
 * switch deactivates the old mode, activates the new one and refreshes every design control.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Plugins;

using Pridaren.Games.Editors;
using Belravel.Atf.Rendering;
using Pridaren.Dom.Rendering;

namespace SceneEditor.Modes
{
    class SceneEditorModePlugin : EditorCommandPlugin
    {
        protected override bool Init(PluginDictionary plugins)
        {
            base.Init(plugins);
            // The modes must exist before the loop below registers a command for each of them.
            LoadModes();

            ICommandService commandService = plugins.GetPlugin<ICommandService>();

            // register menu
            CommandServices.RegisterMenu(commandService, Menu.ModeMenu, "Mode", "Mode Menu");

            // add a command for each control mode
            foreach (SceneEditorMode sceneEditorMode in m_modes.Values)
            {
                CommandServices.RegisterCommand(commandService,
                                                    sceneEditorMode.Name,
                                                    Menu.ModeMenu, Group.ModeGroup,
                                                    sceneEditorMode.Name, sceneEditorMode.Description,
                                                    Keys.None, "",
                                                    CommandVisibility.Menu | CommandVisibility.Toolbar, this);
                
            }
        
            return true;
        }

        protected override void UpdateCommand(object commandTag, CommandState state, DomEditor editor)
        {
            // Only the command whose tag matches the current mode's name is shown checked.
            if (commandTag.ToString() == CurrentMode.Name)
            {
                state.Check = true;
            }
            else
            {
                state.Check = false;
            }

            base.UpdateCommand(commandTag, state, editor);
        }

        private bool LoadModes()
        {
            // Dictionary.Add throws on a duplicate key, so LoadModes can run only once per plugin
            // instance. Design Mode becomes current here, but this method does not call its
            // OnActivate.
            m_modes.Add("Design Mode", SceneEditorModeFactory.CreateMode("Design Mode"));
            m_modes.Add("Audio Mode", SceneEditorModeFactory.CreateMode("Audio Mode"));

            m_currentMode = m_modes["Design Mode"];

            return true;
        }

        private enum Menu
        {
            ModeMenu
        }

        private enum Group
        {
            ModeGroup
        }

        Dictionary<string, SceneEditorMode> m_modes = new Dictionary<string, SceneEditorMode>();

        private SceneEditorMode m_currentMode;
        public SceneEditorMode CurrentMode
        {
            get { return m_currentMode; }
        }

        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            if (doing)
            {
                // Choosing the mode that is already active does nothing and returns false; when
                // doing is false, nothing changes and true is returned.
                if (commandTag.ToString() == CurrentMode.Name)
                {
                    return false;
                }

                ChangeMode(commandTag.ToString());
            }
            
            return true;
        }

        public void ChangeMode(string newMode)
        {
            // Unknown names are ignored and the current mode stays active. Otherwise the old
            // mode's palette types are unregistered before the new mode registers its own.
            if (m_modes.ContainsKey(newMode))
            {

                // deactivate the current mode to remove all filters
                m_currentMode.OnDeactivate();

                // update the current mode
                m_currentMode = m_modes[newMode];

                // activate the new mode
                m_currentMode.OnActivate();

                // Refresh the design views which causes a redraw with the current mode changes considered.
                DesignView design = LevelEditorApplication.Plugins.GetPlugin<DesignView>();

                foreach (DesignControl control in design.GetControls())
                    control.Refresh();
            }

           

        }

        protected override string GetCommandName(object commandTag, DomEditor editor)
        {
            return commandTag.ToString();
        }
    }
}
