/*
 * Adds an "Add asset" command to the asset list's context menu. The command lets the user pick
 * files and wraps each file in a new scripted asset inside an asset folder. The availability check
 * and the real action share GetTargetAssetFolder, which walks up from the last selected node to
 * the nearest asset folder. When no folder is selected, both fall back to the root's "assetFolder"
 * child. Any command tag or editor this class does not handle is passed to the base AssetCommands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Pridaren.Dom.Editors;
using Pridaren.Editors.Services;
using Belravel.Atf;
using Belravel.Atf.Controls.PropertyEditing;

using SceneEditor.Elements;
using SceneEditor.Internal;
using Pridaren.Dom;
using Pridaren.Editors.Plugins;
using IFileDialogService = Pridaren.Editors.Services.IFileDialogService;

namespace SceneEditor
{
    /// <summary>
    /// Provides menu commands for use with a AssetLister control.
    /// </summary>
    internal class SceneAssetCommands : AssetCommands
    {
        /// <summary>
        /// Runs the base setup first, then caches the file dialog service for AddAsset. It then
        /// detaches this command client from every IDomDocumentEditor found through Plugins, so
        /// these asset commands are not offered in those editors.
        /// </summary>
        protected override bool Init(PluginDictionary plugins)
        {
            bool result = base.Init(plugins);
            m_fileDialogService = plugins.GetPlugin<IFileDialogService>();
            foreach (IDomDocumentEditor editor in Plugins.GetPlugins<IDomDocumentEditor>())
                CommandService.UnregisterCommand(editor, this);

            return result;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        /// <param name="commandTag">Command type</param>
        /// <param name="editor">Current AssetLister</param>
        /// <param name="doing">Is the menu item open doing or done</param>
        /// <returns>True unless the command should be canceled</returns>
        /// <remarks>If doing is false then the command should only check if it can performed. So this function
        /// should just return true or false.</remarks>
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            // Tags that are not AssetCommands.Command values skip the switch and go to the base
            // class.
            if (commandTag is AssetCommands.Command)
            {
                switch ((AssetCommands.Command)commandTag)
                {
                    case AssetCommands.Command.Add:
                        {
                            // Editors that are not an AssetLister, and an Add check that finds no
                            // folder at all, leave the switch through the break and are decided by
                            // the base class.
                            AssetLister assetLister = editor as AssetLister;
                            if (assetLister != null)
                            {
                                // When doing is false this is only the enabled check. Add is
                                // enabled if a selected node has an asset folder above it, or if
                                // the root has an "assetFolder" child that can be adapted to
                                // IAssetFolder.
                                if (!doing)
                                {
                                    if (GetTargetAssetFolder(assetLister) != null)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        // There wasn't an asset folder selected, but we can create a new one
                                        DomObject folderFolder = DomDocument.ActiveDocument.MasterCollection.RootDomObject.GetChild("assetFolder");
                                        if (folderFolder != null)
                                        {
                                            IAssetFolder folder = folderFolder.CreateInterface<IAssetFolder>();
                                            if (folder != null)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Performing Add always reports success, even if the user
                                    // cancels the file dialog inside AddAsset.
                                    AddAsset(assetLister);
                                    return true;
                                }
                            }
                        }
                        break;
                }
            }

            return base.DoCommand(commandTag, editor, doing);
        }

        /// <summary>
        /// Returns the nearest IAssetFolder on the last selected path, starting at its last element
        /// and walking up through Parent, or null if nothing is selected or no ancestor adapts. For
        /// example, selecting an asset inside folder F returns F, and selecting F itself also
        /// returns F.
        /// </summary>
        private IAssetFolder GetTargetAssetFolder(AssetLister assetLister)
        {
            // Assumes the lister's context is a DomEditorContext; any other context type makes
            // this cast throw.
            DomEditorContext context = (DomEditorContext)assetLister.Context;
            Path<DomObject> selected = context.Selection.LastSelected;

            if (selected != null)
            {
                for (DomObject domNode = selected.Last; domNode != null; domNode = domNode.Parent)
                {
                    IAssetFolder folder = domNode.CreateInterface<IAssetFolder>();
                    if (folder != null)
                        return folder;
                }
            }
            return null;
        }

        private void AddAsset(AssetLister assetLister)
        {
            string[] assetFileNames = null;
            // Multi-file open dialog with a single "All Files" filter; assetFileNames is filled
            // only through the ref argument.
            DialogResult result = m_fileDialogService.OpenFileNames(ref assetFileNames, "All Files|*.*");

            if (result == DialogResult.OK)
            {
                // Checks the selection again after the dialog closes. With no selected folder, the
                // root's "assetFolder" child is used, as in the enabled check.
                IAssetFolder targetFolder = GetTargetAssetFolder(assetLister);
                if (targetFolder == null)
                {
                    DomObject folderFolder = DomDocument.ActiveDocument.MasterCollection.RootDomObject.GetChild("assetFolder");
                    IAssetFolder folder = folderFolder.CreateInterface<IAssetFolder>();
                    targetFolder = folder;
                }
                // Each chosen file becomes a separate ScriptedAsset, so picking the same file
                // twice adds two assets.
                foreach (string assetFileName in assetFileNames)
                {
                    DomObject assetObj = new DomObject(ScriptedAsset.Type);
                    ScriptedAsset scriptedAsset = assetObj.CreateInterface<ScriptedAsset>();
                    DomUri uri = new DomUri(assetFileName);
                    scriptedAsset.SourceUri = uri;
                    // The display name is the bare file name, so "C:\art\tree.lua" becomes "tree".
                    scriptedAsset.Name = Path.GetFileNameWithoutExtension(assetFileName);
                    targetFolder.Assets.Add(scriptedAsset);
                }
            }
        }

        /// <summary>
        /// Gets the command tags for popup menu.
        /// </summary>
        /// <param name="target">Object on which menu popped up</param>
        /// <param name="clicked">Current selection which may have been changed to the clicked item</param>
        /// <returns>Enumeration of command tags, which can be various things the underlying application understands.</returns>
        public override IEnumerable<object> GetPopupCommandTags(object target, object clicked)
        {
            // Add is always offered. The SceneAssetFolder type tag is offered only when the menu
            // opened on an AssetLister.
            List<object> commands = new List<object>();

            commands.Add(AssetCommands.Command.Add);

            AssetLister assetLister = target as AssetLister;
            if (assetLister != null)
            {
                commands.Add(SceneAssetFolder.Type);
            }
            return commands;
        }

        protected enum SceneAssetCommand
        {
            kAddScriptedAsset = 0,
        }

        private IFileDialogService m_fileDialogService;
    }
}
