/*
 * Switches each Lua scripted asset in a scene between source (".lua") and compiled (".luac") form
 * by pointing its SourceUri at the sibling file with the other extension. SwitchLuaScripts checks
 * that each asset's file exists, then dispatches on the requested format to one of two helpers.
 * Each helper checks the file's compiled state and extension, checks that the target file exists,
 * and calls UpdateAsset. Failures are written to OutputService and the loop moves on to the next
 * asset. Each successful switch clears the design view selection and marks the active document
 * dirty.
 */
using System.IO;
using Home.Editors;
using Belravel.Atf;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Pridaren.Games.Editors;
using Home.Object;
using Home.Core;
using SceneEditor.Elements;

namespace SceneEditor
{
    public static class SceneLuaScriptSwitcher
    {
        public static void SwitchLuaScripts(IDomDocument scene, SwitchScriptsOptions switchScriptsOptions)
        {
            var luaScripts = SceneEditorUtils.GetScriptedAssets(scene, "lua");

            foreach (var luaAsset in luaScripts)
            {
                var success = false;

                // The simplified path is used both for the existence check and for the later
                // extension swap.
                var filePath = PathUtils.SimplifyPath(luaAsset.FilePath.ToString());
                if (!File.Exists(filePath))
                {
                    var msg = string.Format("Failed to switch lua script '{0}': Failed to find file '{1}", filePath, filePath);
                    var op = LevelEditorApplication.Plugins.GetPlugin<OutputService>();
                    op.Write(OutputMessageType.Error, msg + "\n");
                    continue;
                }

                // If the requested format is neither Compiled nor Source, success stays false and
                // the asset is left unchanged.
                if (switchScriptsOptions.ScriptFormatToSwitchTo == SwitchScriptsOptions.ScriptFormat.Compiled)
                {
                    success = SwitchToCompiledLuaScript(luaAsset, filePath);
                }
                else if (switchScriptsOptions.ScriptFormatToSwitchTo == SwitchScriptsOptions.ScriptFormat.Source)
                {
                    success = SwitchToSourceLuaScript(luaAsset, filePath);
                }

                // This runs once per switched asset, so with several assets the selection is
                // cleared and the document marked dirty each time.
                if (success)
                {
                    var designPlugin = LevelEditorApplication.Plugins.GetPlugin<DesignView>();
                    designPlugin.Context.Selection.Clear();

                    DomDocument.ActiveDocument.Dirty = true;
                }
            }
        }

        /// <summary>
        /// Acts only on a compiled file whose path ends in ".luac", for example "lvl/a.luac"
        /// becomes "lvl/a.lua". A file already in source form returns false with no message.
        /// EndsWith here is case-sensitive, so "A.LUAC" is skipped.
        /// </summary>
        private static bool SwitchToSourceLuaScript(ScriptedAsset luaAsset, string filePath)
        {
            var success = false;

            if (LuaCompilerUtils.IsLuaScriptCompiled(filePath) &&
                (filePath.EndsWith(".luac")))
            {
                var sourcePath = Path.ChangeExtension(filePath, ".lua");
                if (!File.Exists(sourcePath))
                {
                    var msg = string.Format("Failed to switch lua script '{0}' from compiled to source: Failed to find source file '{1}", filePath, sourcePath);
                    var op = LevelEditorApplication.Plugins.GetPlugin<OutputService>();
                    op.Write(OutputMessageType.Error, msg + "\n");
                    return success;
                }

                UpdateAsset(luaAsset, sourcePath);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Mirror of SwitchToSourceLuaScript: "lvl/a.lua" becomes "lvl/a.luac", but only if the
        /// file is not already compiled and the ".luac" sibling exists.
        /// </summary>
        private static bool SwitchToCompiledLuaScript(ScriptedAsset luaAsset, string filePath)
        {
            var success = false;

            if (!LuaCompilerUtils.IsLuaScriptCompiled(filePath) &&
                (filePath.EndsWith(".lua")))
            {
                var compiledPath = Path.ChangeExtension(filePath, ".luac");
                if (!File.Exists(compiledPath))
                {
                    var msg = string.Format("Failed to switch lua script '{0}' from source to compiled: Failed to find compiled file '{1}", filePath, compiledPath);
                    var op = LevelEditorApplication.Plugins.GetPlugin<OutputService>();
                    op.Write(OutputMessageType.Error, msg + "\n");
                    return success;
                }

                UpdateAsset(luaAsset, compiledPath);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// The path is converted to Windows form before the DomUri is built. The asset lister, if
        /// present, is forced to rebind so that it picks up the new URI.
        /// </summary>
        private static void UpdateAsset(ScriptedAsset assetToUpdate, string newPath)
        {
            newPath = PathUtils.ToWindowsPath(newPath);
            DomUri newUri = new DomUri(newPath);
            assetToUpdate.SourceUri = newUri;

            AssetLister assetLister = LevelEditorApplication.Plugins.GetPlugin<AssetLister>();
            if (assetLister != null)
            {
                assetLister.ForceRebind();
            }
        }
    }
}
