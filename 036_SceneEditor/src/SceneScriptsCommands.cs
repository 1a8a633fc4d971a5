/*
 * Handles two script commands on the active scene document. SwitchAll shows a dialog that fills a
 * SwitchScriptsOptions object and, on OK, passes it to SceneLuaScriptSwitcher. CompileAll compiles
 * every lua ScriptedAsset found in the document and writes each result to the output service, as
 * info on success or as an error on failure. Both commands are available only while a document is
 * active.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Home.Editors;
using SceneEditor.Elements;
using Belravel.Atf;

namespace SceneEditor
{
    /// <summary>
    /// Command implementation for the scene editor Lua scripts, i.e., bulk-switch from Lua A to B in all game objects of the scene.
    /// </summary>
    class SceneScriptsCommands : ScriptsCommands
    {
        public override bool CanDoCommand(object commandTag)
        {
            // Any tag that is not a ScriptsCommands.Command, or any other command value, reports
            // false.
            if (commandTag is ScriptsCommands.Command)
            {
                switch ((ScriptsCommands.Command)commandTag)
                {
                    case ScriptsCommands.Command.SwitchAll:
                        if (DomDocument.ActiveDocument != null)
                        {
                            return true;
                        }
                        break;
                    case ScriptsCommands.Command.CompileAll:
                        if (DomDocument.ActiveDocument != null)
                        {
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        public override void DoCommand(object commandTag)
        {
            if (commandTag is ScriptsCommands.Command)
            {
                if ((ScriptsCommands.Command)commandTag == ScriptsCommands.Command.SwitchAll)
                {
                    SwitchScriptsOptions options = new SwitchScriptsOptions();
                    SwitchScriptsForm form = new SwitchScriptsForm(options);
                    // Cancelling the dialog leaves the scene unchanged.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        SceneLuaScriptSwitcher.SwitchLuaScripts(DomDocument.ActiveDocument, options);
                    }
                }
                else if ((ScriptsCommands.Command)commandTag == ScriptsCommands.Command.CompileAll)
                {
                    // The active document is passed without a null check. This relies on
                    // CanDoCommand having returned true.
                    CompileAllScripts(DomDocument.ActiveDocument);
                }
            }
        }

        private void CompileAllScripts(IDomDocument sceneDocument)
        {
            // Scripts are compiled one at a time in the order the list returns them, and each
            // writes one output entry.
            List<ScriptedAsset> luaScripts = SceneEditorUtils.GetScriptedAssets(sceneDocument, "lua");
            
            foreach (ScriptedAsset luaScript in luaScripts)
            {
                OutputMessageType status = OutputMessageType.Info;
                string output;
                // The compiler's output is written in both cases; only the message type shows
                // failure.
                if (!CompileScript(luaScript.FilePath.ToString(), out output))
                {
                    status = OutputMessageType.Error;
                }

                // The output service is fetched again for every script and must be registered as a
                // plugin.
                Pridaren.Editors.Host.OutputService outputService = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Editors.Host.OutputService>();
                outputService.Write(status, output + "\n");
            }
        }
    }
}
