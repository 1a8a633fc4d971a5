/*
 * A CommandPlugin that dispatches commands to EditorScriptCommand objects registered by tag: the
 * first registration for a tag is kept, unknown tags report as enabled, and running an unknown tag
 * does nothing.
 */
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.Applications;
using System.ComponentModel.Composition;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;


namespace Home.Editors
{   
    public class ScriptCommandClient : CommandPlugin
    {
        Dictionary<object, EditorScriptCommand> m_scriptCommands = new Dictionary<object,EditorScriptCommand>();

        protected override bool Init( PluginDictionary plugins )
        {
			// Init adds nothing to the base setup; the dictionary is filled only through
			// RegisterCommand.
			return base.Init( plugins );
        }        

      

        public void RegisterCommand(object commandTag, EditorScriptCommand scriptCommand)
        {
            if (!m_scriptCommands.ContainsKey(commandTag))
            {
                m_scriptCommands.Add(commandTag, scriptCommand);               
            }
        }

        public override bool CanDoCommand(object commandTag)
        {
            if (m_scriptCommands.ContainsKey(commandTag))
            {
                EditorScriptCommand cmd = m_scriptCommands[commandTag];
                // The registered command decides availability on each query.
                return cmd.CanExecuteCommand();
            }
            else
            {
                return true;
            }
        }

        public override void DoCommand(object commandTag)
        {
            if (m_scriptCommands.ContainsKey(commandTag))
            {
                EditorScriptCommand cmd = m_scriptCommands[commandTag];
                cmd.ExecuteCommand();
            }
        }
    }
}
