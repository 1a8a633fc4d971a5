/*
 * Shows a project as a tree in which each object's resource files are regrouped by category
 * instead of listed flat, and drives a right-click menu over that tree. pv_Bind wraps m_project in
 * a ProjectModel and attaches icon and text node controls. pv_LoadSmartView then replaces each
 * object's resources node with read-only GroupNodes named by pv_CategoriseFile. Mouse-up on the
 * tree records the node under the cursor in pv_SelectedNode. When the menu opens, each Opening*
 * method resets its item to visible but disabled and enables it from that node's type, and menu
 * clicks forward to pv_* actions.
 */
using System;
using System.Collections.Generic;
using Aga.Controls.Tree;
using System.Windows.Forms;
using Home.Project.View.Interfaces;
using Home.Project;
using Aga.Controls.Tree.NodeControls;
using Home.Core.Attributes;
using System.Reflection;
using Home.Core.Embedded;
using System.Drawing;
using Home.Object;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using Home.Collect;


namespace Home.Project.View
{
    public class SmartView : BaseView
    {
        /// <summary>
        /// Node picked by the last left or right mouse-up; the menu checks and most menu actions
        /// read this rather than the tree's own selection list.
        /// </summary>
        private Node          m_selectedNode;
        private IContainer    components;
        private TreeViewAdv   trvProject;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem goToFileToolStripMenuItem;
        private ToolStripMenuItem loadSceneToolStripMenuItem;
        private ToolStripMenuItem zipUpAllAssetsToolStripMenuItem;
        private ToolStripMenuItem expandAllToolStripMenuItem;
        private ToolStripMenuItem collapseAllToolStripMenuItem;
        private ToolStripMenuItem syncToLatestToolStripMenuItem;
        private ToolStripMenuItem diffPackageAgainstDiskToolStripMenuItem;
        private ToolStripMenuItem packageItemToolStripMenuItem;
        private ToolStripMenuItem revertToSavedToolStripMenuItem;
        private ToolStripMenuItem diffToolStripMenuItem;
        /// <summary>
        /// Node controls reused by pv_Bind: the icon column reads each node's Icon property and the
        /// text column its Text property, both looked up by name.
        /// </summary>
        NodeTextBox m_nameControl = new NodeTextBox();
        NodeIcon m_nodeIcon = new NodeIcon();

        public SmartView()
        {
            // Must run before pv_LoadDependancies, which hands contextMenuStrip1 to
            // CustomContextMenu; before this call that field is still null.
            this.InitializeComponent();

            this.m_imgList = new ImageList();
            // Adds one image per ImageType value in the order Enum.GetValues returns them, so an
            // image's index is its value's position in that order; each value's StringValue
            // attribute names the embedded resource to read.
            foreach (ImageType imageType in Enum.GetValues(typeof(ImageType)))
            {
                string name = StringValueAttribute.GetStringValue(imageType);
                this.m_imgList.Images.Add(EmbeddedHelper.ReadEmbeddedImage(Assembly.GetExecutingAssembly(), name));
            }

            // m_buildFolder stays unset when no ObjectManager instance exists, and
            // pv_AddNodeAndShowResources builds paths from it.
            if (ObjectManager.Instance != null)
            {
                this.m_buildFolder = ObjectManager.BuildFolder;
            }

            pv_LoadDependancies();
        }

        /// <summary>
        /// Creates the concrete dialog, message box, context menu, file, process and project walker
        /// helpers behind the interface-typed fields; calling it again replaces any instances
        /// assigned earlier.
        /// </summary>
        public void pv_LoadDependancies()
        {
            this.m_fileOpenDialog = new CustomFileOpenDialog();
            this.m_fileSaveDialog = new CustomFileSaveDialog();
            this.m_messageBox = new CustomMessageBox();
            this.m_contextMenu = new CustomContextMenu(this.contextMenuStrip1);
            this.m_file = new CustomFile();
            this.m_process = new CustomProcess();
            this.m_projectWalker = new ProjectWalker();
        }

        /// <summary>
        /// Detaching the model empties the tree without touching m_project or m_model.
        /// </summary>
        public void pv_Clear()
        {
            this.trvProject.Model = null;
        }

        /// <summary>
        /// Rebuilds the tree from m_project. The model must be assigned before pv_LoadSmartView,
        /// which asks m_model for paths when raising structure-change events.
        /// </summary>
        public override void pv_Bind(bool shouldBind)
        {
            this.m_model = new ProjectModel(this.m_project);

            this.trvProject.Model = this.m_model;
            this.trvProject.AllowDrop = false;
            this.trvProject.SelectionMode = TreeSelectionMode.Single;

            this.m_nodeIcon.DataPropertyName = "Icon";
            this.trvProject.NodeControls.Add(this.m_nodeIcon);

            this.m_nameControl.DataPropertyName = "Text";
            this.trvProject.NodeControls.Add(this.m_nameControl);

            this.pv_HighlightNotSyncedFiles();

            // Load the resources from the object nodes into a smart folder. Note: this is not done asynchronously, it'll block the UI
            this.pv_LoadSmartView();
            this.EnsureImages();

        }

        /// <summary>
        /// For every ObjectNode, takes the FileNodes under its resources child, creating that child
        /// through AddResourceNode when absent. Each file gets a category from pv_CategoriseFile,
        /// and a copy of it goes under one read-only GroupNode per category. The resources child is
        /// then removed. For example, editor.oxml and an undeclared rock.dds end up under Internal
        /// and Textures groups.
        /// </summary>
        private void pv_LoadSmartView()
        {
			this.m_readOnly = true;
            Node[] objectArray = this.m_projectWalker.GetNodesOfType<ObjectNode>(this.m_project.Root);
            foreach (Node objectItem in objectArray)
            {
                ObjectNode objNode = (ObjectNode) objectItem;
                // Groups are keyed by category name and created fresh for each object, so two
                // objects never share a GroupNode.
                Dictionary<string, GroupNode> groups = new Dictionary<string, GroupNode>();

                // If the object is yet unknown (in the object manager) it needs to be loaded
                if (!objNode.ContainsKey(kResources.ToLower()))
                {
                    ResourceNode resNode = this.AddResourceNode(objNode.Uuid);
                    objNode.Nodes.Add(resNode);
                    resNode.Parent = objNode;
                }

                foreach (Node resourceItem in this.m_projectWalker.GetNodesOfType<FileNode>(objNode.GetNodeByName(kResources.ToLower())))
                {
                    FileNode fileNode = (FileNode) resourceItem;
                    string filePath = fileNode.Src.ToString();
                    string resourceType = string.Empty;

                    // Looks up the object definition by the file node's Uuid; its declared
                    // resources supply the type used for categorising.
                    Object.IObjectDef obj = Object.ObjectManager.Instance.GetObject(fileNode.Uuid);

                    foreach (ObjectLocalResource res in obj.Resources)
                    {
                        // Declared paths are lowercased and given backslashes before a suffix
                        // match against Src, which is only lowercased; e.g. declared
                        // Data/Tex/Rock.dds becomes data\tex\rock.dds and matches Src
                        // tex\rock.dds.
                        string lowerRes = res.FullFilePath.ToLower().Replace("/", @"\");

                        if (lowerRes.EndsWith(filePath.ToLower()))
                        {
                            // An empty resourceType means no declared resource matched, so the category
                            // comes from the file name alone.
                            resourceType = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(res.Type);
                            // The first declared resource whose path matches decides the type,
                            // even if later ones also match.
                            break;
                        }
                    }

                    // pv_CategoriseFile lowercases the category again, so the title-casing above
                    // has no effect on which group is chosen.
                    string type = this.pv_CategoriseFile(filePath, resourceType);
                    if (!groups.ContainsKey(type))
                    {
                        // A group takes the Uuid of the file that caused it to be created, i.e.
                        // the first file of that category.
                        GroupNode groupNode = new GroupNode( type );
                        groupNode.Uuid        = fileNode.Uuid;
                        groupNode.ReadOnly    = true;
                        groups[type] = groupNode;

                    }
                    // A new FileNode is built rather than moving the original, since the original
                    // stays under the resources node that is removed below.
                    FileNode groupedFile = new FileNode(filePath);
                    groupedFile.Uuid = fileNode.Uuid;

                    groups[type].Nodes.Add(groupedFile);
                    groupedFile.Parent = groups[type];
                }
                // Removes the resources node together with its original FileNodes; the grouped
                // copies made above take their place.
                objNode.GetNodeByName(kResources.ToLower()).Remove();

                foreach (KeyValuePair<string, GroupNode> group in groups)
                {
                    // Add it back to the model
                    objNode.Nodes.Add(group.Value);
                    group.Value.Parent = objNode;
                    // Each group raises its own structure-change event at the object's path so the
                    // tree shows the newly attached child.
                    TreePath path = this.m_model.GetPath(objNode);
                    this.m_model.OnStructureChanged(new TreeModelEventArgs(path, new object[] { group.Value }));
                }

            }

            // Expands everything so the new groups are visible without the user opening each
            // object.
            trvProject.ExpandAll();
        }
        /// <summary>
        /// p is in trvProject client coordinates, as the tree's MouseEventArgs supply; returns the
        /// row's Tag cast to Node, or null when no row lies under the point.
        /// </summary>
        public override Node pv_GetNodeAtPosition(System.Drawing.Point p)
        {
            Node obj = null;

            Aga.Controls.Tree.TreeNodeAdv tnode = trvProject.GetNodeAt(new System.Drawing.Point(p.X, p.Y));

            if(tnode != null)
            {
               obj = (Node) trvProject.GetNodeAt(new System.Drawing.Point(p.X, p.Y)).Tag;
            }

            return obj;
        }

        /// <summary>
        /// Converts a screen point into trvProject's coordinates, the space pv_GetNodeAtPosition
        /// expects.
        /// </summary>
        public override System.Drawing.Point pv_PointToClient(System.Drawing.Point p)
        {
            return this.trvProject.PointToClient(p);
        }

        /// <summary>
        /// pv_DoMouseUp writes this on left and right clicks. It is not kept in sync with
        /// trvProject.SelectedNodes, which pv_GetSelectedNodes reads instead.
        /// </summary>
        public override Node pv_SelectedNode
        {
            get
            {
                return this.m_selectedNode;
            }
            set
            {
                this.m_selectedNode = value;
            }
        }

        /// <summary>
        /// Runs from the strip's Opening event. Each callee is marked Conditional, so the compiler
        /// drops a call unless its Feature_ symbol is defined where this method is compiled. The
        /// item of a dropped call keeps the Visible=false set in InitializeComponent.
        /// </summary>
        public void pv_ContextMenuOpening()
        {
            this.OpeningGoToFile();
            this.OpeningZip();
            this.OpeningExpandAll();
            this.OpeningCollapseAll();
            this.OpeningDiff();
            this.OpeningPackage();
        }

        /// <summary>
        /// Enabled only for nodes other than GroupNode and ProjectNode whose Src, resolved by
        /// Project.ToAbsolutePath, names a file that m_file reports as existing.
        /// </summary>
        [Conditional("Feature_GoToFile")]
        public void OpeningGoToFile()
        {
            goToFileToolStripMenuItem.Visible = true;
            goToFileToolStripMenuItem.Enabled = false;

            if (this.pv_SelectedNode != null)
            {
                if ((!(this.pv_SelectedNode is GroupNode)) && !(this.pv_SelectedNode is ProjectNode))
                {
                    if ((this.pv_SelectedNode is GroupNode) && ((GroupNode)this.pv_SelectedNode).ReadOnly)
                    {
                        return;
                    }

                    string lstr_FilePath = Project.ToAbsolutePath(this.m_project, this.pv_SelectedNode.Src.ToString());
                    if (this.m_file.Exists(lstr_FilePath))
                    {
                        goToFileToolStripMenuItem.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Enabled only when the picked node is a SceneNode.
        /// </summary>
        [Conditional("Feature_LoadScene")]
        public void OpeningLoadScene()
        {
            this.loadSceneToolStripMenuItem.Visible = true;
            this.loadSceneToolStripMenuItem.Enabled = false;

            if (this.pv_SelectedNode != null)
            {
                if (this.pv_SelectedNode is SceneNode)
                {
                    this.loadSceneToolStripMenuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Zipping is offered for ProjectNode and ObjectNode picks; the click handler collects
        /// files starting from that node.
        /// </summary>
        [Conditional("Feature_Zip")]
        public void OpeningZip()
        {
            zipUpAllAssetsToolStripMenuItem.Visible = true;
            zipUpAllAssetsToolStripMenuItem.Enabled = false;


            if (this.pv_SelectedNode != null)
            {
                if ((this.pv_SelectedNode is ProjectNode) || (this.pv_SelectedNode is ObjectNode))
                {
                    zipUpAllAssetsToolStripMenuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Any picked node enables Expand all; with no node picked it stays disabled.
        /// </summary>
        [Conditional("Feature_ExpandAll")]
        public void OpeningExpandAll()
        {
            expandAllToolStripMenuItem.Visible = true;
            expandAllToolStripMenuItem.Enabled = false;

            if (this.pv_SelectedNode != null)
            {
                expandAllToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Any picked node enables Collapse all; with no node picked it stays disabled.
        /// </summary>
        [Conditional("Feature_CollapseAll")]
        public void OpeningCollapseAll()
        {
            collapseAllToolStripMenuItem.Visible = true;
            collapseAllToolStripMenuItem.Enabled = false;

            if (this.pv_SelectedNode != null)
            {
                collapseAllToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the sync item but leaves it disabled whatever is picked.
        /// </summary>
        [Conditional("Feature_Sync")]
        public void OpeningSync()
        {
            this.syncToLatestToolStripMenuItem.Visible = true;
            this.syncToLatestToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Drives two items: the package-against-disk diff, enabled for a PackageNode, and the
        /// per-file compare, enabled for a FileNode whose lowercased file name is a key in
        /// m_hasDifferences. For example, Src models\Rock.MDL checks the key rock.mdl. A null
        /// m_hasDifferences leaves the compare item disabled.
        /// </summary>
        [Conditional("Feature_Diff")]
        public void OpeningDiff()
        {
            diffPackageAgainstDiskToolStripMenuItem.Visible = true;
            diffPackageAgainstDiskToolStripMenuItem.Enabled = false;

            diffToolStripMenuItem.Visible = true;
            diffToolStripMenuItem.Enabled = false;

            if (this.pv_SelectedNode != null)
            {
                if (this.pv_SelectedNode is PackageNode)
                {
                    diffPackageAgainstDiskToolStripMenuItem.Enabled = true;
                }

                if( this.pv_SelectedNode is FileNode && this.m_hasDifferences != null )
                {
                    FileNode fn = (FileNode) this.pv_SelectedNode;
                    string filename = Path.GetFileName(fn.Src).ToLower();
                    if (this.m_hasDifferences.ContainsKey(filename))
                    {
                        diffToolStripMenuItem.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Packaging is enabled for ObjectNode and ProjectNode picks.
        /// </summary>
        [Conditional("Feature_Package")]
        public void OpeningPackage()
        {
            packageItemToolStripMenuItem.Visible = true;
            packageItemToolStripMenuItem.Enabled = false;

            if (this.pv_SelectedNode != null)
            {
                if ((this.pv_SelectedNode is ObjectNode) || (this.pv_SelectedNode is ProjectNode))
                {
                    packageItemToolStripMenuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Drives the item labelled Refresh, whose click reloads the project; any picked node
        /// enables it.
        /// </summary>
        [Conditional("Feature_Revert")]
        public void OpeningRefresh()
        {
            revertToSavedToolStripMenuItem.Visible = true;
            revertToSavedToolStripMenuItem.Enabled = false;


            if (this.pv_SelectedNode != null)
            {
                revertToSavedToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the path m_buildFolder\objects\&lt;uuid&gt;\editor.oxml, makes it
        /// project-relative, and creates an ObjectNode with that Src and the given text.
        /// </summary>
        internal override void pv_AddNodeAndShowResources(Node target, string str_uuid, string text)
        {
            Uuid uuid = new Uuid(str_uuid);

            // Construct editor.oxml path and convert it to relative
            string path = Path.Combine(this.m_buildFolder, "objects");
            path = Path.Combine(path, str_uuid);
            path = Path.Combine(path, "editor.oxml");

            // Src is stored relative to the project, the form that Project.ToAbsolutePath turns
            // back into a full path in OpeningGoToFile.
            string src = Project.ToRelativePath(this.m_project, path);

            ObjectNode node = new ObjectNode();
            node.Src = src;
            node.Text = text;
        }

        private void trvProject_MouseUp(object sender, MouseEventArgs e)
        {
            this.pv_DoMouseUp(sender, e);
        }

        private void trvProject_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }


        /// <summary>
        /// The menu is shown only when a node lay under the cursor. e.Location is relative to
        /// trvProject because the event comes from its MouseUp.
        /// </summary>
        private void InputContextMenu(object sender, MouseEventArgs e)
        {
            if (this.pv_SelectedNode != null)
            {
                ContextMenu.Show(this.trvProject, e.Location);
            }
        }

        /// <summary>
        /// Chooses the group name in three stages: exact known file names first, then the declared
        /// resource category, then the extension, falling back to Uncategorized. resourceCategory
        /// must be non-null, because it is lowercased before the emptiness test.
        /// </summary>
        public string pv_CategoriseFile(string filePath, string resourceCategory)
        {
            string fileName = Path.GetFileName(filePath).ToLower();

            // Name matches take precedence, so object.xml is Internal even when declared with type
            // xml.
            switch (fileName)
            {
                case "editor.oxml":
                case "catalogueentry.xml":
                case "object.xml":
                case "object.odc":
                case "metadata.xml":
                case "resources.xml":
                case "localisation.xml":
                case "validation.xml":
                case "validations.xml":
                case "gamelaunchoptions.xml":
                    return "Internal";

                case "male_emotes.xml":
                case "female_emotes.xml":
                    return "Repertoire";
            }


            resourceCategory = resourceCategory.ToLower();

            // An empty or unrecognised category falls through to the extension check; e.g.
            // category Model gives Models.
            if (!String.IsNullOrEmpty(resourceCategory))
            {
                switch (resourceCategory)
                {
                    case "model": return "Models";
                    case "texture": return "Textures";
                    case "particle": return "Particles";
                    case "file": return "Data";
                    case "xml": return "Xml";
                    case "collision": return "Collision";
                    case "anim": return "Animations";
                    case "skeleton": return "Skeletons";
                    case "soundbank": return "SoundBanks";
                    case "soundstream": return "SoundStreams";
                    case "repertoire":
                    case "emotes": return "Repertoire";
                    case "lua": return "Scripts";
                    case "image": return "Textures";
                }
            }


            // The extension starts at the first dot, so compound suffixes stay whole.
            // rock.safevolume.hkx gives .safevolume.hkx and Safe Volumes, and hull.hkx.xml gives
            // .hkx.xml and Collision rather than Data. A name without a dot gets an empty
            // extension and ends up Uncategorized.
            int dotIndex = fileName.IndexOf(".");
            string extension = dotIndex >= 0 ? fileName.Substring(dotIndex) : string.Empty;
            switch (extension)
            {
                case ".mdl":
                case ".atgi":
                case ".ma":     return "Models";
                case ".hkx":
                case ".hkx.xml":
                    return "Collision";
                case ".safevolume.hkx":
                case ".safevolume.hkx.xml":
                    return "Safe Volumes";
                case ".ani":    return "Animations";
                case ".skn":    return "Skeletons";
                case ".png":
                case ".jpg":
                case ".bmp":
                case ".jpeg":
                case ".dds":    return "Textures";
                case ".txt":
                case ".xml":
                case ".dat":
                case ".bin":    return "Data";
                case ".lua":
                case ".luac":
                case ".py":
                case ".pyc":    return "Scripts";
                case ".repertoire_circuit": return "Repertoire";
            }

            return "Uncategorized";
        }


        /// <summary>
        /// A right-click records the node under the cursor, possibly null, then shows the menu. A
        /// left-click first invalidates m_viewer's view, then records the node and runs
        /// InputSelect. Other buttons are ignored.
        /// </summary>
        public void pv_DoMouseUp(object sender, MouseEventArgs e)
        {
             if (e.Button == System.Windows.Forms.MouseButtons.Right)
             {
                   this.pv_SelectedNode = this.pv_GetNodeAtPosition(new System.Drawing.Point(e.X, e.Y));
                   this.InputContextMenu(sender, e);
             }

             if (e.Button == System.Windows.Forms.MouseButtons.Left)
             {
                    this.m_viewer.InvalidateView();

                   this.pv_SelectedNode = this.pv_GetNodeAtPosition(new System.Drawing.Point(e.X, e.Y));
                   this.InputSelect(sender, e);
             }
         }

        /// <summary>
        /// Reads trvProject's own selection and returns each row's Tag as a Node; an empty
        /// selection gives an empty list.
        /// </summary>
        public override List<Node> pv_GetSelectedNodes()
        {
            List<Node> lst_SelectedNodes = new List<Node>();

            foreach (TreeNodeAdv obj in this.trvProject.SelectedNodes)
            {
                lst_SelectedNodes.Add((Node)obj.Tag);
            }

            return lst_SelectedNodes;
        }

        private void goToPackageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_GoToPackageItem();
        }

        private void goToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_GoToFile();
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            this.pv_ContextMenuOpening();
        }

        private void loadSceneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_LoadScene();
        }

        /// <summary>
        /// Collects file paths from the picked node and zips them; the menu enables this only for
        /// ProjectNode and ObjectNode picks.
        /// </summary>
        private void zipUpAllAssetsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> lst_Files = this.pv_Collect(pv_SelectedNode);
            this.pv_CreateZip(lst_Files);

        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_ExpandAll();
        }

        private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_CollapseAll();
        }

        private void diffPackageAgainstDiskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_DiffAgainstDisk();
        }

        private void packageItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_PackageItem(sender,e);
        }

        /// <summary>
        /// Backs the menu item labelled Refresh and reloads the whole project.
        /// </summary>
        private void revertToSavedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_ReloadProject();
        }

        private void diffToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pv_DiffTool();
        }

        /// <summary>
        /// Disposes components, which owns contextMenuStrip1, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout. Every menu item starts hidden until an Opening* method reveals
        /// it, and the AllowDrop value set on trvProject here is switched off again by pv_Bind.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.trvProject = new TreeViewAdv();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.goToFileToolStripMenuItem = new ToolStripMenuItem();
            this.loadSceneToolStripMenuItem = new ToolStripMenuItem();
            this.zipUpAllAssetsToolStripMenuItem = new ToolStripMenuItem();
            this.expandAllToolStripMenuItem = new ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new ToolStripMenuItem();
            this.syncToLatestToolStripMenuItem = new ToolStripMenuItem();
            this.diffPackageAgainstDiskToolStripMenuItem = new ToolStripMenuItem();
            this.packageItemToolStripMenuItem = new ToolStripMenuItem();
            this.revertToSavedToolStripMenuItem = new ToolStripMenuItem();
            this.diffToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();

            // trvProject
            this.trvProject.AllowDrop = true;
            this.trvProject.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.trvProject.Location = new System.Drawing.Point(6, 31);
            this.trvProject.Name = "trvProject";
            this.trvProject.Size = new System.Drawing.Size(307, 415);
            this.trvProject.TabIndex = 0;
            this.trvProject.MouseUp += new MouseEventHandler(this.trvProject_MouseUp);

            // contextMenuStrip1
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.revertToSavedToolStripMenuItem,
                this.collapseAllToolStripMenuItem,
                this.expandAllToolStripMenuItem,
                this.goToFileToolStripMenuItem,
                new ToolStripSeparator(),
                this.packageItemToolStripMenuItem,
                this.zipUpAllAssetsToolStripMenuItem,
                new ToolStripSeparator(),
                this.diffToolStripMenuItem,
                this.diffPackageAgainstDiskToolStripMenuItem,
                this.loadSceneToolStripMenuItem,
                this.syncToLatestToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(212, 224);
            this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip1_Opening);

            // goToFileToolStripMenuItem
            this.goToFileToolStripMenuItem.Name = "goToFileToolStripMenuItem";
            this.goToFileToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.goToFileToolStripMenuItem.Text = "Show in Explorer";
            this.goToFileToolStripMenuItem.Visible = false;
            this.goToFileToolStripMenuItem.Click += new EventHandler(this.goToFileToolStripMenuItem_Click);

            // loadSceneToolStripMenuItem
            this.loadSceneToolStripMenuItem.Name = "loadSceneToolStripMenuItem";
            this.loadSceneToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.loadSceneToolStripMenuItem.Text = "Load Scene";
            this.loadSceneToolStripMenuItem.Visible = false;
            this.loadSceneToolStripMenuItem.Click += new EventHandler(this.loadSceneToolStripMenuItem_Click);

            // zipUpAllAssetsToolStripMenuItem
            this.zipUpAllAssetsToolStripMenuItem.Name = "zipUpAllAssetsToolStripMenuItem";
            this.zipUpAllAssetsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.zipUpAllAssetsToolStripMenuItem.Text = "Zip up all assets";
            this.zipUpAllAssetsToolStripMenuItem.Visible = false;
            this.zipUpAllAssetsToolStripMenuItem.Click += new EventHandler(this.zipUpAllAssetsToolStripMenuItem_Click);

            // expandAllToolStripMenuItem
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            this.expandAllToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.expandAllToolStripMenuItem.Text = "Expand all";
            this.expandAllToolStripMenuItem.Visible = false;
            this.expandAllToolStripMenuItem.Click += new EventHandler(this.expandAllToolStripMenuItem_Click);

            // collapseAllToolStripMenuItem
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            this.collapseAllToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.collapseAllToolStripMenuItem.Text = "Collapse all";
            this.collapseAllToolStripMenuItem.Visible = false;
            this.collapseAllToolStripMenuItem.Click += new EventHandler(this.collapseAllToolStripMenuItem_Click);

            // syncToLatestToolStripMenuItem
            this.syncToLatestToolStripMenuItem.Name = "syncToLatestToolStripMenuItem";
            this.syncToLatestToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.syncToLatestToolStripMenuItem.Text = "Sync to latest";
            this.syncToLatestToolStripMenuItem.Visible = false;

            // diffPackageAgainstDiskToolStripMenuItem
            this.diffPackageAgainstDiskToolStripMenuItem.Name = "diffPackageAgainstDiskToolStripMenuItem";
            this.diffPackageAgainstDiskToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.diffPackageAgainstDiskToolStripMenuItem.Text = "Diff package against disk";
            this.diffPackageAgainstDiskToolStripMenuItem.Visible = false;
            this.diffPackageAgainstDiskToolStripMenuItem.Click += new EventHandler(this.diffPackageAgainstDiskToolStripMenuItem_Click);

            // packageItemToolStripMenuItem
            this.packageItemToolStripMenuItem.Name = "packageItemToolStripMenuItem";
            this.packageItemToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.packageItemToolStripMenuItem.Text = "Package item";
            this.packageItemToolStripMenuItem.Visible = false;
            this.packageItemToolStripMenuItem.Click += new EventHandler(this.packageItemToolStripMenuItem_Click);

            // revertToSavedToolStripMenuItem
            this.revertToSavedToolStripMenuItem.Name = "revertToSavedToolStripMenuItem";
            this.revertToSavedToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.revertToSavedToolStripMenuItem.Text = "Refresh";
            this.revertToSavedToolStripMenuItem.Visible = false;
            this.revertToSavedToolStripMenuItem.Click += new EventHandler(this.revertToSavedToolStripMenuItem_Click);

            // diffToolStripMenuItem
            this.diffToolStripMenuItem.Name = "diffToolStripMenuItem";
            this.diffToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.diffToolStripMenuItem.Text = "Compare against package";
            this.diffToolStripMenuItem.Visible = false;
            this.diffToolStripMenuItem.Click += new EventHandler(this.diffToolStripMenuItem_Click);

            // SmartView
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.trvProject);
            this.Name = "SmartView";
            this.Size = new System.Drawing.Size(325, 458);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
