/*
 * Shows one or more object definitions as a tree with four fixed roots (components, resources,
 * localisation, metadata) and turns tree actions into editor commands and property grid
 * selections. BindToObject builds the model, merging items that share a display name under the
 * same parent into one node that holds the data of every bound object, and enables a node only
 * when every object has that item. Selecting a node sends its merged data to the property grid or
 * the localisation settings panel. A context menu, the Delete key and file drops on the resources
 * branch run object commands, and root icons follow source control status for a single bound
 * object. Initialise, TreeImageList, BindSettings and BindToPropertyGrid supply collaborators that
 * later calls dereference.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Commands;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Home.Assets;
using Home.ObjectEditor.Commands;
using Home.Object;
using ObjectManager = Home.Object.ObjectManager;
#endregion

namespace Home.ObjectEditor
{
    public class ObjectTreeLister : TreeViewAdv
    {
        public ObjectTreeLister()
            : base()
        {
            // Delete handling lives in the key handler, which fires only while the tree has focus;
            // OnAfterSelect refocuses the tree for this reason.
            KeyDown += new System.Windows.Forms.KeyEventHandler(ObjectTreeLister_KeyDown);
            // m_treeModel is created by its field initializer before this constructor body runs,
            // so the model is never null here.
            Model = m_treeModel;
            SelectionMode = TreeSelectionMode.Single;
            SelectionChanged += OnAfterSelect;
            AlwaysHighlightSelection = true;
            AllowDrop = true;

            // The icon and text columns read the Icon and Text properties of each model node
            // through these data property names.
            m_nodeIcon.DataPropertyName = "Icon";
            NodeControls.Add(m_nodeIcon);

            m_nameControl.DataPropertyName = "Text";
            NodeControls.Add(m_nameControl);

            m_imageService = ObjectEditorApplication.Host.Plugins.GetPlugin<IImageService>();
            MouseUp += ObjectTreeLister_MouseUp;
        }

        void ObjectTreeLister_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The menu opens only for a right-click while exactly one node is selected; with none
            // or several selected, nothing is shown.
            if (SelectedNodes.Count == 1 &&
                e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ShowContextMenu(SelectedNodes[0], e);
            }
        }


        /// <summary>
        /// Wraps one command of a command plugin into a menu item, taking its text and optional
        /// image from the command info. The item-to-wrapper map is what both the click handler and
        /// ShowContextMenu use to reach the command.
        /// </summary>
        private ToolStripMenuItem CreateMenuItem(Type commandPluginType, object command)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            Pridaren.Editors.Plugins.CommandPlugin commandPlugin = ObjectEditorApplication.Editor.Plugins.GetPlugin(commandPluginType) as Pridaren.Editors.Plugins.CommandPlugin;
            CommandWrapper cw = new CommandWrapper(commandPlugin, command);

            item.Text = cw.GetCommandInfo().DisplayedMenuText;
            string iconName = cw.GetCommandInfo().ImageName;
            if (!string.IsNullOrEmpty(iconName))
            {
                item.Image = m_imageService.GetImage(iconName);
            }
            // Registering the item here is what lets ShowContextMenu toggle its visibility; items
            // not created through this method, such as separators and the Edit parent, are never
            // hidden.
            m_contextMenuCommandMap[item] = cw;
            // The handler resolves the wrapper through the map by sender rather than capturing cw,
            // so it runs whatever wrapper the map holds for that item at click time.
            item.Click += (sender, eventArgs) =>
                               { m_contextMenuCommandMap[sender as ToolStripMenuItem].Do(); };

            return item;
        }

        /// <summary>
        /// Builds the menu once from Initialise; ShowContextMenu reads m_contextMenu, so Initialise
        /// has to run before the first right-click.
        /// </summary>
        private void ConstructContextMenu()
        {
            m_contextMenu = new ContextMenuStrip();

            ToolStripMenuItem editMenu = new ToolStripMenuItem("Edit");
            m_contextMenu.Items.Add(editMenu);

            editMenu.DropDown.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kEditThumbnails));
            editMenu.DropDown.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kEditAgeRatings));
            editMenu.DropDown.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kEditRepertoires));
            editMenu.DropDown.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kEditMemorySlots));
            editMenu.DropDown.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kUpdateHeat));

            m_contextMenu.Items.Add(new ToolStripSeparator());
            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectEditorFileCommands), Commands.ObjectEditorFileCommands.Command.kExplore));
            m_contextMenu.Items.Add(new ToolStripSeparator());
            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kAddComponent));
            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kDeleteComponent));

            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kAddListItem));
            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kDeleteListItem));

            m_contextMenu.Items.Add(new ToolStripSeparator());
            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kAddLocalResource));
            m_contextMenu.Items.Add(CreateMenuItem(typeof(Commands.ObjectCommands), Commands.ObjectCommands.Command.kDeleteResource));
        } // End method ConstructContextMenu


        private void ShowContextMenu(TreeNodeAdv node, System.Windows.Forms.MouseEventArgs e)
        {
            // Each command decides for itself whether it applies to the current selection; items
            // whose CanDo returns false are hidden instead of disabled.
            foreach (ToolStripMenuItem item in m_contextMenuCommandMap.Keys)
            {
                item.Visible = m_contextMenuCommandMap[item].CanDo();
            }
            m_contextMenu.Show(this, new System.Drawing.Point(e.X, e.Y));
        }


        /// <summary>
        /// Subscribes to source control status changes only when a source control service exists,
        /// then fetches the output writer that file drops pass to their command.
        /// </summary>
        public void Initialise()
        {
            if (Object.ObjectManager.Instance.SourceControlService != null)
            {
                Object.ObjectManager.Instance.SourceControlService.StatusChanged += sourceControl_StatusChanged;
            }

            m_outputWriter = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();

            ConstructContextMenu();
        }


        public ImageList TreeImageList
        {
            // Write-only; the image list must be set before BindToObject, because every node icon
            // it creates is taken from it.
            set { m_imageList = value; }
        } // End method TreeImageList


        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Starting from None means any early return below refuses the drop.
            drgevent.Effect = DragDropEffects.None;

            //handle directories and files
            bool bAllowDrop = drgevent.Data.GetDataPresent(DataFormats.FileDrop);
            // Only file and folder drops from the shell are accepted; any other data format keeps
            // the effect at None.
            if (!bAllowDrop)
            {
                return;
            }

            //Get the node we dragged the file into
            System.Drawing.Point dragPoint = PointToClient(new System.Drawing.Point(drgevent.X, drgevent.Y));
            TreeNodeAdv dragNode = GetNodeAt(dragPoint);

            if (dragNode == null)
            {
                return;
            }

            Node node = dragNode.Tag as Node;

            // Operator precedence groups this as root-or-(has-parent-and-parent-is-root), so
            // copying is allowed on the resources root and its direct children, not deeper.
            if (node == m_resourceNode || node.Parent != null && node.Parent == m_resourceNode)
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // Folders are expanded in place: a dropped folder is removed from the list and
            // replaced by every file beneath it, recursively. For example, dropping a.png and a
            // folder holding b.png and sub/c.png yields a.png, b.png and sub/c.png.
            string[] filenames = (string[])drgevent.Data.GetData(DataFormats.FileDrop);
            List<string> fullFilePaths = new List<string>(filenames);

            // Iterating the original array while editing the copy keeps the loop valid as entries
            // are removed and added.
            foreach (string name in filenames)
            {
                bool isDirectory = System.IO.Directory.Exists(name);
                if (isDirectory)
                {
                    fullFilePaths.Remove(name);
                    string[] filesInDir = System.IO.Directory.GetFiles(name, "*", System.IO.SearchOption.AllDirectories);
                    fullFilePaths.AddRange(filesInDir);
                }
            }

            // The resources are added to the editor's currently selected objects, not to the node
            // under the drop point.
            AddLocalResource addLocalCmd = new AddLocalResource(ObjectEditorApplication.Editor.SelectedObjects,
                                                                 m_outputWriter,
                                                                 fullFilePaths);
            addLocalCmd.Do();
            // The command is queued only when it succeeded, so a failed drop leaves no queued
            // command.
            if (addLocalCmd.Success)
            {
                ObjectEditorApplication.Editor.Context.CommandQueue.Add(addLocalCmd);
            }
        }

        /// <summary>
        /// Catch the delete key so that we can delete the appropriate command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjectTreeLister_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Branches are tried in a fixed priority: components, resources, localisation items,
            // bags, then lists; only the first matching branch runs. Components and resources are
            // tested by count, but the last three only by being non-null, so an empty but non-null
            // localisation collection still wins and stops bags and lists from being tried.
            if (e.KeyData == System.Windows.Forms.Keys.Delete)
            {
                Home.ObjectEditor.Commands.ObjectCommands objectCommand = ObjectEditorApplication.Editor.Plugins.GetPlugin<Commands.ObjectCommands>();

                if (ObjectEditorApplication.Editor.SelectedComponents.Count != 0)
                {
                    if (objectCommand.CanDoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteComponent))
                    {
                        objectCommand.DoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteComponent);
                    }
                }
                else if (ObjectEditorApplication.Editor.SelectedResources.Count != 0)
                {
                    if (objectCommand.CanDoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteResource))
                    {
                        objectCommand.DoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteResource);
                    }
                }
                else if (ObjectEditorApplication.Editor.SelectedLocalisationItems != null)
                {
                    if (objectCommand.CanDoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteLocalisationItem))
                    {
                        objectCommand.DoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteLocalisationItem);
                    }
                }
                else if (ObjectEditorApplication.Editor.SelectedObjectBags != null)
                {
                    if (objectCommand.CanDoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteListItem))
                    {
                        objectCommand.DoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteListItem);
                    }
                }
                else if (ObjectEditorApplication.Editor.SelectedObjectLists != null)
                {
                    if (objectCommand.CanDoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteListItem))
                    {
                        objectCommand.DoCommand(Home.ObjectEditor.Commands.ObjectCommands.Command.kDeleteListItem);
                    }
                }
            }
        } // End method ObjectTreeLister_KeyDown

        /// <summary>
        /// Returns the child of parentNode whose Name equals displayName, after adding objectData
        /// to it, or creates a new child holding just objectData. With two bound objects that both
        /// have a component shown as "Physics", the first call creates the node and the second call
        /// adds its data to it, leaving one node with two data entries.
        /// </summary>
        private ObjectDataNode TryCreateTreeNode(string displayName, IObjectData objectData, Node parentNode)
        {
            ObjectDataNode node = null;

            // Each existing child is cast to ObjectDataNode, so parentNode is expected to hold
            // only ObjectDataNode children; every root passed in by the bind methods meets this.
            foreach (ObjectDataNode child in parentNode.Nodes)
            {
                if (child.Name == displayName)
                {
                    node = child;
                    node.AddObjectData(objectData);
                    break;
                }
            }

            if (node == null)
            {
                node = new ObjectDataNode(objectData, displayName);
                node.Icon = m_imageList.Images[StandardIcon.Data];
                parentNode.Nodes.Add(node);
            }

            return node;
        }

        /// <summary>
        /// Either extends the current tree or rebuilds it. If every previously bound definition is
        /// still in o and the current list is non-empty, the new definitions are appended to
        /// m_objects and the model is kept; otherwise the model is cleared and the four roots are
        /// recreated. For example, bound [A] then called with [A, B] appends B, while [A] then [B]
        /// rebuilds.
        /// </summary>
        public void BindToObject(List<IObjectDef> o)
        {
            bool refreshProperties = false;
            // After ClearBinding m_objects is null and this check is skipped; with m_objects null
            // or empty the else branch below rebuilds.
            if (m_objects != null)
            {
                List<IObjectDef> objects = new List<IObjectDef>(m_objects);
                foreach (IObjectDef def in objects)
                {
                    if (!o.Contains(def))
                    {
                        refreshProperties = true;
                        break;
                    }
                }
            }

            if (!refreshProperties && m_objects != null && m_objects.Count > 0)
            {
                foreach (IObjectDef def in o)
                {
                    if (!m_objects.Contains(def))
                    {
                        // m_objects is the list reference passed to an earlier call, so this
                        // append also changes that caller's list.
                        m_objects.Add(def);
                    }
                }
            }
            else
            {
                m_treeModel.Nodes.Clear();

                // The list is stored by reference, not copied.
                m_objects = o;

                // The four roots are stored in fields because drag checks, node merging, source
                // control icons and selection handling all compare against or write to them.
                m_componentNode = new Node(ApplicationLocalisation.Instance.GetPhrase("Components"));
                m_componentNode.Icon = m_imageList.Images[StandardIcon.Data];
                m_treeModel.Nodes.Add(m_componentNode);

                m_resourceNode = new Node(ApplicationLocalisation.Instance.GetPhrase("Resources"));
                m_resourceNode.Icon = m_imageList.Images[StandardIcon.Data];
                m_treeModel.Nodes.Add(m_resourceNode);

                m_localisationNode = new Node(ApplicationLocalisation.Instance.GetPhrase("Localisation"));
                m_localisationNode.Icon = m_imageList.Images[StandardIcon.Data];
                m_treeModel.Nodes.Add(m_localisationNode);

                // Metadata is an ObjectDataNode, unlike the other roots, so selecting it yields
                // the merged metadata of every bound object.
                m_metadataNode = new ObjectDataNode(ApplicationLocalisation.Instance.GetPhrase("Metadata"));
                m_metadataNode.Icon = m_imageList.Images[StandardIcon.Data];
                m_treeModel.Nodes.Add(m_metadataNode);
            }

            // A reference comparison: Rebind and RefreshNodes pass the same list that ClearBinding
            // saved in m_previousObjects, so they keep the resource override panel and the command
            // queue, while binding a different list resets the panels and clears the queue.
            if (m_previousObjects != o)
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = null;
                ObjectEditorControlHost.HideControl<ResourceOverrideControl>();
                ObjectEditorControlHost.ShowControl<PropertyContainer>();

                // the command queue might be null if we are in the scripting app
                if (ObjectEditorApplication.Editor.Context != null)
                {
                    ObjectEditorApplication.Editor.Context.CommandQueue.Clear();
                }
            }

            // Every bound definition is walked again, including ones that were already present,
            // and its data is merged into nodes through TryCreateTreeNode.
            BeginUpdate();
            foreach (IObjectDef def in m_objects)
            {
                BindComponents(def);
                BindResources(def);
                BindLocalisedItems(def);

                m_metadataNode.AddObjectData(def.Metadata);
            }
            EndUpdate();

            // A rebind always leaves the tree collapsed with nothing selected; RefreshNodes
            // restores the expansion and the selection afterwards.
            CollapseAll();
            SelectedNode = null;

            if (m_propertyGrid != null)
            {
                m_propertyGrid.ClearSelection();
            }

            UpdateSourceControl();
        }

        /// <summary>
        /// Uses the registered component definition's display name when ObjectManager knows the
        /// key, otherwise the raw key, so components from different objects merge by that displayed
        /// name.
        /// </summary>
        private void BindComponents(IObjectDef objectDef)
        {
            string displayName;
            foreach (KeyValuePair<string, ObjectComponent> component in objectDef.Components)
            {
                displayName = component.Key;

                ComponentDefinition def = ObjectManager.Instance.GetComponentDefinition(component.Key);
                if (def != null)
                {
                    displayName = def.DisplayName;
                }

                ObjectDataNode componentNode = TryCreateTreeNode(displayName, component.Value, m_componentNode);
                UpdateNodeEnabled(componentNode);

                // Lists and bags stored directly in a component become child nodes; their own
                // nested lists and bags are reached through recursion.
                foreach (KeyValuePair<string, object> pair in component.Value.GetData(typeof(ObjectList)))
                {
                    BindObjectList(componentNode, (ObjectList)pair.Value);
                }

                foreach (KeyValuePair<string, object> pair in component.Value.GetData(typeof(ObjectBag)))
                {
                    BindObjectBag(componentNode, (ObjectBag)pair.Value);
                }
            }
        }

        private void BindResources(IObjectDef objectDef)
        {
            foreach (ObjectResource resource in objectDef.Resources)
            {
                ObjectDataNode resourceNode = TryCreateTreeNode(resource.Name, resource, m_resourceNode);
                UpdateNodeEnabled(resourceNode);
            }
        }

        private void BindLocalisedItems(IObjectDef objectDef)
        {
            foreach (ObjectLocalisedItem localisedItem in objectDef.LocalisedItems)
            {
                ObjectDataNode localisedItemNode = TryCreateTreeNode(localisedItem.Reference, localisedItem, m_localisationNode);
                UpdateNodeEnabled(localisedItemNode);
            }
        }

        /// <summary>
        /// Recurses into nested lists and bags. The exact type check means a value of a type
        /// derived from ObjectList or ObjectBag gets no node.
        /// </summary>
        private void BindObjectList(ObjectDataNode parentNode, ObjectList list)
        {
            string displayName = list.Annotations.GetDisplayName(list.Name);
            ObjectDataNode listNode = TryCreateTreeNode(displayName, list, parentNode);
            listNode.Icon = m_imageList.Images[StandardIcon.Document];
            UpdateNodeEnabled(listNode);

            foreach (object value in list)
            {
                if (value.GetType() == typeof(ObjectList))
                {
                    BindObjectList(listNode, (ObjectList)value);
                }

                if (value.GetType() == typeof(ObjectBag))
                {
                    BindObjectBag(listNode, (ObjectBag)value);
                }
            }
        }

        /// <summary>
        /// Bags are named from their FullName through the annotations, while lists use Name; null
        /// values in the bag are skipped.
        /// </summary>
        private void BindObjectBag(ObjectDataNode parentNode, ObjectBag bag)
        {
            string displayName = bag.Annotations.GetDisplayName(bag.FullName);
            ObjectDataNode bagNode = TryCreateTreeNode(displayName, bag, parentNode);
            bagNode.Icon = m_imageList.Images[StandardIcon.Document];
            UpdateNodeEnabled(bagNode);

            foreach (KeyValuePair<string, object> pair in bag)
            {
                if (pair.Value != null)
                {
                    if (pair.Value.GetType() == typeof(ObjectList))
                    {
                        BindObjectList(bagNode, (ObjectList)pair.Value);
                    }

                    if (pair.Value.GetType() == typeof(ObjectBag))
                    {
                        BindObjectBag(bagNode, (ObjectBag)pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// A node is enabled only when its merged data count equals the number of bound objects,
        /// meaning every bound object has that item. With three objects and a component present in
        /// two of them, the count is 2 against 3 and the node is disabled.
        /// </summary>
        private void UpdateNodeEnabled(ObjectDataNode node)
        {
            // The model node has already been added to its parent by TryCreateTreeNode, so a path
            // can be built and the matching view node found.
            TreePath path = m_treeModel.GetPath(node);
            TreeNodeAdv nodeInTree = FindNode(path);
            nodeInTree.IsEnabled = m_objects.Count == node.ObjectData.Count();
        }

        private void UpdateSourceControl()
        {
            // Get the source control status of various uri
            if (m_objects.Count <= 0)
            {
                return;
            }

            // The four URIs are ordered to match the root node array below, so index i pairs a
            // file with the root that shows it; only the first object's files are read.
            System.Uri[] uri = {
                                   m_objects[0].ObjectFileUri,
                                   m_objects[0].ResourceFileUri,
                                   m_objects[0].LocalisationFileUri,
                                   m_objects[0].MetadataFileUri
                               };

            Node[] node = { m_componentNode, m_resourceNode, m_localisationNode, m_metadataNode };

            // With no source control service, or with several objects bound, all four roots simply
            // get the plain document icon.
            if (Object.ObjectManager.Instance.SourceControlService == null || m_objects.Count > 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    node[i].Icon = m_imageList.Images[StandardIcon.Document];
                    node[i].Icon = m_imageList.Images[StandardIcon.Document];
                }
            }
            else
            {
                // Multi selection uri is stored in list
                // Check first selected file only
                SourceControlStatus[] xmlStatus = Object.ObjectManager.Instance.SourceControlService.GetStatus(uri);
                // GetStatus takes the whole URI array and its results are indexed by the same
                // position as the node array.
                for (int i = 0; i < 4; i++)
                {
                    UpdateSourceControlIndicator(uri[i], node[i], xmlStatus[i]);
                }
            }
        }

        /// <summary>
        /// Maps a status to a root icon: checked out, checked in and synched (lock), checked in but
        /// not synched (warning), unknown (plain document) and not under source control (add). Any
        /// other status leaves the icon unchanged.
        /// </summary>
        private void UpdateSourceControlIndicator(System.Uri uri, Node node, SourceControlStatus status)
        {
            switch (status)
            {
                case SourceControlStatus.CheckedOut:
                    node.Icon = m_imageList.Images[Pridaren.Dom.Resources.DocumentCheckOutImage];
                    break;
                case SourceControlStatus.CheckedIn:
                    if (Object.ObjectManager.Instance.SourceControlService.IsSynched(uri))
                    {
                        node.Icon = m_imageList.Images[Pridaren.Dom.Resources.DocumentLockImage];
                    }
                    else
                    {
                        node.Icon = m_imageList.Images[Pridaren.Dom.Resources.DocumentWarningImage];
                    }
                    break;
                case SourceControlStatus.Unknown:
                    node.Icon = m_imageList.Images[StandardIcon.Document];
                    break;
                case SourceControlStatus.NotUnderSourceControl:
                    node.Icon = m_imageList.Images[Pridaren.Dom.Resources.DocumentAddImage];
                    break;
            }
        }

        public void BindSettings(LocalisationSettings settings)
        {
            m_localisationSettings = settings;
        }
        
        public void BindToPropertyGrid(ObjectPropertyGrid grid)
        {
            m_propertyGrid = grid;
        }

        /// <summary>
        /// Saves the current list as the previous one before clearing, which is what lets the next
        /// BindToObject tell a rebind of the same list from a new selection. The property grid
        /// reference is dropped too, so it must be rebound afterwards.
        /// </summary>
        public void ClearBinding()
        {
            m_previousObjects = m_objects;

            m_objects = null;
            BeginUpdate();
            
            m_treeModel.Nodes.Clear();

            EndUpdate();

            m_propertyGrid = null;
        }

        public void Rebind()
        {
            // Both references are captured first because ClearBinding nulls the fields they come
            // from.
            List<IObjectDef> objects = m_objects;
            ObjectPropertyGrid grid = m_propertyGrid;
            ClearBinding();
            BindToObject(objects);
            BindToPropertyGrid(grid);
        }

        /// <summary>
        /// This method rebinds the tree but retains which notes are expanded
        /// </summary>
        public void RefreshNodes()
        {
            // Expanded nodes are recorded as index paths before the model is cleared, since the
            // rebuilt nodes are new instances and can only be matched by position.
            List<string> expandedNodes = new List<string>();
            foreach (TreeNodeAdv node in AllNodes)
            {
                BuildExpandedList(expandedNodes, node);
            }

            if (m_objects == null || m_objects.Count == 0)
                return;

            // The scroll position is restored only when the old selection is found again;
            // otherwise the rebuild leaves it where it lands.
            int scrollPos = VerticalScroll;
            string selectedIndexPath = null;
            if (SelectedNode != null)
            {
                selectedIndexPath = BuildIndexPath(SelectedNode.Tag as Node);
            }

            List<IObjectDef> objects = m_objects;
            ObjectPropertyGrid grid = m_propertyGrid;
            ClearBinding();
            BindToObject(objects);
            BindToPropertyGrid(grid);

            foreach (string path in expandedNodes)
            {
                TreeNodeAdv expandedNode = GetNodeFromIndexPath(path);
                expandedNode.IsExpanded = true;
            }

            if (selectedIndexPath != null)
            {
                TreeNodeAdv selectedNode = GetNodeFromIndexPath(selectedIndexPath);
                if (selectedNode != null)
                {
                    SelectedNode = selectedNode;
                    VerticalScroll = scrollPos;
                }
            }
        }

        //This method is used to update the property grid when a local resource is replaced
        //It handles multiselection so that if two local resources are set to the same file
        //and you replace the file in one, it will apply the update to both
        public void UpdatePropertyGridSelection(Uuid uuid, string pathToResource)
        {
            // The uuid argument is not read; matching uses the object currently selected in the
            // object browser. Forward slashes are turned into backslashes before an exact,
            // case-sensitive comparison, so pathToResource must use backslashes. Every local
            // resource of that object pointing at the file is selected together; if none match,
            // the grid selection is left as it was.
            Uuid uuidOfSelectedObject = ObjectEditorApplication.Editor.ObjectBrowser.SelectedUuid;
            IObjectDef oDef = Home.Object.ObjectManager.Instance.GetObject(uuidOfSelectedObject);
            List<ObjectResource> newList = new List<ObjectResource>();
            foreach (var resource in oDef.Resources)
            {
                ObjectLocalResource localResource = resource as ObjectLocalResource;
                if (localResource == null)
                {
                    continue;
                }
                string currentPath = localResource.FullFilePath;
                currentPath = currentPath.Replace("/", "\\");
                if (currentPath == pathToResource)
                {
                    ObjectResource or = resource;
                    newList.Add(or);
                }
            }
            if (newList.Count > 0)
            {
                m_propertyGrid.SelectItems(newList);
            }
        }
        
        /// <summary>
        /// Chooses what the right-hand panels show for the selected node. The localisation root
        /// shows the settings panel for the first bound object; any other node needs merged data
        /// covering every bound object, otherwise the grid is hidden and cleared.
        /// </summary>
        private void UpdatePropertyGridSelection()
        {
            if (SelectedNode == null)
            {
                return;
            }

            Node node = SelectedNode.Tag as Node;
            if (node == m_localisationNode)
            {
                m_propertyGrid.Hide();
                m_propertyGrid.ClearSelection();

                m_localisationSettings.SetObject(m_objects[0]);
                m_localisationSettings.Show();
                return;
            }

            // Plain roots such as Components and Resources are not ObjectDataNode, so they give
            // null here and hide the grid.
            IObjectData[] selected = GetSelectedObject(node);

            // The grid is shown and the settings hidden before validation, so the early returns
            // below hide the grid again.
            m_propertyGrid.Show();
            m_localisationSettings.Hide();
            
            if (selected == null || selected.Length == 0)
            {
                m_propertyGrid.Hide();
                m_propertyGrid.ClearSelection();
                return;
            }

            // A node shared by only some of the bound objects, which UpdateNodeEnabled marks
            // disabled, shows no properties.
            if (selected.Length != m_objects.Count)
            {
                m_propertyGrid.Hide();
                m_propertyGrid.ClearSelection();
                return;
            }

            #region Select properties of corresponding types

            // This section is pretty nasty, we need to specify the selection method type for the property grid...
            if (selected[0] is ObjectResource)
            {
                // The type of the first entry decides the branch; all entries of a merged node
                // come from the same kind of item, since the bind methods group them by parent and
                // display name.
                List<ObjectResource> list = new List<ObjectResource>();

                foreach (object o in selected)
                {
                    ObjectResource oComponent = o as ObjectResource;
                    list.Add(oComponent);
                }
                m_propertyGrid.SelectItems(list);

                ObjectResource resource = null;
                // The override panel replaces the property container only for a single selected
                // resource with overrides; selecting several resources always shows the ordinary
                // property container.
                if (selected.Length == 1)
                {
                    resource = selected[0] as ObjectResource;
                }

                if (resource != null && resource.HasOverrides)
                {
                    ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource =
                        selected[0] as ObjectLocalResource;
                    ObjectEditorControlHost.ShowControl<ResourceOverrideControl>();
                    ObjectEditorControlHost.HideControl<PropertyContainer>();
                }
                else
                {
                    ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = null;
                    ObjectEditorControlHost.HideControl<ResourceOverrideControl>();
                    ObjectEditorControlHost.ShowControl<PropertyContainer>();
                }
            }
            else
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = null;
                ObjectEditorControlHost.HideControl<ResourceOverrideControl>();
                ObjectEditorControlHost.ShowControl<PropertyContainer>();
                if (selected[0] is ObjectComponent)
                {
                    List<ObjectComponent> list = new List<ObjectComponent>();

                    foreach (object o in selected)
                    {
                        ObjectComponent oComponent = o as ObjectComponent;
                        list.Add(oComponent);
                    }
                    m_propertyGrid.SelectItems(list);
                }
                else if (selected[0] is ObjectList)
                {
                    List<ObjectList> list = new List<ObjectList>();
                    foreach (object o in selected)
                    {
                        ObjectList oComponent = o as ObjectList;
                        list.Add(oComponent);
                    }
                    m_propertyGrid.SelectItems(list);
                }
                else if (selected[0] is ObjectBag)
                {
                    List<ObjectBag> list = new List<ObjectBag>();
                    foreach (object o in selected)
                    {
                        ObjectBag oComponent = o as ObjectBag;
                        list.Add(oComponent);
                    }
                    m_propertyGrid.SelectItems(list);
                }
                else if (selected[0] is ObjectLocalisedItem)
                {
                    // Unlike the other kinds, only the first localised item is sent to the grid,
                    // even when several objects are bound.
                    m_propertyGrid.SelectItem((ObjectLocalisedItem)selected[0]);
                }
                else if (selected[0] is ObjectMetadata)
                {
                    List<ObjectMetadata> list = new List<ObjectMetadata>();
                    foreach (object o in selected)
                    {
                        ObjectMetadata oComponent = o as ObjectMetadata;
                        list.Add(oComponent);
                    }
                    m_propertyGrid.SelectItems(list);
                }
            }

            #endregion // Select properties of corresponding types
        }

        /// <summary>
        /// Callback for when the selected node changes.
        /// </summary>
        private void OnAfterSelect(object sender, EventArgs e)
        {
            UpdatePropertyGridSelection();
            Focus();
        }

        /// <summary>
        /// Returns a snapshot array of the node's merged data, or null when the node carries no
        /// object data.
        /// </summary>
        private IObjectData[] GetSelectedObject(Node node)
        {
            if (node is ObjectDataNode)
            {
                ObjectDataNode selected = node as ObjectDataNode;
                return selected.ObjectData.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Walks a path like "/0/1" from the model roots. An index that is out of range is skipped,
        /// so the walk stops at the deepest node that still exists: "/0/5" under a first root with
        /// three children resolves to that root.
        /// </summary>
        private TreeNodeAdv GetNodeFromIndexPath(string indexPath)
        {
            string[] parts = indexPath.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            Node currentNode = null;
            foreach (string part in parts)
            {
                if (currentNode != null)
                {
                    int newIndex = Int32.Parse(part);
                    if (newIndex < currentNode.Nodes.Count)
                    {
                        currentNode = currentNode.Nodes[newIndex];
                    }
                }
                else
                {
                    int topIndex = Int32.Parse(part);
                    if (topIndex < m_treeModel.Nodes.Count)
                    {
                        // The part is parsed again, giving the same value as topIndex.
                        currentNode = m_treeModel.Nodes[Int32.Parse(part)];
                    }
                }
            }
            TreePath path = m_treeModel.GetPath(currentNode);
            return FindNode(path);
        }

        /// <summary>
        /// Builds a path of child indices from the top down by collecting indices while climbing to
        /// the root, then reversing them. The second child of the first root gives "/0/1";
        /// ancestors with a negative Index are left out.
        /// </summary>
        private string BuildIndexPath(Node node)
        {
            string path = "";
            ArrayList stack = new ArrayList();
            while (node != null)
            {
                if (node.Index >= 0)
                {
                    stack.Add(node.Index);
                }
                node = node.Parent;
            }
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                path += "/" + stack[i];
            }
            return path;
        }

        /// <summary>
        /// Records the index path of every expanded node in depth-first order; duplicate entries
        /// only cause a node to be expanded twice on restore.
        /// </summary>
        private void BuildExpandedList(List<string> expandedNodes, TreeNodeAdv node)
        {
            if (node.IsExpanded)
            {
                expandedNodes.Add(BuildIndexPath(node.Tag as Node));
            }

            foreach (TreeNodeAdv childNode in node.Children)
            {
                BuildExpandedList(expandedNodes, childNode);
            }
        }

        /// <summary>
        /// Handles status changes raised by the source control service; with nothing bound it does
        /// nothing.
        /// </summary>
        void sourceControl_StatusChanged(object sender, SourceControlEventArgs e)
        {
            // Get the source control status of various uri
            if (m_objects == null || m_objects.Count <= 0)
            {
                return;
            }

            // The same root order as in UpdateSourceControl, so index i matches the i-th URI
            // below.
            Node[] node = { m_componentNode, m_resourceNode, m_localisationNode, m_metadataNode };

            // With several objects bound, icons are reset to the plain document icon, as
            // UpdateSourceControl does.
            if (m_objects.Count > 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    node[i].Icon = m_imageList.Images[StandardIcon.Document];
                    node[i].Icon = m_imageList.Images[StandardIcon.Document];
                }
            }
            else
            {
                if (m_objects[0] != null)
                {
                    System.Uri[] uri = {
                                   m_objects[0].ObjectFileUri,
                                   m_objects[0].ResourceFileUri,
                                   m_objects[0].LocalisationFileUri,
                                   m_objects[0].MetadataFileUri
                               };

                    for (int i = 0; i < 4; i++)
                    {
                        // Uri equality compares values, so only the root whose file matches the
                        // event's URI changes its icon; the other roots keep theirs.
                        if (uri[i] == e.Uri)
                        {
                            UpdateSourceControlIndicator(uri[i], node[i], e.Status);
                        }
                    }
                }
            }
        }


        #region Member Variables

        /// <summary>
        /// The single model behind the view; BindToObject and ClearBinding clear and refill it
        /// instead of replacing it.
        /// </summary>
        private TreeModel m_treeModel = new TreeModel();

        private NodeTextBox m_nameControl = new NodeTextBox();
        private NodeIcon m_nodeIcon = new NodeIcon();
        private ImageList m_imageList;
        private ContextMenuStrip m_contextMenu;
        private IOutputWriter m_outputWriter;
        

        /// <summary>
        /// Maps each context menu item to its command so that clicks and visibility checks can
        /// reach it; filled only by CreateMenuItem.
        /// </summary>
        private Dictionary<ToolStripMenuItem, CommandWrapper> m_contextMenuCommandMap = new Dictionary<ToolStripMenuItem, CommandWrapper>();

        /// <summary>
        /// Starts as an empty list so the first BindToObject rebuilds; becomes null after
        /// ClearBinding until the next bind.
        /// </summary>
        private List<IObjectDef> m_objects = new List<IObjectDef>();
        /// <summary>
        /// Holds the list saved by the last ClearBinding and is compared by reference in
        /// BindToObject.
        /// </summary>
        private List<IObjectDef> m_previousObjects = new List<IObjectDef>();

        //These are the main nodes for Components, Resources, Localisation and Metadata.
        private Node m_componentNode = null;
        /// <summary>
        /// Each root is replaced on every rebuild, so a reference kept from before a rebuild no
        /// longer points into the model.
        /// </summary>
        private Node m_resourceNode = null;
        private Node m_localisationNode = null;
        private ObjectDataNode m_metadataNode = null;

        private IImageService m_imageService;

        /// <summary>
        /// Set through BindToPropertyGrid and cleared by ClearBinding; selection handling
        /// dereferences it without a null check.
        /// </summary>
        private ObjectPropertyGrid m_propertyGrid;
        private LocalisationSettings m_localisationSettings;

        #endregion // Member Variables
    } // End class ObjectTreeLister

    /// <summary>
    /// Class to wrap commands with some additional info
    /// </summary>
    class CommandWrapper
    {
        /// <summary>
        /// Pairs a command plugin with one of its command identifiers so a menu item can query and
        /// run it; CanDo and Do forward to the plugin.
        /// </summary>
        public CommandWrapper(Pridaren.Editors.Plugins.CommandPlugin commandPlugin, object command)
        {
            m_commandPlugin = commandPlugin;
            m_command = command;
        }

        public bool CanDo()
        {
            return m_commandPlugin.CanDoCommand(m_command);
        }

        public void Do()
        {
            m_commandPlugin.DoCommand(m_command);
        }

        public Belravel.Atf.Applications.CommandInfo GetCommandInfo()
        {
            // The command service is looked up on every call; CreateMenuItem calls this twice per
            // item, once for the text and once for the image name.
            return ObjectEditorApplication.Editor.Plugins.GetPlugin<Belravel.Atf.Applications.ICommandService>().GetCommandInfo(m_command);
        }

        private Pridaren.Editors.Plugins.CommandPlugin m_commandPlugin;
        private object m_command;
    }
}
