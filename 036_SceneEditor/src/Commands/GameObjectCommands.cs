using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Commands;
using Pridaren.Editors.PropertyEditing;
using Pridaren.Editors.Services;
using Home.Scene.Interfaces;
using Belravel.Atf;
using Belravel.Atf.Applications;
using IExportable = Home.Scene.Interfaces.IExportable;

namespace SceneEditor.Commands
{
    /// <summary>
    /// Plugin exposing game object export manipulation to the outside world
    /// </summary>
    class GameObjectCommands : Pridaren.Dom.Editors.EditorCommandPlugin
    {
        /// <summary>
        /// kExcludeExport is offered in the popup but DoCommand does nothing for it; kIncludeExport
        /// acts as a toggle.
        /// </summary>
        enum Command
        {
            kIncludeExport,
            kExcludeExport
        };

        /// <summary>
        /// kUnknown means the selection held nothing exportable, and kIndeterminate means it held a
        /// mix.
        /// </summary>
        enum ExportState
        {
            kIncluded,
            kExcluded,
            kIndeterminate,
            kUnknown
        };

        private const string m_includedIcon = "Included";
        private const string m_excludedIcon = "Excluded";
        private const string m_indeterminateIcon = "Indeterminate";

        /// <summary>
        /// Initialisation of the commands from the parent class
        /// </summary>
        /// <param name="plugins">The plugin dictionary</param>
        /// <returns>True or false for success or failure</returns>
        protected override bool Init(Pridaren.Editors.Plugins.PluginDictionary plugins)
        {
            // Returns early without registering anything if the base plugin failed to set up.
            if (!base.Init(plugins))
            {
                return false;
            }

            // Set up the command
            IImageService imageService = plugins.GetPlugin<IImageService>();
            // The image names registered here are the ones UpdateCommand later sets on the command
            // state.
            imageService.RegisterImage(m_includedIcon, Properties.Resources.IncludedInScene);
            imageService.RegisterImage(m_excludedIcon, Properties.Resources.ExcludedFromScene);
            imageService.RegisterImage(m_indeterminateIcon, Properties.Resources.Indeterminate);

            CommandServices.RegisterCommand(CommandService,
                                        Command.kIncludeExport,
                                        StandardMenu.Edit,
                                        StandardCommandGroup.EditCreate,
                                        "Included In Export",
                                        "Set whether this item is included in the exported scene.",
                                        Keys.None,
                                        null,
                                        CommandVisibility.None,
                                        this);
            return true;
        }

        /// <summary>
        /// Set the appropriate command from a specified tag entry (required from the parent class)
        /// </summary>
        /// <param name="commandTag">Which command to set</param>
        /// <param name="editor">The DOM editor (asset or levels</param>
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            // Any Command tag counts as handled, even kExcludeExport or an undo pass that changes
            // nothing.
            if (commandTag is Command)
            {
                Command cmd = (Command)commandTag;
                if (cmd == Command.kIncludeExport)
                {
                    // Include items in export
                    if (doing == true)
                    {
                        ICollection<Path<DomObject>> selectedItems = null;

                        ProjectLister projectLister = editor as ProjectLister;
                        if (projectLister != null)
                        {
                            selectedItems = projectLister.LogicalSelection;
                        }

                        // If the editor is both lister types, the layer lister's selection takes
                        // precedence.
                        LayerLister layerLister = editor as LayerLister;
                        if (layerLister != null)
                        {
                            selectedItems = layerLister.LogicalSelection;
                        }

                       if (selectedItems != null)
                        {
                            EditExport(selectedItems);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns where to place the export command in the menu
        /// </summary>
        /// <param name="target">The target UI element</param>
        /// <param name="clicked">The clicked DomObject</param>
        /// <returns>The commands inserted into the menu</returns>
        public override IEnumerable<object> GetPopupCommandTags(object target, object clicked)
        {
            List<object> commandTags = new List<object>();

            DomObject domObject = clicked as DomObject;
            if (domObject != null && domObject.CanCreateInterface<IExportable>())
            {
                //Check if the sender targeted for this command is one of the editor's component otherwise skip the command
                if (target is SceneEditor.Controls.SceneLister || target is SceneEditor.Controls.SceneLayerLister)
                {
                    commandTags.Add(Command.kIncludeExport);
                    commandTags.Add(Command.kExcludeExport);
                }
            }

            return commandTags;
        }

        /// <summary>
        /// Update the command's state
        /// </summary>
        /// <param name="commandTag">The tag containing the command</param>
        /// <param name="state">The command state</param>
        /// <param name="editor">The DOM editor to update</param>
        protected override void UpdateCommand(object commandTag, CommandState state, DomEditor editor)
        {
            ICollection<Path<DomObject>> selectedItems = null;

            ProjectLister projectLister = editor as ProjectLister;
            if (projectLister != null)
            {
                selectedItems = projectLister.LogicalSelection;
            }

            LayerLister layerLister = editor as LayerLister;
            if (layerLister != null)
            {
                selectedItems = layerLister.LogicalSelection;
            }

            if (selectedItems != null)
            {
                ExportState status = GetCurrentExportState(selectedItems);
                // A mixed selection shows as checked with the indeterminate icon, and an empty or
                // unexportable selection shows as excluded.
                if (status == ExportState.kIncluded)
                {
                    state.Check = true;
                    state.ImageName = m_includedIcon;
                }
                else if (status == ExportState.kIndeterminate)
                {
                    state.Check = true;
                    state.ImageName = m_indeterminateIcon;
                }
                else
                {
                    state.Check = false;
                    state.ImageName = m_excludedIcon;
                }
            }

            // The base call runs last, after the check and image have been set here.
            base.UpdateCommand(commandTag, state, editor);
        }

        /// <summary>
        /// Includes the specified selections in the export if all of them are excluded, otherwise excludes them
        /// </summary>
        /// <param name="objectsToSet">The objects to set</param>
        private void EditExport(ICollection<Path<DomObject>> objectsToSet)
        {
            ExportState status = GetCurrentExportState(objectsToSet);

            // Everything gets included only when all of it is currently excluded. Mixed,
            // all-included or unknown states all lead to exclusion.
            bool res = status == ExportState.kExcluded;

            foreach (Path<DomObject> selectedObject in objectsToSet)
            {
                IExportable exportable = selectedObject.Last.CreateInterface<IExportable>();
                if (exportable != null)
                {
                    exportable.IsExported = res;
                }
            }
        }

        /// <summary>
        /// Gets the current export setting of the given objects
        /// </summary>
        /// <param name="selectedItems">Collection of objects to test</param>
        /// <returns>Which state the export is in</returns>
        private ExportState GetCurrentExportState(ICollection<Path<DomObject>> selectedItems)
        {
            ExportState state = ExportState.kUnknown;

            foreach (Path<DomObject> selectedObject in selectedItems)
            {
                IExportable exportable = selectedObject.Last.CreateInterface<IExportable>();
                if (exportable != null)
                {
                    ExportState eState = ExportState.kIncluded;

                    if (exportable.IsExported == false)
                    {
                        eState = ExportState.kExcluded;
                    }

                    // The first exportable item sets the state, and the first one that differs
                    // makes it indeterminate and stops the loop.
                    if (state != ExportState.kUnknown && state != eState)
                    {
                        state = ExportState.kIndeterminate;
                        break;
                    }

                    state = eState;
                }
            }

            return state;
        }
    }
}
