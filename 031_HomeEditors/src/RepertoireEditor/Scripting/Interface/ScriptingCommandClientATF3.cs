/*
 * Exported through MEF as an ATF command client that forwards command checks and execution to
 * EditorScriptCommand objects registered under a tag. RegisterCommand fills a tag-keyed
 * dictionary, and CanDoCommand and DoCommand look the tag up there.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Belravel.Atf;
using Belravel.Atf.Applications;

namespace Home.Editors.RepertoireEditor.Scripting.Interface
{
    [Export(typeof(Belravel.Atf.IInitializable))]
    [Export(typeof(Belravel.Atf.Applications.ICommandClient))]
    [Export(typeof(ScriptingCommandClientATF3))]
    [PartCreationPolicy(CreationPolicy.Any)]
    public class ScriptingCommandClientATF3 : IInitializable, ICommandClient
    {
        Dictionary<object, EditorScriptCommand> m_scriptCommands = new Dictionary<object, EditorScriptCommand>();
                
        [ImportingConstructor]
        public ScriptingCommandClientATF3()
        {
        }
        
        public void RegisterCommand(object commandTag, EditorScriptCommand scriptCommand)
        {
            // The first registration for a tag wins; later ones for the same tag are ignored
            // without notice.
            if (!m_scriptCommands.ContainsKey(commandTag))
            {
                m_scriptCommands.Add(commandTag, scriptCommand);
            }
        }

        #region IInitializable Members
        public void Initialize()
        {
        }
        #endregion

        #region ICommandClient Members
        public bool CanDoCommand(object commandTag)
        {
            if (m_scriptCommands.ContainsKey(commandTag))
            {
                EditorScriptCommand cmd = m_scriptCommands[commandTag];
                return cmd.CanExecuteCommand();
            }
            else
            {
                // Tags with no registered script command report as enabled, but DoCommand does
                // nothing for them.
                return true;
            }
        }

        public void DoCommand(object commandTag)
        {
            if (m_scriptCommands.ContainsKey(commandTag))
            {
                EditorScriptCommand cmd = m_scriptCommands[commandTag];
                cmd.ExecuteCommand();
            }
        }
        /// <summary>
        /// Command state such as text or check marks is left as it is.
        /// </summary>
        public void UpdateCommand(object commandTag, CommandState commandState)
        {
        }
        #endregion
    }
}
