/*
 * Drives the project tree panel. It binds a ProjectModel built from the current project to an Aga
 * TreeViewAdv, then routes mouse, keyboard, drag and context-menu events to pv_ methods that edit
 * the model and notify the tree. The node under the last mouse click is kept in pv_SelectedNode,
 * and each Opening method reads it to decide whether its menu item shows, while commands such as
 * delete, zip, package or template update act on the tree's whole multi-selection. Node changes
 * are followed by OnNodeInserted, OnNodeRemoved, OnNodesChanged or OnStructureChanged so the tree
 * redraws, and most commands end with EnsureImages and often a template recheck. The defines at
 * the top choose which [Conditional] methods have their calls compiled in this file.
 */
#define Feature_AddGroup
#define Feature_BrowseAndAdd
#define Feature_CollapseAll
#define Feature_CreateNewObjectHere
#define Feature_Delete
#define Feature_Diff
#define Feature_ExpandAll
#define Feature_GoToFile
#define Feature_Package
#define Feature_Rename
#define Feature_Revert
#define Feature_SelectObjectsWithOutOfDateTemplates
#define Feature_ShowResources
#define Feature_UpdateObjectsWithOutOfDateTemplates
#define Feature_Zip

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Home.Collect;
using Home.Core.Attributes;
using Home.Core.Embedded;
using Home.Object;
using Home.Project.View.Interfaces;
using Home.SCM;

namespace Home.Project.View {
    public partial class ProjectView : BaseView {
        /// <summary>
        /// Menu text for the package item when more than one tree row is selected; the designer
        /// also uses it as the initial text, and OpeningPackage switches between this and the
        /// singular form each time the menu opens.
        /// </summary>
        private const string kPackageAllItemsPlural = "Package all items";
        /// <summary>
        /// Menu text that OpeningPackage uses when zero or one row is selected.
        /// </summary>
        private const string kPackageAllItemsSingular = "Package item";

        /// <summary>
        /// Edits the node label through the model's Text property; EditEnabled stays false except
        /// between a rename request and the editor closing, so an ordinary click does not start an
        /// edit.
        /// </summary>
        NodeTextBox m_nameControl = new NodeTextBox();
        /// <summary>
        /// Draws each node's image through the model's Icon property.
        /// </summary>
        NodeIcon m_nodeIcon = new NodeIcon();

        /// <summary>
        /// Suffix for new group names; it starts at zero and only grows, so each group added in
        /// this view gets its own number.
        /// </summary>
        int m_untitledCounter;

        /// <summary>
        /// The node under the cursor at the last mouse-up, or null when the click hit empty space.
        /// Context menu checks and single-node commands read this, while bulk commands read the
        /// tree's SelectedNodes instead.
        /// </summary>
        Node m_selectedNode;

        #region Constructor

        /// <summary>
        /// Builds the controls, the image list, the drag wiring and the helper objects; binding to
        /// a project happens later in pv_Bind.
        /// </summary>
        public ProjectView() {
            // Must run first because the handlers wired below attach to trvProject, which this
            // call creates.
            InitializeComponent();

            // setup image list
            m_imgList = new ImageList();
            // Images are added in Enum.GetValues order, which sorts by value, so (int)ImageType.X
            // is a valid ImageIndex when the enum values run 0, 1, 2 without gaps; each image name
            // comes from the value's string attribute and is read as an embedded resource of this
            // assembly.
            foreach ( ImageType iType in Enum.GetValues( typeof(ImageType) ) ) {
                var filename = iType.GetStringValue();
                m_imgList.Images.Add(EmbeddedHelper.ReadEmbeddedImage(Assembly.GetExecutingAssembly(), filename));
            }

            // wire up drag and drop
            trvProject.DragDrop += trvProject_DragDrop;
            // Together with DragDrop above, these forward the tree's drag events to the pv_ drag
            // handlers; item drags are started by trvProject_ItemDrag.
            trvProject.DragEnter += trvProject_DragEnter;
            trvProject.DragOver += trvProject_DragOver;
            trvProject.ItemDrag += trvProject_ItemDrag;

            // Subscribes OnWizardComplete to the wizard completion event; pv_CreateNewObjectHere
            // is the path in this file that calls OnWizardStart.
            EventWizardComplete += OnWizardComplete;

            // Without an ObjectManager instance the build folder is not set here, and
            // pv_AddNodeAndShowResources later builds object paths from it.
            if ( ObjectManager.Instance != null ) {
                m_buildFolder = ObjectManager.BuildFolder;
            }

            //bind view dependancies
            pv_LoadDependancies();
        }
        /// <summary>
        /// The uuid is not used: any template change rescans every object and refreshes the icons,
        /// and the out count is discarded.
        /// </summary>
        public void OnObjectTemplateUpdated(Uuid uuid) {
            int found = 0;
            this.CheckObjectTemplatesAreUpToDate(out found);
            this.EnsureImages();
        }

        /// <summary>
        /// Same full rescan and icon refresh as OnObjectTemplateUpdated, run when an object closes.
        /// </summary>
        public void OnObjectClosed(Uuid uuid) {
            int found = 0;
            this.CheckObjectTemplatesAreUpToDate(out found);
            this.EnsureImages();
        }

        #endregion

        #region System Methods

        /// <summary>
        /// Creates the wrapper objects for dialogs, message boxes, the context menu, file checks,
        /// processes and project walking or writing; the constructor calls it last, and later
        /// methods such as CheckObjectState rely on m_file and m_projectWalker being set.
        /// </summary>
        void pv_LoadDependancies() {
            m_fileOpenDialog = new CustomFileOpenDialog();
            m_fileSaveDialog = new CustomFileSaveDialog();
            m_messageBox = new CustomMessageBox();
            m_contextMenu = new CustomContextMenu(contextMenuStrip1);
            m_file = new CustomFile();
            m_process = new CustomProcess();
            m_projectWalker = new ProjectWalker();
            m_projectWriter = new ProjectWriter();
        }

        /// <summary>
        /// Detaches the model so the tree shows nothing; the project and the node controls are left
        /// in place.
        /// </summary>
        public void pv_Clear() {
            trvProject.Model = null;
        }

        /// <summary>
        /// Passing false returns at once without clearing the tree; pv_Clear is what empties it.
        /// </summary>
        public override void pv_Bind(bool shouldBind) {
            if ( !shouldBind ) {
                return;
            }

            //load in data
            m_model = new ProjectModel(m_project);

            //set tree adv
            trvProject.Model = m_model;

            // Multi selection lets delete, zip, package and template commands act on several rows
            // at once, while pv_SelectedNode still tracks only the clicked one.
            trvProject.AllowDrop = true;
            trvProject.SelectionMode = TreeSelectionMode.Multi;
            // A transparent mark colour hides the tree's own drop indicator.
            trvProject.DragDropMarkColor = System.Drawing.Color.Transparent;

            // DataPropertyName names the property each node control reads from the node objects:
            // Icon here and Text for the label below.
            m_nodeIcon.DataPropertyName = "Icon";
            trvProject.NodeControls.Add(m_nodeIcon);

            m_nameControl.DataPropertyName = "Text";
            // Attach tooltip handler
            m_nameControl.ToolTipProvider = new ToolTipProvider();
            // When the inline editor closes, editing is switched off again in
            // m_nameControl_EditorHided.
            m_nameControl.EditorHided += m_nameControl_EditorHided;
            trvProject.NodeControls.Add(m_nameControl);

            // Order after binding: packages are shown, then templates are checked and the user is
            // prompted if the check returns true, then missing object files are marked, and
            // finally EnsureImages runs so the marks from the earlier steps appear.
            pv_ShowPackages();

            int found;
            // A true result leads to the prompt with found as the count it shows, so found = 3
            // gives the message "You have 3 out of date templates".
            if ( this.CheckObjectTemplatesAreUpToDate(out found) ) {
                pv_ShowUpdateTemplatesMessageBox(found);
            }

            this.CheckObjectState();
            EnsureImages();
        }

        /// <summary>
        /// Three-button prompt whose Result holds the key of the button pressed. Update All and
        /// Save selects every out-of-date object and then updates the selection with saving; Show
        /// only selects them; Skip or closing the box changes nothing.
        /// </summary>
        private void pv_ShowUpdateTemplatesMessageBox(int objectsFound) {
            Home.Editors.Custom.CustomMessageBox updateMsgBox = new Editors.Custom.CustomMessageBox();
            updateMsgBox.Caption = "Out of date templates found. ";
            updateMsgBox.Message = string.Format("You have {0} out of date templates", objectsFound);
            updateMsgBox.AddButton("Update All and Save","updateallsave", "btnUpdateAllAndSave");
            updateMsgBox.AddButton("Show", "show", "btnShow");
            updateMsgBox.AddButton("Skip", "skip", "btnSkip");
            updateMsgBox.ShowDialog();

            // Selection must come first because pv_UpdateObjectsWithOutOfDateTemplates works on
            // the tree's current selection.
            if (updateMsgBox.Result == "updateallsave") {
                this.pv_SelectObjectsWithOutOfDataTemplates();
                this.pv_UpdateObjectsWithOutOfDateTemplates(true);
            }
            if (updateMsgBox.Result == "show") {
                this.pv_SelectObjectsWithOutOfDataTemplates();
            }
        }

        /// <summary>
        /// Returns the model node behind each selected tree row, in SelectedNodes order; the list
        /// is empty when nothing is selected.
        /// </summary>
        public override List<Node> pv_GetSelectedNodes() {
            List<Node> selectedNodes = new List<Node>();

            foreach ( TreeNodeAdv node in trvProject.SelectedNodes ) {
                selectedNodes.Add((Node)node.Tag);
            }

            return selectedNodes;
        }

        /// <summary>
        /// Hit-tests a point in tree client coordinates and returns the model node in that row, or
        /// null when the point is over no row.
        /// </summary>
        public override Node pv_GetNodeAtPosition(Point p) {
            // Need to do a check to see if node is actually null.
            Node node = null;

            TreeNodeAdv tVal = trvProject.GetNodeAt(new System.Drawing.Point(p.X, p.Y));
            if ( tVal != null ) {
                node = (Node)(trvProject.GetNodeAt(new System.Drawing.Point(p.X, p.Y)).Tag);
            }
            return node;
        }

        /// <summary>
        /// Converts screen coordinates to the tree's client coordinates, the space
        /// pv_GetNodeAtPosition expects.
        /// </summary>
        public override Point pv_PointToClient(Point p) {
            return trvProject.PointToClient(p);
        }

        public override Node pv_SelectedNode {
            get { return m_selectedNode; }
            set { m_selectedNode = value; }
        }

        /// <summary>
        /// Each node whose project-relative Src does not resolve to an existing file gets the
        /// missing-file icon and a tooltip naming that Src; nodes whose file exists are not reset
        /// here.
        /// </summary>
        public void CheckObjectState() {
            Node[] nodes = m_projectWalker.GetNodesOfType<ObjectNode>(m_project.Root);

            foreach ( Node node in nodes ) {
                if ( node is ObjectNode || node is FileNode || node is MissingFileNode ) {
                    string absPath = Project.ToAbsolutePath(m_project, node.Src);
                    if ( !m_file.Exists(absPath) ) {
                        node.ImageIndex = (int) ImageType.MissingFile;
                        node.ToolTipText = string.Format(kMissingFileMessage, node.Src);
                    }
                }
            }
        }

        /// <summary>
        /// Runs from the strip's Opening event. Each Opening method first hides and disables its
        /// item and then re-enables it from pv_SelectedNode, so a null selection leaves all of them
        /// off.
        /// </summary>
        public void pv_ContextMenuOpening(CancelEventArgs e) {
            Node cachedNode = pv_SelectedNode;

            //make sure no edit mode options show up
            bool inEditMode = !CheckState();
            //if in edit mode, prevent all the other options from showing up
            if ( inEditMode ) {
                // When CheckState returns false the selection is cleared for the moment, so the
                // calls below hide every item.
                pv_SelectedNode = null;
            }

            #region open all the methods to set them as invisble

            // None of these calls touches the load scene, sync, add to project, add all new or
            // Refresh items, which the designer creates hidden and disabled.
            OpeningAddGroup();
            OpeningDelete();
            OpeningRename();
            OpeningGoToFile();
            OpeningZip();
            OpeningExpandAll();
            OpeningCollapseAll();
            OpeningCreateNewObjectHere();
            OpeningDiff();
            OpeningPackage();
            OpeningRefresh();
            OpeningBrowseAndAdd();
            OpeningSelectObjectsWithOutOfDateTemplates();
            OpeningUpdateObjectsWithOutOfDateTemplates();
            OpeningShowResources();

            #endregion

            //force show delete
            if ( inEditMode ) {
                // Restoring the node and rerunning only OpeningDelete means that, in this state,
                // Remove from Project is the only item that can appear.
                pv_SelectedNode = cachedNode;
                OpeningDelete();
            }

            #region turn off context menu if no items are showing
            // Counts the enabled items, and with none the menu is cancelled, so right-clicking
            // empty space or a node with no command available shows nothing. The foreach cast
            // holds because each item the designer adds is a ToolStripMenuItem.
            List<bool> enabled = new List<bool>();
            foreach ( ToolStripMenuItem item in contextMenuStrip1.Items ) {
                if ( item.Enabled ) {
                    enabled.Add(item.Enabled);
                }
            }
            if ( enabled.Count == 0 ) {
                e.Cancel = true;
            }
            #endregion
        }

        /// <summary>
        /// Its symbol is among the defines at the top, so the call in pv_ContextMenuOpening is
        /// compiled. The item shows for the project node and writable groups, and a read-only group
        /// returns with it hidden.
        /// </summary>
        [Conditional("Feature_SelectObjectsWithOutOfDateTemplates")]
        public void OpeningSelectObjectsWithOutOfDateTemplates() {
            selectObjectsWithOutOfDataTemplates.Visible = false;
            selectObjectsWithOutOfDataTemplates.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode || pv_SelectedNode is GroupNode ) {
                    // you have to be in a writable group
                    if ( pv_SelectedNode is GroupNode && ((GroupNode)pv_SelectedNode).ReadOnly ) {
                        return;
                    }

                    selectObjectsWithOutOfDataTemplates.Enabled = true;
                    selectObjectsWithOutOfDataTemplates.Visible = true;
                }
            }
        }

        /// <summary>
        /// The update item shows only when the clicked node is an object that
        /// ObjectTemplateRequiresUpdate reports as needing an update.
        /// </summary>
        [Conditional("Feature_UpdateObjectsWithOutOfDateTemplates")]
        public void OpeningUpdateObjectsWithOutOfDateTemplates() {
            updateObjectsWithOutOfDateTemplates.Visible = false;
            updateObjectsWithOutOfDateTemplates.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ObjectNode && this.ObjectTemplateRequiresUpdate( (ObjectNode)pv_SelectedNode) ) {
                    updateObjectsWithOutOfDateTemplates.Enabled = true;
                    updateObjectsWithOutOfDateTemplates.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Add Group configuration within the context menu
        /// </summary>
        [Conditional("Feature_AddGroup")]
        public void OpeningAddGroup() {
            // Visibility follows pv_CanAddGroup, which allows only the project node or a writable
            // group.
            addGroupToolStripMenuItem.Visible = false;
            addGroupToolStripMenuItem.Enabled = false;

            if ( (pv_SelectedNode != null) && pv_CanAddGroup() ) {
                addGroupToolStripMenuItem.Enabled = true;
                addGroupToolStripMenuItem.Visible = true;
            }
        }

        /// <summary>
        /// Open Delete configuration within the context menu
        /// </summary>
        [Conditional("Feature_Delete")]
        public void OpeningDelete() {
            // Hidden by default; for any non-null node pv_NodeCanBeDeleted decides.
            deleteToolStripMenuItem.Visible = false;
            deleteToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( !pv_NodeCanBeDeleted(pv_SelectedNode) ) {
                    return;
                }

                deleteToolStripMenuItem.Enabled = true;
                deleteToolStripMenuItem.Visible = true;
            }
        }

        /// <summary>
        /// Open Rename configuration within the context menu
        /// </summary>
        [Conditional("Feature_Rename")]
        public void OpeningRename() {
            // Same rule as CanRenameNode: writable groups and the project node.
            renameToolStripMenuItem.Visible = false;
            renameToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( (pv_SelectedNode is GroupNode && !((GroupNode)pv_SelectedNode).ReadOnly) || pv_SelectedNode is ProjectNode ) {
                    renameToolStripMenuItem.Enabled = true;
                    renameToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Go to file configuration within the context menu
        /// </summary>
        [Conditional("Feature_GoToFile")]
        public void OpeningGoToFile() {
            // For the project node the check is on the project's own file location; other nodes
            // are checked through their Src. Groups never reach the second branch and resource
            // nodes return from it, so both keep the item hidden.
            goToFileToolStripMenuItem.Visible = false;
            goToFileToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode ) {
                    string path = Project.ToAbsolutePath(m_project, m_project.Location);
                    if ( m_file.Exists(path) ) {
                        goToFileToolStripMenuItem.Enabled = true;
                        goToFileToolStripMenuItem.Visible = true;
                    }
                } else if ( !(pv_SelectedNode is GroupNode) ) {
                    if ( pv_SelectedNode is GroupNode && ((GroupNode)pv_SelectedNode).ReadOnly ||
                        pv_SelectedNode is ResourceNode ) {
                        return;
                    }

                    string path = Project.ToAbsolutePath(m_project, pv_SelectedNode.Src.ToString());
                    if ( m_file.Exists(path) ) {
                        goToFileToolStripMenuItem.Enabled = true;
                        goToFileToolStripMenuItem.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Open Load Scene configuration within the context menu
        /// </summary>
        [Conditional("Feature_LoadScene")]
        public void OpeningLoadScene() {
            // Feature_LoadScene is not among this file's defines, so the compiler drops any call
            // to this method made here; when it does run it shows the item only for scene nodes.
            loadSceneToolStripMenuItem.Visible = false;
            loadSceneToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is SceneNode ) {
                    loadSceneToolStripMenuItem.Enabled = true;
                    loadSceneToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Zip configuration within the context menu
        /// </summary>
        [Conditional("Feature_Zip")]
        public void OpeningZip() {
            // Zip is offered for the project, objects and writable groups; the click handler then
            // gathers files from every selected row.
            zipUpAllAssetsToolStripMenuItem.Visible = false;
            zipUpAllAssetsToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode || pv_SelectedNode is ObjectNode || pv_SelectedNode is GroupNode ) {
                    if ( pv_SelectedNode is GroupNode && ((GroupNode)pv_SelectedNode).ReadOnly ) {
                        return;
                    }

                    zipUpAllAssetsToolStripMenuItem.Enabled = true;
                    zipUpAllAssetsToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Expand configuration within the context menu
        /// </summary>
        [Conditional("Feature_ExpandAll")]
        public void OpeningExpandAll() {
            // Offered for project, object, group (read-only ones included) and resource nodes.
            expandAllToolStripMenuItem.Visible = false;
            expandAllToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode || pv_SelectedNode is ObjectNode || pv_SelectedNode is GroupNode || pv_SelectedNode is ResourceNode ) {
                    expandAllToolStripMenuItem.Enabled = true;
                    expandAllToolStripMenuItem.Visible = true;
                }
            }
        }

        [Conditional("Feature_CollapseAll")]
        public void OpeningCollapseAll() {
            // No null check is needed, because is yields false for null, so a null selection
            // leaves the item hidden.
            collapseAllToolStripMenuItem.Visible = false;
            collapseAllToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode is ProjectNode || pv_SelectedNode is ObjectNode || pv_SelectedNode is GroupNode || pv_SelectedNode is ResourceNode ) {
                collapseAllToolStripMenuItem.Enabled = true;
                collapseAllToolStripMenuItem.Visible = true;
            }
        }

        /// <summary>
        /// Open Sync configuration within the context menu
        /// </summary>
        [Conditional("Feature_Sync")]
        public void OpeningSync() {
            // Only hides the sync item; Feature_Sync is not defined in this file, so calls made
            // here are dropped.
            syncToLatestToolStripMenuItem.Visible = false;
            syncToLatestToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Open Add To Project configuration within the context menu
        /// </summary>
        [Conditional("Feature_AddToProject")]
        public void OpeningAddToProject() {
            // Shown only for missing-file nodes; Feature_AddToProject is not defined in this file,
            // so calls made here are dropped.
            addToProjectToolStripMenuItem.Visible = false;
            addToProjectToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is MissingFileNode ) {
                    addToProjectToolStripMenuItem.Enabled = true;
                    addToProjectToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Add all new configuration within the context menu
        /// </summary>
        [Conditional("Feature_AddAllNew")]
        public void OpeningAddAllNew() {
            // Shown only for resource folders; Feature_AddAllNew is not defined in this file, so
            // calls made here are dropped.
            addAllNewToolStripMenuItem.Visible = false;
            addAllNewToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ResourceNode ) {
                    addAllNewToolStripMenuItem.Enabled = true;
                    addAllNewToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Create new object here configuration within the context menu
        /// </summary>
        [Conditional("Feature_CreateNewObjectHere")]
        public void OpeningCreateNewObjectHere() {
            // Unlike the other Opening methods, a non-null selection sets the item state straight
            // from success: true only for the project node or a writable group for which
            // pv_NodeHasParentOfType finds no ObjectNode.
            createNewObjectHereToolStripMenuItem.Visible = false;
            createNewObjectHereToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                bool success = false;
                if ( (pv_SelectedNode is GroupNode && !((GroupNode)pv_SelectedNode).ReadOnly)
                    || pv_SelectedNode is ProjectNode ) {
                    success = !pv_NodeHasParentOfType<ObjectNode>(pv_SelectedNode);
                }
                createNewObjectHereToolStripMenuItem.Enabled = success;
                createNewObjectHereToolStripMenuItem.Visible = success;
            }
        }

        /// <summary>
        /// Open Diff configuration within the context menu
        /// </summary>
        [Conditional("Feature_Diff")]
        public void OpeningDiff() {
            // Handles two items: diff package against disk for package nodes, and show differences
            // for file nodes whose name is a key in m_hasDifferences.
            diffPackageAgainstDiskToolStripMenuItem.Visible = false;
            diffPackageAgainstDiskToolStripMenuItem.Enabled = false;

            diffToolStripMenuItem.Visible = false;
            diffToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is PackageNode ) {
                    diffPackageAgainstDiskToolStripMenuItem.Enabled = true;
                    diffPackageAgainstDiskToolStripMenuItem.Visible = true;
                }
                // Skipped while m_hasDifferences is null.
                if ( pv_SelectedNode is FileNode && m_hasDifferences != null ) {
                    FileNode fn = (FileNode)pv_SelectedNode;

                    // The lookup key is the lower-cased file name without folders, so a Src of
                    // art/Rock.PNG looks up rock.png.
                    string fileName = Path.GetFileName(fn.Src).ToLower();

                    if ( m_hasDifferences.ContainsKey(fileName) ) {
                        diffToolStripMenuItem.Enabled = true;
                        diffToolStripMenuItem.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Open Package configuration within the context menu
        /// </summary>
        [Conditional("Feature_Package")]
        public void OpeningPackage() {
            packageItemToolStripMenuItem.Visible = false;
            packageItemToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ObjectNode || pv_SelectedNode is ProjectNode || pv_SelectedNode is GroupNode ) {
                    // Returning here for a read-only group also skips the text update below, so
                    // the label keeps the text set at an earlier opening.
                    if ( pv_SelectedNode is GroupNode && ((GroupNode)pv_SelectedNode).ReadOnly ) {
                        return;
                    }

                    packageItemToolStripMenuItem.Enabled = true;
                    packageItemToolStripMenuItem.Visible = true;
                }
            }

            // change the text of the package item
            var nodes = pv_GetSelectedNodes();
            // The label follows the tree's multi-selection, not pv_SelectedNode: three selected
            // rows give "Package all items", and one gives "Package item".
            if (nodes.Count > 1) {
                packageItemToolStripMenuItem.Text = kPackageAllItemsPlural;
            } else {
                packageItemToolStripMenuItem.Text = kPackageAllItemsSingular;
            } 
        }

        /// <summary>
        /// Open Refresh configuration within the context menu
        /// </summary>
        [Conditional("Feature_Revert")]
        public void OpeningRefresh() {
            // Controls the Revert to saved item, shown only for the project node; its click
            // reloads the project.
            revertToSavedToolStripMenuItem.Visible = false;
            revertToSavedToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode ) {
                    revertToSavedToolStripMenuItem.Enabled = true;
                    revertToSavedToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Refresh configuration within the context menu
        /// </summary>
        [Conditional("Feature_FindMissingFiles")]
        public void OpeningFeature_FindMissingFiles() {
            // Shows the Refresh item for project and object nodes; Feature_FindMissingFiles is not
            // among this file's defines, so calls made here are dropped.
            findMissingFilesToolStripMenuItem.Visible = false;
            findMissingFilesToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode || pv_SelectedNode is ObjectNode ) {
                    findMissingFilesToolStripMenuItem.Enabled = true;
                    findMissingFilesToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Show Resources configuration within the context menu
        /// </summary>
        [Conditional("Feature_ShowResources")]
        public void OpeningShowResources() {
            // Same node rule as zip and package: the project, an object, or a writable group.
            showResourcesToolStripMenuItem.Visible = false;
            showResourcesToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null ) {
                if ( pv_SelectedNode is ProjectNode || pv_SelectedNode is ObjectNode || pv_SelectedNode is GroupNode ) {
                    if ( pv_SelectedNode is GroupNode && ((GroupNode)pv_SelectedNode).ReadOnly ) {
                        return;
                    }
                    showResourcesToolStripMenuItem.Enabled = true;
                    showResourcesToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Open Browse and Add configuration within the context menu
        /// </summary>
        [Conditional("Feature_BrowseAndAdd")]
        public void OpeningBrowseAndAdd() {
            // Uses pv_CanAddGroup, so browsing for an existing object is offered wherever a group
            // could be added.
            browseAndAddExistingObjectToolStripMenuItem.Visible = false;
            browseAndAddExistingObjectToolStripMenuItem.Enabled = false;

            if ( pv_SelectedNode != null && pv_CanAddGroup() ) {
                browseAndAddExistingObjectToolStripMenuItem.Enabled = true;
                browseAndAddExistingObjectToolStripMenuItem.Visible = true;
            }
        }

        #endregion

        /// <summary>
        /// Turns editing back off once the inline editor hides, so renaming can only start from
        /// renameToolStripMenuItem_Click or trvProject_DoubleClick.
        /// </summary>
        void m_nameControl_EditorHided(object sender, EventArgs e) {
            m_nameControl.EditEnabled = false;
            m_nameControl.EndEdit(false);
        }

        #region Add methods

        /// <summary>
        /// Creates an ObjectNode for an object uuid and inserts it under target. It returns without
        /// change when there is no project or the uuid is already in the tree, which keeps one node
        /// per object.
        /// </summary>
        internal override void pv_AddNodeAndShowResources(Node target, string str_uuid, string text) {
            if ( m_project == null ) {
                return;
            }

            if ( pv_ObjectAlreadyExistsInTree(str_uuid) ) {
                return;
            }

            Uuid uuid = new Uuid(str_uuid);

            // create the object node
            string objectPath = Path.Combine(m_buildFolder, "objects");
            // The source path is the build folder, then objects, then the uuid, then editor.oxml,
            // made relative to the project; uuid X gives objects/X/editor.oxml beneath the build
            // folder.
            objectPath = Path.Combine(objectPath, str_uuid);
            objectPath = Path.Combine(objectPath, "editor.oxml");

            string src = Project.ToRelativePath(m_project, objectPath);

            ObjectNode on = new ObjectNode();
            on.Uuid = str_uuid;
            on.Src = src;
            on.Text = text;

            // Resources are attached only when the settings ask for it on drag.
            if ( m_settings.AddResourcesOnDrag ) {
                pv_AddResources(on, src, uuid);
            }

            // The project is marked dirty before the acceptance test, so it stays dirty even when
            // the node is not inserted.
            m_project.IsDirty = true;

            // Will be false when dragging and dropping files from outside application into editor.
            // No need to add node to tree since we manually load the files.
            if ( pv_TargetNodeAcceptsSourceNode(target, on) ) {
                target.Nodes.Add(on);
                on.Parent = target;

                // The insert notification gets -1 rather than the new node's position in
                // target.Nodes.
                m_model.OnNodeInserted(target, -1, on);

                EnsureImages();
            }

            // Templates are rechecked after each add; the count is not used.
            int found;
            this.CheckObjectTemplatesAreUpToDate(out found);
        }
        #endregion

        #region Drag Drop
        void trvProject_DragOver(object sender, DragEventArgs e) {
            pv_DragOver(sender, e);
        }

        void trvProject_DragEnter(object sender, DragEventArgs e) {
            pv_DragEnter(sender, e);
        }

        void trvProject_DragDrop(object sender, DragEventArgs e) {
            pv_DragDrop(sender, e);
        }

        /// <summary>
        /// Only left-button drags start a move of the dragged tree item; pv_DragEnter, pv_DragOver
        /// and pv_DragDrop handle the rest.
        /// </summary>
        void trvProject_ItemDrag(object sender, ItemDragEventArgs e) {
            if ( e.Button == MouseButtons.Left ) {
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        #endregion

        void trvProject_MouseUp(object sender, MouseEventArgs e) {
            pv_DoMouseUp(sender, e);
        }

        void trvProject_KeyUp(object sender, KeyEventArgs e) {
            pv_DoKeyUp(sender, e);
        }

        /// <summary>
        /// Shows the control's ContextMenu only when the right-click landed on a node.
        /// </summary>
        void InputContextMenu(object sender, MouseEventArgs e) {
            if ( pv_SelectedNode != null ) {
				this.ContextMenu.Show(this.trvProject, e.Location);
            }
        }

        /// <summary>
        /// Removes each selected node that pv_NodeCanBeDeleted allows and notifies the model after
        /// each removal. Always returns true, even when nothing was removed.
        /// </summary>
        public bool pv_DeleteItem(object sender, EventArgs e) {
            List<Node> selectedNodes = pv_GetSelectedNodes();

            foreach ( Node node in selectedNodes ) {
                if ( pv_NodeCanBeDeleted(node) && node != null ) {
                    if ( node.Parent != null ) {
                        Node removeNode = node;
                        Node parentNode = (Node)node.Parent;

                        // The index is read before Remove because after removal the node no longer
                        // sits in its parent, and OnNodeRemoved needs the old position.
                        int index = removeNode.Index;
                        m_model.GetPath(parentNode);


                        node.Remove();

                        // Passing the parent, the old index and the node lets the tree drop just
                        // that row.
                        m_model.OnNodeRemoved(parentNode, index, removeNode);
                    }

                    // A deletable node with no parent is not removed but still marks the project
                    // dirty.
                    m_project.IsDirty = true;
                }
            }

            EnsureImages();

            return true;
        }

        /// <summary>
        /// The Delete key removes the selection; any other key-up refreshes the viewer and runs
        /// InputSelect.
        /// </summary>
        public void pv_DoKeyUp(object sender, KeyEventArgs e) {
            if ( e.KeyCode == Keys.Delete ) {
                pv_DeleteItem(sender, e);
            } else {
                m_viewer.InvalidateView();
                InputSelect(sender, e);
            }
        }

        /// <summary>
        /// Right button records the node under the cursor and opens the menu. Left button refreshes
        /// the viewer, records the node, runs InputSelect, then CheckState and EnsureImages. Other
        /// buttons do nothing.
        /// </summary>
        public void pv_DoMouseUp(object sender, MouseEventArgs e) {
            if ( e.Button == MouseButtons.Right ) {
                pv_SelectedNode = pv_GetNodeAtPosition(new Point(e.X, e.Y));
                InputContextMenu(sender, e);
            }

            if ( e.Button == MouseButtons.Left ) {
                m_viewer.InvalidateView();

                // selected node needs to be set before Input Select or the apply to selected
                // dialog will not be correct.
                pv_SelectedNode = pv_GetNodeAtPosition(new Point(e.X, e.Y));

                InputSelect(sender, e);

                // Allow mouse clicking to be allowed.
                CheckState();
                EnsureImages();
            }
        }

        /// <summary>
        /// True for the project node and writable groups; a null pv_SelectedNode gives false.
        /// </summary>
        internal bool CanRenameNode() {
            if ( pv_SelectedNode != null ) {
                if ( (pv_SelectedNode is GroupNode && !((GroupNode)pv_SelectedNode).ReadOnly) ||
                    pv_SelectedNode is ProjectNode ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Groups can go under the project node or a writable group only; objects, files,
        /// resources, read-only groups and a null selection give false.
        /// </summary>
        internal bool pv_CanAddGroup() {
            if ( pv_SelectedNode == null ) {
                return false;
            }

            // don't allow adding groups to readonly nodes
            if ( pv_SelectedNode is GroupNode || pv_SelectedNode is ProjectNode ) {
                if ( pv_SelectedNode is GroupNode && ((GroupNode)pv_SelectedNode).ReadOnly ) {
                    return false;
                }

                return true;
            }

            return false;
        }

        #region helper methods

        /// <summary>
        /// Walks up from node and returns the first node of type T, counting node itself. For a
        /// file under a resource folder under an ObjectNode, T = ObjectNode returns that object;
        /// with no such ancestor the recursion reaches a null parent and returns null.
        /// </summary>
        internal Node pv_GetParentNodeOfType<T>(Node node) where T : Node {
            // Return here is imporant because we haven't found our node and there is no
            // parent anymore
            if ( node == null ) {
                return null;
            } else {
                if ( node is T ) {
                    return node;
                } else {
                    Node parent = pv_GetParentNodeOfType<T>((Node)node.Parent);

                    if ( parent != null ) {
                        return parent;
                    }
                }
            }

            return null;
        }

        #endregion

        #region Context Menu Commands

        /// <summary>
        /// Adds an untitled group as the last child of pv_SelectedNode, named from kBlankNode and
        /// the counter, so the first group in this view uses 0 and the next 1. The new group takes
        /// its parent's Uuid. Returns false with no change when pv_CanAddGroup refuses.
        /// </summary>
        public bool pv_AddGroup() {
            if ( pv_CanAddGroup() ) {
                GroupNode group = new GroupNode(String.Format("{0} {1}", kBlankNode, m_untitledCounter));
                group.Parent = pv_SelectedNode;
                group.Uuid = pv_SelectedNode.Uuid;

                pv_SelectedNode.Nodes.Add(group);
                group.Parent = pv_SelectedNode;
                m_untitledCounter++;

                TreePath parentPath = m_model.GetPath(pv_SelectedNode);
                // The index passed is the child count after the add, one past the new group's
                // position.
                m_model.OnNodeInserted(pv_SelectedNode, pv_SelectedNode.Nodes.Count, group);

                EnsureImages();

                if ( m_project != null ) {
                    m_project.IsDirty = true;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands straight to Browse; no selection check is made here.
        /// </summary>
        public void pv_BrowseAndAddExistingObject() {
            this.Browse();
        }

        /// <summary>
        /// For each object node it drops the resource folder, rebuilds it, runs Collect on the
        /// object file and lists each collected file under the folder, marking files that are
        /// missing on disk. del receives a running count of objects whose file exists, for progress
        /// display.
        /// </summary>
        internal void pv_ShowFilesNotInProjectOrObject(Node[] nodes, ShowResourcesProgressDelegate del) {
            int loop = 0;
            foreach (var node in nodes) {
                // The cast requires each entry to be an ObjectNode;
                // showResourcesToolStripMenuItem_Click builds the array from
                // GetNodesOfType<ObjectNode>.
                ObjectNode on = (ObjectNode)node;
                string fullPath = Project.ToAbsolutePath(m_project, on.Src);

                Node resourceNode = on.GetNodeByName(kResources);
                TreePath path = m_model.GetPath(resourceNode);
                // The expanded state is read before the resource node is removed, because the
                // removal discards its tree row; it is applied again to the rebuilt folder below.
                TreeNodeAdv cachedTreeNode = trvProject.FindNode(path);
                bool cachedExpandedState = cachedTreeNode.IsExpanded;
                ResourceNode resNode = null;

                if (resourceNode != null) {
                    Node np = (Node) resourceNode.Parent;
                    int index = resourceNode.Index;
                    TreePath tp = m_model.GetPath(np);

                    // Removing the old folder lets its contents be rebuilt from the current
                    // Collect result.
                    resourceNode.Remove();
                    m_model.OnNodeRemoved(np, index, resourceNode);
                }

                // object file doesn't exist show failure
                if ( !m_file.Exists(fullPath) ) {
                    // A missing object file only gets the missing icon; no folder is rebuilt and
                    // the progress count does not advance.
                    on.ImageIndex = (int)ImageType.MissingFile;

                    TreePath objectPath = m_model.GetPath(on);
                    m_model.OnNodesChanged(new Aga.Controls.Tree.TreeModelEventArgs(objectPath, new object[] { on }));
                } else {
                    // First time we've seen the object node, add resource folder.
                    if ((on.GetNodeByName(kResources.ToLower()) == null) || (on.GetNodeByName(kResources) == null)) {
                        // AddResourceNode builds the folder for this object's uuid; the lookups
                        // below find it by the lower-cased kResources name.
                        resNode = AddResourceNode(on.Uuid);

                        on.Nodes.Add(resNode);

                        TreePath treePath = m_model.GetPath(on);
                        // Inform displayed tree that there is a new object
                        m_model.OnStructureChanged(new Aga.Controls.Tree.TreeModelEventArgs(treePath, new object[] {resNode}));
                    }

                    List<string> filesToZip = new List<string>();
                    filesToZip.Add(fullPath);

                    // Collect starts from the object file alone with an empty second list and
                    // returns absolute paths, which are made project-relative below.
                    var collectedFiles = pv_RunCollect(filesToZip, new List<string>());
                    
                    foreach ( string file in collectedFiles ) {
                        // Get relative paths
                        string relFile = Project.ToRelativePath( m_project, file );
                        // Paths that pv_FilePathIllegal flags are skipped entirely.
                        if ( !pv_FilePathIllegal( relFile ) ) {
                            bool exists = false;
                            // Looks for a resource already listing this relative path; a match
                            // only has its display refreshed and nothing is added.
                            var resources = m_projectWalker.GetNodesOfType<Node>(on.GetNodeByName(kResources.ToLower()));
                            foreach ( Node resource in resources ) {
                                //if the node is found
                                if ( resource.Src == relFile ) {
                                    exists = true;
                                    // Existing rows are recoloured both ways: grey with the
                                    // missing icon and a tooltip when the file is gone, black with
                                    // the file icon and no tooltip when it exists.
                                    if (!m_file.Exists(file)) {
                                        resource.ImageIndex = (int)ImageType.MissingFile;
                                        resource.ToolTipText = string.Format(kMissingFileMessage, relFile);
                                        resource.ForegroundColor = System.Drawing.Color.Gray;
                                    } else {
                                        resource.ImageIndex = (int)ImageType.File;
                                        resource.ToolTipText = string.Empty;
                                        resource.ForegroundColor = System.Drawing.Color.Black;
                                    }
                                    TreePath resPath = m_model.GetPath(resource);
                                    // OnNodesChanged repaints the row, and break stops at the
                                    // first match.
                                    m_model.OnNodesChanged(new Aga.Controls.Tree.TreeModelEventArgs(resPath, new object[] {resource}));
                                    break;
                                }
                            }

                            // if the resource exists, don't add it
                            if ( !exists ) {
                                // If we didn't find obj file in Resource folder, add to folder in
                                // the Object in project as a Missing File Node
                                Node resFile = null;
                                // Files absent on disk become MissingFileNodes with the
                                // not-in-project back colour and a tooltip; files present become
                                // FileNodes.
                                if (!m_file.Exists(file) ) {
                                    resFile = new MissingFileNode();
                                    resFile.BackColor = kFileNotInProject;
                                    resFile.ToolTipText = string.Format(kMissingFileMessage, relFile);
                                } else {
                                    resFile = new FileNode();
                                }
                                resFile.Uuid = on.Uuid;
                                resFile.Name = relFile;
                                resFile.Src = relFile;
                                resFile.Text = Path.GetFileName(file);

                                // The key check stops a path that Collect returns twice from being
                                // added twice to the folder.
                                if ( !on.GetNodeByName( kResources.ToLower() ).ContainsKey( relFile ) ) {
                                    Node resFolder = on.GetNodeByName(kResources.ToLower());
                                    resFolder.Nodes.Add(resFile);

                                    // Inform displayed tree that there is a new file
                                    m_model.OnNodeInserted(resFolder, -1, resFile);
                                }
                            }
                        }
                    }

                    // When the old folder was expanded, the rebuilt one is expanded too, found
                    // through the model's path.
                    if (cachedExpandedState) {
                        TreePath resTP = m_model.GetPath(resNode);
                        TreeNodeAdv resTN = trvProject.FindNode(resTP);
                        resTN.IsExpanded = true;
                    }

                    // Progress gets the zero-based count, so the first existing object reports 0,
                    // which the caller shows as object 1 of N.
                    if (del != null) {
                        del(loop);
                    }
                    loop++;
                }
            }

            // After all objects, files not synced are highlighted, templates rechecked and icons
            // refreshed.
            this.pv_HighlightNotSyncedFiles();
            int found;
            this.CheckObjectTemplatesAreUpToDate(out found);
            EnsureImages();
        }

        /// <summary>
        /// Selects each object whose template needs updating. When any objects exist, the root is
        /// deselected and expanded along with the writable groups, and a clicked group is
        /// deselected, so mainly the out-of-date objects end up selected.
        /// </summary>
        public void pv_SelectObjectsWithOutOfDataTemplates() {
            TreePath projPath = m_model.GetPath(m_project.Root);
            TreeNodeAdv projTNA = trvProject.FindNode(projPath);

            // First walk the tree for objects on disk
            Node[] onDiskObjects = m_projectWalker.GetNodesOfType<ObjectNode>(m_project.Root);

            if(onDiskObjects.Length > 0) {
                // Select the current node
                TreePath selPath = m_model.GetPath(this.pv_SelectedNode);
                TreeNodeAdv selected = trvProject.FindNode(selPath);

                // deselect the root node
                projTNA.IsSelected = false; 
                projTNA.IsExpanded = true;

                ExpandGroupNodes(projTNA);

                // deselect the selected node if it was a groupnode
                if(this.pv_SelectedNode is GroupNode) {
                    selected.IsSelected = false;
                }
            }

            // now walk the loaded object nodes
            trvProject.BeginUpdate();
            // Each object needing an update is looked up under the root's tree row with
            // FindNodeInWrapper; objects it cannot find stay unselected. BeginUpdate and EndUpdate
            // batch the redraw.
            foreach(var node in onDiskObjects) {
                if(ObjectTemplateRequiresUpdate((ObjectNode)node)) {
                    TreeNodeAdv fn = this.FindNodeInWrapper(projTNA, node);
                    if(fn != null) {
                        fn.IsSelected = true;
                    }
                }
            }
            trvProject.EndUpdate();
        }

        /// <summary>
        /// Expands writable groups recursively; read-only groups and non-group rows are neither
        /// expanded nor descended into, so objects inside read-only groups stay collapsed.
        /// </summary>
        private void ExpandGroupNodes(TreeNodeAdv tna) {
            foreach(TreeNodeAdv node in tna.Children) {
                if(node.Tag is GroupNode) { // only break off the object node
                    GroupNode gn = node.Tag as GroupNode;
                    if(!gn.ReadOnly) {
                        node.IsExpanded = true;

                        // recursively continue deeper
                        this.ExpandGroupNodes(node);
                    }
                }
            }
        }

        private void ExpandNodes(TreeNodeAdv tna) {
            foreach(TreeNodeAdv node in tna.Children) {
                node.IsExpanded = true;

                // recursively continue deeper
                this.ExpandNodes(node);
            }
        }

        /// <summary>
        /// Runs UpdateTemplate on each selected ObjectNode with the save flag passed through; other
        /// selected nodes are skipped. The rescan and icon refresh run even when nothing is
        /// selected.
        /// </summary>
        public void pv_UpdateObjectsWithOutOfDateTemplates(bool save = false) {
            List<Node> selectedNodes = pv_GetSelectedNodes();
            if(selectedNodes != null && selectedNodes.Count > 0) {
                foreach(var node in selectedNodes) {
                    if(node is ObjectNode) {
                        this.UpdateTemplate((ObjectNode)node, save);
                    }
                }
            }

            int found;
            this.CheckObjectTemplatesAreUpToDate(out found);
            EnsureImages();
        }

        /// <summary>
        /// Feature_AddToProject is not among this file's defines, so calls made here are dropped.
        /// It moves each selected missing-file node to the end of the folder that holds the first
        /// selected node and marks the project dirty.
        /// </summary>
        [Conditional("Feature_AddToProject")]
        public void pv_AddToProject() {
            List<Node> selectedNodes = pv_GetSelectedNodes();

            if ( selectedNodes != null && selectedNodes.Count > 0 ) {
                trvProject.BeginUpdate();

                // The parent of the first selected node is used as the folder for all of them and
                // must be a ResourceNode, or the cast throws.
                ResourceNode folder = (ResourceNode)selectedNodes[0].Parent;

                List<Node> toRemove = new List<Node>();

                // When multiple nodes are selected in ResourceNode, multiple missing
                // file nodes will be appended to the end. For example:
                //
                // -Resource  -Resource
                //   A          B
                //   B          C    *
                //   C          A    *
                //   D          D
                //   E          E
                //
                for ( int i = 0, l = selectedNodes.Count; i < l; ++i ) {
                    Node node = selectedNodes[i];
                    if ( node is MissingFileNode ) {
                        toRemove.Add(selectedNodes[i]);
                    }
                }

                foreach ( Node node in toRemove ) {
                    node.Remove();
                    MissingFileNode mfn = (MissingFileNode)node;
                    FileNode fileNode = (FileNode)mfn;

                    folder.Nodes.Add(fileNode);
                    fileNode.Parent = folder;

                    if ( m_project != null ) {
                        m_project.IsDirty = true;
                    }
                }

                // The structure notification after EndUpdate makes the tree reload the folder's
                // children in their new order.
                trvProject.EndUpdate();

                TreePath parentPath = m_model.GetPath(folder);
                m_model.OnStructureChanged(new Aga.Controls.Tree.TreeModelEventArgs(parentPath, new object[] {folder}));
            }

            EnsureImages();
        }

        /// <summary>
        /// Same move as pv_AddToProject but for each missing-file child of the clicked resource
        /// folder, so pv_SelectedNode must be a ResourceNode. Feature_AddAllNew is not defined in
        /// this file, so calls made here are dropped.
        /// </summary>
        [Conditional("Feature_AddAllNew")]
        public void pv_AddAllNewFilesToProject() {
            trvProject.BeginUpdate();
            ResourceNode folder = (ResourceNode)pv_SelectedNode;
            List<Node> toRemove = new List<Node>();

            // see pv_AddToProject above for an explination of this loop
            for ( int i = 0, l = folder.Nodes.Count; i < l; ++i ) {
                Node node = (Node)folder.Nodes[i];

                if ( node is MissingFileNode ) {
                    toRemove.Add(node);
                }
            }

            foreach ( Node node in toRemove ) {
                node.Remove();
                MissingFileNode mfn = (MissingFileNode)node;
                FileNode fileNode = (FileNode)mfn;

                folder.Nodes.Add(fileNode);
                fileNode.Parent = folder;

                if ( m_project != null ) {
                    m_project.IsDirty = true;
                }
            }

            trvProject.EndUpdate();

            TreePath parentPath = m_model.GetPath(folder);
            m_model.OnStructureChanged(new Aga.Controls.Tree.TreeModelEventArgs(parentPath, new object[] {folder}));
            EnsureImages();
        }

        /// <summary>
        /// Starts the new-object wizard when the clicked node is a group or the project, and
        /// returns false otherwise.
        /// </summary>
        public bool pv_CreateNewObjectHere(object sender, EventArgs e) {
            if ( !CanCreateNewObjectFromHere() ) {
                return false;
            }

            OnWizardStart();

            return true;
        }

        /// <summary>
        /// Any group passes here, read-only ones included; the menu item itself is limited further
        /// by OpeningCreateNewObjectHere.
        /// </summary>
        internal bool CanCreateNewObjectFromHere() {
            if ( pv_SelectedNode is GroupNode || pv_SelectedNode is ProjectNode ) {
                return true;
            }
            return false;
        }

        #endregion

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_DeleteItem(sender, e);
        }

        private void addGroupToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_AddGroup();
        }

        /// <summary>
        /// Editing is enabled just before BeginEdit, and m_nameControl_EditorHided disables it
        /// again when the editor closes.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e) {
            if ( pv_SelectedNode != null && CanRenameNode() ) {
                m_nameControl.EditEnabled = true;
                m_nameControl.BeginEdit();
            }
        }

        private void goToPackageToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_GoToPackageItem();
        }

        private void goToFileToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_GoToFile();
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e) {
            pv_ContextMenuOpening(e);
        }

        private void loadSceneToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_LoadScene();
        }

        /// <summary>
        /// Gathers files from each selected node through pv_Collect and removes exact duplicate
        /// paths before pv_CreateZip, so a file that two selected objects share is zipped once;
        /// paths that differ only in case count as different.
        /// </summary>
        private void zipUpAllAssetsToolStripMenuItem_Click(object sender, EventArgs e) {
            var selected = pv_GetSelectedNodes();

            List<string> files = new List<string>();

            foreach ( var node in selected ) {
                files.AddRange(pv_Collect(node));
            }

            files = files.Distinct().ToList();

            pv_CreateZip(files);
        }

        /// <summary>
        /// For each selected node it expands the row and calls SetIsExpanded inside its own
        /// BeginUpdate and EndUpdate pair; FindNode is expected to find a row for each selected
        /// node.
        /// </summary>
        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e) {
            List<Node> selected = pv_GetSelectedNodes();

            foreach(var node in selected) {
                TreePath path = m_model.GetPath(node);
                TreeNodeAdv tNode = trvProject.FindNode(path);
                tNode.IsExpanded = true;
                trvProject.BeginUpdate();
                trvProject.SetIsExpanded(tNode, true);
                trvProject.EndUpdate();
            }
        }

        /// <summary>
        /// Mirror of the expand handler that collapses each selected row.
        /// </summary>
        private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e) {
            List<Node> selected = pv_GetSelectedNodes();

            foreach(var node in selected) {
                TreePath path = m_model.GetPath(node);
                TreeNodeAdv tNode = trvProject.FindNode(path);
                tNode.IsExpanded = false;
                trvProject.BeginUpdate();
                trvProject.SetIsExpanded(tNode, false);
                trvProject.EndUpdate();
            }
        }

        private void addToProjectToolStripMenuItem_Click(object sender, EventArgs e) {
            
        }

        private void createNewObjectHereToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_CreateNewObjectHere(sender, e);
        }

        /// <summary>
        /// pv_SelectedNode is the clicked package node, and its subtree is reloaded after the diff.
        /// </summary>
        private void diffPackageAgainstDiskToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_DiffAgainstDisk();

            // Update parent because we've just added data to the FileNode
            // which causes the refresh methods to fail.
            Node n = pv_SelectedNode;
            TreePath p = m_model.GetPath(n);
            m_model.OnStructureChanged(new Aga.Controls.Tree.TreeModelEventArgs(p, new object[] {n}));
            this.EnsureImages();
        }

        private void packageItemToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_PackageItem(sender, e);
        }

        private void revertToSavedToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_ReloadProject();
        }

        private void diffToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_DiffTool();
        }
        
        /// <summary>
        /// A double-click renames when the clicked node can be renamed and otherwise opens the
        /// editor for any other clicked node; it relies on pv_SelectedNode having been set by the
        /// preceding mouse-up.
        /// </summary>
        private void trvProject_DoubleClick(object sender, EventArgs e) {
            if ( CanRenameNode() ) {
                m_nameControl.EditEnabled = true;
                m_nameControl.BeginEdit();
                return;
            } else if ( pv_SelectedNode != null ) {
                pv_LoadEditorForItem();
            }
        }
        
        private void findMissingFilesToolStripMenuItem_Click(object sender, EventArgs e) {
        }
        
        /// <summary>
        /// Collects the ObjectNodes under each selected node and scans them with a progress form
        /// whose maximum is their count. With 5 objects the first callback shows "Scanning object 1
        /// of 5" at value 0.
        /// </summary>
        private void showResourcesToolStripMenuItem_Click(object sender, EventArgs e) {
            var selected = pv_GetSelectedNodes();

            List<Node> toShowResources = new List<Node>();

            // walk each selected node and get the number of things it could have
            foreach(var node in selected) {
                toShowResources.AddRange(m_projectWalker.GetNodesOfType<ObjectNode>(node));
            }
            
            int max = toShowResources.Count;
            var progForm = new Editors.ProgressBarFormWrapper();
            progForm.Title = "Scanning for resources…";
            progForm.Minimum = 0;
            progForm.Maximum = max;
            progForm.Value = 0;
            progForm.Start();

            ShowResourcesProgressDelegate del = delegate(int i) {
                progForm.Description = string.Format("Scanning object {0} of {1}",
                    i +1, max);
                progForm.Value = i;
            };

            pv_ShowFilesNotInProjectOrObject(toShowResources.ToArray(), del);

            progForm.Stop();
        }
        
        private void addAllNewToolStripMenuItem_Click(object sender, EventArgs e) {
        }

        private void browseAndAddExistingObjectToolStripMenuItem_Click(object sender, EventArgs e) {
            pv_BrowseAndAddExistingObject();
        }

        private void selectObjectsWithOutOfDataTemplates_Click(object sender, EventArgs e) {
            this.pv_SelectObjectsWithOutOfDataTemplates();
        }

        /// <summary>
        /// Asks whether to save after updating: Update and Save passes true, Update, don't save
        /// passes false, and Cancel or closing the box does nothing. The update applies to the
        /// current selection.
        /// </summary>
        private void updateObjectsWithOutOfDateTemplates_Click(object sender, EventArgs e) {
            Home.Editors.Custom.CustomMessageBox saveOptions = new Home.Editors.Custom.CustomMessageBox();
            saveOptions.Caption = "Update Options";
            saveOptions.Message = string.Format("Do you want to save Template Changes after update?");
            saveOptions.AddButton("Cancel","cancel", "btnCancel");
            saveOptions.AddButton("Update and Save","save", "btnSave");
            saveOptions.AddButton("Update, don't save", "ignore", "btnIgnore");
            saveOptions.ShowDialog();

            if(saveOptions.Result == "save") {
                this.pv_UpdateObjectsWithOutOfDateTemplates(true);
            }
            if(saveOptions.Result == "ignore") {
                this.pv_UpdateObjectsWithOutOfDateTemplates(false);
            }
        }
    }
}
