using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Home.Project;

using Home.Collect;
using Home.Core.Embedded;
using Home.Core.Attributes;

namespace Home.Project.View
{
    /// <summary>
    /// Lists one folder level of the tree built from the project's document paths; m_selectionPath
    /// holds the folder names opened from the root, most recent on top.
    /// </summary>
    public class FolderView : BaseView
    {
        private TreeNode m_node;
        private Stack<string> m_selectionPath;

        public FolderView()
        {
            this.InitializeComponent();

            // Images are added in ImageType enum order, so the list index of each image follows
            // its position in that enum.
            var list = new ImageList();
            string imgpath = "";
            foreach (ImageType type in Enum.GetValues(typeof(ImageType)))
            {
                imgpath = StringValueAttribute.GetStringValue(type);
                list.Images.Add(EmbeddedHelper.ReadEmbeddedImage(Assembly.GetExecutingAssembly(), imgpath));
            }

            lvFolders.SmallImageList = list;
            lvFolders.LargeImageList = list;

            // Runs after InitializeComponent because CustomContextMenu wraps contextMenuStrip1,
            // which is created there.
            this.pv_LoadDependancies();

            m_selectionPath = new Stack<string>();

            lblUuid.Visible = false;
        }

        /// <summary>
        /// This function loads all the require dependancies for this view.
        /// These are things like Custom classes that implment interface classes.
        /// They are when for unit testing purposes.
        /// </summary>
        public void pv_LoadDependancies()
        {
            m_projectWalker = new Home.Project.ProjectWalker();
            m_contextMenu = new Home.Project.View.Interfaces.CustomContextMenu(this.contextMenuStrip1);

            m_file = new Home.Project.View.Interfaces.CustomFile();
            m_process = new Home.Project.View.Interfaces.CustomProcess();

        }
        /// <summary>
        /// Drops the project and tree; m_project is null afterwards, so binding again needs a
        /// project set first.
        /// </summary>
        public void pv_Clear()
        {
            m_project = null;
            m_node = null;
            m_selectionPath.Clear();
            lvFolders.Clear();
        }
        /// <summary>
        /// The selection path is cleared before rebuilding so the view restarts at the root level
        /// of the new tree.
        /// </summary>
        public override void pv_Bind(bool shouldBind)
        {
            m_selectionPath.Clear();
            BuildFolderStructureFromProject();
            BindCertainNodes(m_node);
        }

        /// <summary>
        /// Build TreeNodes of the folder structure that matches what the Project
        /// file also has.
        /// </summary>
        public void BuildFolderStructureFromProject()
        {
            // A new root node each call, so rebuilding never merges with the previous tree.
            m_node = new TreeNode();
            var walker = m_project.Root.GetDepthFirstEnumerator();

            while (walker.MoveNext())
            {
                // Nodes without a Src add nothing to the tree.
                if (!string.IsNullOrEmpty(walker.Current.Src))
                {
                    var fullPath = Project.ToAbsolutePath(m_project, walker.Current.Src);

                    // Check for illegal path before using it to create nodes
                    if (!pv_FilePathIllegal(fullPath))
                    {
                        // The relative Src is split into tree levels, while the absolute path is
                        // only stored for the existence check.
                        CreatePath(m_node.Nodes, walker.Current.Src, walker.Current.Uuid, fullPath);
                    }
                }
            }
        }

        //Draw all nodes for the corresponding Node argument
        // Takes a TreeNode and lists all subnodes of this TreeNode to the View
        // This is used to traverse let's say |Project|<-folders->, the <-folders-> are the TreeNodes
        private void BindCertainNodes(TreeNode node)
        {
            lvFolders.Clear();
            // Only direct children are listed; deeper levels appear when a folder is opened.
            foreach (TreeNode item in node.Nodes)
            {
                var listviewItem = new ListViewItem(item.Text);
                listviewItem.Name = item.Name;// Set uuid 

                // Index 0 marks a folder; the double-click handler relies on this to decide what
                // can be opened.
                listviewItem.ImageIndex = 0;

                var properties = item.Tag as Dictionary<string, object>;
                // Folder nodes keep Tag = false and carry no dictionary, so they stay listed as
                // plain folders.
                if (properties != null && Convert.ToBoolean(properties["IsDocument"]))
                {
                    listviewItem.ImageIndex = 4;

                    if (!m_file.Exists(properties["FullPath"] as string))
                    {
                        // A document whose absolute path is missing on disk keeps its place but
                        // gets image 10 to flag it.
                        listviewItem.ImageIndex = 10;
                    }
                }
                lvFolders.Items.Add(listviewItem);
            }
        }

        /// <summary>
        /// Recursively tries building a TreeNode path based on src attribute.
        /// Takes for example src="History\Example.XLS" and follows the path until
        /// End path is found and leaves a TreeNode corrosponding to it: TreeNode Text="example.xls"
        /// </summary>
        /// <param name="nodeList">A collection of TreeNode that should be checked. See it as root</param>
        /// <param name="path">The src that should be built as TreeNode structure</param>
        /// <param name="uuid">A uuid that corrosponds to this path, should be unique</param>
        private void CreatePath(TreeNodeCollection nodeList, string path, string uuid, string absolute)
        {
            TreeNode currentNode = null;
            string currentPath = string.Empty;
            string originalPath = path;

            //change input to lowercase
            path = path.ToLower();

            //built current path, ie \History from \History\Example.txt
            int index = path.IndexOfAny(new char[] { '\\', '/' });
            if (index == -1)
            {
                currentPath = path;
                path = "";
            }
            else
            {
                currentPath = path.Substring(0, index);
                path = path.Substring(index + 1, path.Length - (index + 1));
            }

            // If several siblings share the text, the last match wins.
            foreach (TreeNode node in nodeList)
            {
                if (node.Text == currentPath)
                {
                    currentNode = node;
                }
            }

            // An existing node is reused unchanged, so a second document with the same path keeps
            // the first document's uuid and tag.
            if (currentNode == null)
            {
                currentNode = new TreeNode(currentPath);
                currentNode.Tag = false;

                //determine if currentpath is a file or dir
                var fileOrFolder = System.IO.Path.GetFileName(originalPath);

                // GetFileName is empty only when the original path ends in a separator; then every
                // level stays a plain folder with Tag false.
                if (!string.IsNullOrEmpty(fileOrFolder)) // it is a file
                {
                    var cf = new Dictionary<string, object>();
                    cf["FullPath"] = absolute;

                    // Only the last segment equals the file name, so intermediate folders get
                    // IsDocument false; a folder named like the file would also match.
                    if (currentPath == fileOrFolder.ToLower()) // it's a document
                    {
                        cf["IsDocument"] = true;
                        currentNode.Tag = cf;

                        // Assign uuid = Name of node, dynamic and created during runtime
                        // m_contextMenu will be using this to look up corrosponding Node
                        currentNode.Name = uuid;
                    }
                    else // it's a file in a folder, not a document in our context
                    {
                        cf["IsDocument"] = false;
                        currentNode.Tag = cf;
                    }
                }

                nodeList.Add(currentNode);
            }

            if (path != "")
                this.CreatePath(currentNode.Nodes, path, uuid, absolute);
        }

        private void lvFolders_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var coll = lvFolders.SelectedItems;

            if (coll == null)
                return;

            // Double-click only happens on an item, so the first selected item is the one clicked.
            var first = coll[0];

            //item directory, traverse it
            if (first.ImageIndex == 0)
            {
                m_selectionPath.Push(first.Text);

                // The copy reverses order, so the root-most folder is on top for Fetch, which pops
                // from it.
                var newSelectionPath = new Stack<string>(m_selectionPath);
                var treeNode = Fetch(m_node, newSelectionPath);
                if (treeNode != null)
                {
                    this.BindCertainNodes(treeNode);
                }
            }
        }

        /// <summary>
        /// Fetch corrosponding TreeNode. The idea is to give the function a selectionPath, that is a previous path the user clicked.
        /// Take this path and use it to fetch the matching file in the TreeNode collection
        /// </summary>
        private TreeNode Fetch(TreeNode node, Stack<string> pathComponents)
        {
            if (node == null)
                return null;

            foreach (TreeNode child in node.Nodes)
            {
                if (pathComponents.Count == 0)
                {
                    return node;
                }
                else if (child.Text == pathComponents.Peek())
                {
                    pathComponents.Pop();

                    if (pathComponents.Count == 0)
                        return child;

                    return Fetch(child, pathComponents);
                }
            }

            // Null when a component is not found, so callers keep the current listing.
            return null;
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // At the root there is nothing to pop, and the root level is rebound.
            if (m_selectionPath.Count > 0)
                m_selectionPath.Pop();

            var newSelectionPath = new Stack<string>(m_selectionPath);
            var treeNode = Fetch(m_node, newSelectionPath);

            if (treeNode != null)
            {
                this.BindCertainNodes(treeNode);
            }
        }
        
        private void lvFolders_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Copying the stack puts the root-most folder first, giving "a\b" for folders opened a
            // then b.
            var relativeImagePath = string.Join(@"\", new Stack<string>(m_selectionPath).ToArray());
            relativeImagePath = string.Format(@"{0}\{1}", relativeImagePath, e.Item.Text);

            // A name containing a dot is treated as a file and previewed; others are taken as
            // folders.
            if (e.Item.Text.Contains("."))
            {
                lblUuid.Text = e.Item.Name;
                m_viewer.InvalidateView();
                // The preview path begins with a backslash even at the root, unlike the Explorer
                // path below.
                m_viewer.SetView(Project.ToAbsolutePath(m_project, relativeImagePath));
            }
        }

        private void lvFolders_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.ContextMenu.Show(lvFolders, e.Location);
            }
        }

        private void lvFolders_Click(object sender, EventArgs e)
        {
            var sel_coll = lvFolders.SelectedItems;

            if (sel_coll == null)
                lblUuid.Text = "";
        }

        private void goToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var coll = lvFolders.SelectedItems;
            string relativeImagePath;
            string pathToFile;

            foreach (ListViewItem item in coll)
            {
                relativeImagePath = string.Join(@"\", new Stack<string>(m_selectionPath).ToArray());
                // At the root the path is just the item name, avoiding a leading backslash.
                if (m_selectionPath.Count != 0)
                {
                    relativeImagePath = string.Format(@"{0}\{1}", relativeImagePath, item.Text);
                }
                else
                {
                    relativeImagePath = string.Format(@"{0}", item.Text);
                }
                pathToFile = Project.ToAbsolutePath(m_project, relativeImagePath);

                pv_OpenFolderAndSelect(pathToFile);

            }
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The menu item starts hidden in the designer and is shown whenever the menu opens.
            goToFileToolStripMenuItem.Visible = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvFolders = new System.Windows.Forms.ListView();
            this.btnUp = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.goToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblUuid = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvFolders
            // 
            this.lvFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFolders.Location = new System.Drawing.Point(6, 59);
            this.lvFolders.Name = "lvFolders";
            this.lvFolders.Size = new System.Drawing.Size(307, 387);
            this.lvFolders.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvFolders.TabIndex = 1;
            this.lvFolders.UseCompatibleStateImageBehavior = false;
            this.lvFolders.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvFolders_MouseDoubleClick);
            this.lvFolders.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvFolders_MouseClick);
            this.lvFolders.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvFolders_ItemSelectionChanged);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(8, 30);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(61, 23);
            this.btnUp.TabIndex = 2;
            this.btnUp.Text = "Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.goToFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(162, 26);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // goToFileToolStripMenuItem
            // 
            this.goToFileToolStripMenuItem.Name = "goToFileToolStripMenuItem";
            this.goToFileToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.goToFileToolStripMenuItem.Text = "Show in Explorer";
            this.goToFileToolStripMenuItem.Visible = false;
            this.goToFileToolStripMenuItem.Click += new System.EventHandler(this.goToFileToolStripMenuItem_Click);
            // 
            // lblUuid
            // 
            this.lblUuid.AutoSize = true;
            this.lblUuid.Location = new System.Drawing.Point(75, 35);
            this.lblUuid.Name = "lblUuid";
            this.lblUuid.Size = new System.Drawing.Size(0, 13);
            this.lblUuid.TabIndex = 3;
            // 
            // FolderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lblUuid);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.lvFolders);
            this.Name = "FolderView";
            this.Size = new System.Drawing.Size(325, 458);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private ListView lvFolders;
        private Button btnUp;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem goToFileToolStripMenuItem;
        private Label lblUuid;
    }
}
