using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Aga.Controls.Tree;

using Home.Collect;
using Home.Editors.Interfaces;
using Home.Editors.Viewer;
using Home.Object;
using Home.Object.Templates;
using Home.Project.View.Interfaces;

namespace Home.Project.View
{
    /// <summary>
    /// Reports progress through a list of objects; the argument is the zero-based position.
    /// </summary>
    public delegate void ShowResourcesProgressDelegate(int index);

    /// <summary>
    /// Raised when the object wizard has made an object, with its uuid and title.
    /// </summary>
    public delegate void WizardCompleteHandler(string uuid, string title);

    /// <summary>
    /// The shared part of the project views: the project, its model and the commands every view
    /// offers. A view supplies its own tree or list through the abstract members.
    /// </summary>
    public abstract class BaseView : UserControl
    {
        public const string kResources = "Resources";
        public const string kBlankNode = "New Group";
        public const string kMissingFileMessage = "File is missing: {0}";
        public static readonly Color kFileNotInProject = Color.LightYellow;

        protected Project m_project;
        protected ProjectModel m_model;
        protected ImageList m_imgList;
        protected IFile m_file;
        protected IProcess m_process;
        protected IMessageBox m_messageBox;
        protected IFileOpenDialog m_fileOpenDialog;
        protected IFileSaveDialog m_fileSaveDialog;
        protected IContextMenu m_contextMenu;
        protected IProjectWalker m_projectWalker;
        protected IProjectWriter m_projectWriter;
        protected string m_buildFolder;
        protected ISettings m_settings;
        protected Viewer m_viewer;
        protected bool m_readOnly;
        // Lower-cased file name to the copy taken out of a package, for the diff tool.
        protected Dictionary<string, string> m_hasDifferences;

        public event EventHandler EventWizardStart;
        public event WizardCompleteHandler EventWizardComplete;
        public event EventHandler EventPackageStart;
        public event EventHandler EventLoadEditor;
        public event EventHandler EventSelectionChanged;

        public abstract void pv_Bind(bool shouldBind);

        // A view without a tree (FolderView) keeps these: no nodes to select, drop on or add to.
        public virtual List<Node> pv_GetSelectedNodes() { return new List<Node>(); }
        public virtual Node pv_GetNodeAtPosition(Point p) { return null; }
        public virtual Point pv_PointToClient(Point p) { return PointToClient(p); }
        public virtual Node pv_SelectedNode { get { return null; } set { } }
        internal virtual void pv_AddNodeAndShowResources(Node target, string str_uuid, string text) { }

        /// <summary>
        /// The view's menu, through its wrapper, in place of the control's own ContextMenu.
        /// </summary>
        public new IContextMenu ContextMenu
        {
            get { return m_contextMenu; }
        }

        public Project Project
        {
            get { return m_project; }
            set { m_project = value; }
        }

        public Viewer Viewer
        {
            get { return m_viewer; }
            set { m_viewer = value; }
        }

        public ISettings Settings
        {
            get { return m_settings; }
            set { m_settings = value; }
        }

        /// <summary>
        /// Where collect writes its progress; null writes nowhere.
        /// </summary>
        public Stream OutputStream { get; set; }

        /// <summary>
        /// Raises EventWizardComplete, as the host does once the wizard has saved the object.
        /// </summary>
        public void RunWizardComplete(string uuid, string title)
        {
            if (EventWizardComplete != null)
                EventWizardComplete(uuid, title);
        }

        protected void OnWizardStart()
        {
            if (EventWizardStart != null)
                EventWizardStart(this, EventArgs.Empty);
        }

        protected void OnWizardComplete(string uuid, string title)
        {
            Node target = pv_SelectedNode ?? (m_project != null ? m_project.Root : null);
            pv_AddNodeAndShowResources(target, uuid, title);
        }

        /// <summary>
        /// Gives every node of the project the image its ImageIndex names; an object whose
        /// template is out of date shows the mismatch image.
        /// </summary>
        protected void EnsureImages()
        {
            if (m_project == null || m_imgList == null)
                return;

            IEnumerator<Node> it = m_project.Root.GetDepthFirstEnumerator();
            while (it.MoveNext())
            {
                Node node = it.Current;
                int index = node.ImageIndex;
                if (node is ObjectNode && ((ObjectNode)node).TemplateMismatch)
                    index = (int)ImageType.TemplateMismatch;
                if (index >= 0 && index < m_imgList.Images.Count)
                    node.Icon = m_imgList.Images[index];
            }
        }

        /// <summary>
        /// True when the view may be edited: a project is loaded and the view is not read-only.
        /// </summary>
        protected bool CheckState()
        {
            return m_project != null && !m_readOnly;
        }

        /// <summary>
        /// Marks each object node whose template has a newer version; true when any was found.
        /// </summary>
        protected bool CheckObjectTemplatesAreUpToDate(out int found)
        {
            found = 0;
            if (m_project == null || m_projectWalker == null)
                return false;

            foreach (Node node in m_projectWalker.GetNodesOfType<ObjectNode>(m_project.Root))
            {
                ObjectNode on = (ObjectNode)node;
                on.TemplateMismatch = ObjectTemplateRequiresUpdate(on);
                if (on.TemplateMismatch)
                    found++;
            }
            return found > 0;
        }

        protected bool ObjectTemplateRequiresUpdate(ObjectNode node)
        {
            IObjectDef obj = GetObjectDef(node);
            return obj != null && TemplateManager.RequiresUpdate(obj);
        }

        protected void UpdateTemplate(ObjectNode node, bool save)
        {
            IObjectDef obj = GetObjectDef(node);
            if (obj != null && TemplateManager.UpdateObjectFromTemplate(obj) && save)
                obj.Write();
        }

        private IObjectDef GetObjectDef(Node node)
        {
            if (ObjectManager.Instance == null || string.IsNullOrEmpty(node.Uuid))
                return null;
            return ObjectManager.Instance.GetObject(new Uuid(node.Uuid));
        }

        protected ResourceNode AddResourceNode(string uuid)
        {
            return new ProjectReader().AddResourceNode(uuid);
        }

        /// <summary>
        /// Shows the selected file in the viewer and tells the host the selection changed.
        /// </summary>
        protected void InputSelect(object sender, EventArgs e)
        {
            Node node = pv_SelectedNode;
            if (node is FileNode && m_viewer != null && m_project != null)
                m_viewer.SetView(Project.ToAbsolutePath(m_project, node.Src));
            if (EventSelectionChanged != null)
                EventSelectionChanged(this, e);
        }

        /// <summary>
        /// Asks for an object file and adds the object under the selected node.
        /// </summary>
        protected void Browse()
        {
            m_fileOpenDialog.Title = "Add existing object";
            m_fileOpenDialog.Filter = "Object files (*.oxml)|*.oxml";
            m_fileOpenDialog.RestoreDirectory = true;
            if (m_fileOpenDialog.ShowDialog() != DialogResult.OK)
                return;

            string uuid = Path.GetFileName(Path.GetDirectoryName(m_fileOpenDialog.FileName));
            IObjectDef obj = ObjectManager.Instance.GetObject(uuid);
            string text = obj != null ? obj.GetName(Home.Core.Config.Instance.CurrentCulture.Name) : uuid;
            pv_AddNodeAndShowResources(pv_SelectedNode, uuid, text);
        }

        public void pv_PackageItem(object sender, EventArgs e)
        {
            if (EventPackageStart != null)
                EventPackageStart(sender, e);
        }

        /// <summary>
        /// The files that make up the objects and scenes under the node.
        /// </summary>
        public List<string> pv_Collect(Node node)
        {
            List<string> objects = new List<string>();
            List<string> scenes = new List<string>();
            foreach (Node n in m_projectWalker.GetNodesOfTypes<ObjectNode, SceneNode>(node))
            {
                string path = Project.ToAbsolutePath(m_project, n.Src);
                if (n is ObjectNode)
                    objects.Add(path);
                else
                    scenes.Add(path);
            }
            return pv_RunCollect(objects, scenes);
        }

        public List<string> pv_RunCollect(List<string> objects, List<string> scenes)
        {
            Library library = new Library(OutputStream ?? Stream.Null);
            return library.Collect(m_buildFolder, scenes, objects);
        }

        public void pv_CreateZip(List<string> files)
        {
            m_fileSaveDialog.Title = "Zip up all assets";
            m_fileSaveDialog.Filter = "Zip files (*.zip)|*.zip";
            m_fileSaveDialog.FilterIndex = 1;
            if (m_fileSaveDialog.ShowDialog() != DialogResult.OK)
                return;

            List<string> failed = new List<string>();
            new Library().CreateZip(m_fileSaveDialog.FileName, files, null, delegate(string f) { failed.Add(f); });
            if (failed.Count > 0)
                m_messageBox.Show("Could not add:\n" + string.Join("\n", failed.ToArray()), "Zip", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Adds under each object the packages of it found in the build's packages folder.
        /// </summary>
        public void pv_ShowPackages()
        {
            string folder = string.IsNullOrEmpty(m_buildFolder) ? null : Path.Combine(m_buildFolder, "packages");
            if (folder == null || !Directory.Exists(folder))
                return;

            foreach (Node node in m_projectWalker.GetNodesOfType<ObjectNode>(m_project.Root))
            {
                if (string.IsNullOrEmpty(node.Uuid))
                    continue;
                foreach (string file in Directory.GetFiles(folder, "*" + node.Uuid + "*"))
                {
                    if (!node.ContainsKey(Path.GetFileName(file)))
                    {
                        PackageNode package = new PackageNode(file);
                        package.Name = Path.GetFileName(file);
                        package.Uuid = node.Uuid;
                        node.Nodes.Add(package);
                    }
                }
            }
        }

        public void pv_GoToFile()
        {
            Node node = pv_SelectedNode;
            if (node == null)
                return;
            string path = node is ProjectNode ? m_project.Location : node.Src;
            pv_OpenFolderAndSelect(Project.ToAbsolutePath(m_project, path));
        }

        public void pv_GoToPackageItem()
        {
            PackageNode node = pv_SelectedNode as PackageNode;
            if (node != null)
                pv_OpenFolderAndSelect(node.PackagePath);
        }

        public void pv_OpenFolderAndSelect(string path)
        {
            m_process.Start("explorer.exe", string.Format("/select,\"{0}\"", path));
        }

        /// <summary>
        /// Runs the diff program of the settings on the package copy and the file on disk; %1 and
        /// %2 in its arguments stand for the two files.
        /// </summary>
        public void pv_DiffTool()
        {
            FileNode node = pv_SelectedNode as FileNode;
            if (node == null || m_hasDifferences == null || m_settings == null)
                return;
            string packaged;
            if (!m_hasDifferences.TryGetValue(Path.GetFileName(node.Src).ToLower(), out packaged))
                return;
            string onDisk = Project.ToAbsolutePath(m_project, node.Src);
            m_process.Start(m_settings.DiffProgram, m_settings.DiffParameters.Replace("%1", packaged).Replace("%2", onDisk));
        }

        /// <summary>
        /// Compares each file of the selected package with the object's file of the same name and
        /// lists those that differ under the package.
        /// </summary>
        public void pv_DiffAgainstDisk()
        {
            PackageNode package = pv_SelectedNode as PackageNode;
            if (package == null || !m_file.Exists(package.PackagePath))
                return;
            Node objectNode = (Node)package.Parent;
            string objectFolder = Path.GetDirectoryName(Project.ToAbsolutePath(m_project, objectNode.Src));
            string tempFolder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(package.PackagePath));
            Directory.CreateDirectory(tempFolder);
            m_hasDifferences = m_hasDifferences ?? new Dictionary<string, string>();

            using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(package.PackagePath))
            {
                foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
                {
                    if (!entry.IsFile)
                        continue;
                    string name = Path.GetFileName(entry.Name);
                    string packaged = Path.Combine(tempFolder, name);
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(packaged))
                        input.CopyTo(output);

                    string onDisk = Path.Combine(objectFolder, name);
                    if (File.Exists(onDisk) && FilesEqual(packaged, onDisk))
                        continue;

                    m_hasDifferences[name.ToLower()] = packaged;
                    FileNode fileNode = new FileNode(Project.ToRelativePath(m_project, onDisk));
                    fileNode.Uuid = package.Uuid;
                    fileNode.ImageIndex = (int)ImageType.Different;
                    fileNode.SelectedImageIndex = fileNode.ImageIndex;
                    package.Nodes.Add(fileNode);
                }
            }
        }

        private static bool FilesEqual(string a, string b)
        {
            byte[] x = File.ReadAllBytes(a);
            byte[] y = File.ReadAllBytes(b);
            if (x.Length != y.Length)
                return false;
            for (int i = 0; i < x.Length; i++)
                if (x[i] != y[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Reads the project again from its file, dropping unsaved changes.
        /// </summary>
        public void pv_ReloadProject()
        {
            if (m_project == null || !m_file.Exists(m_project.Location))
                return;
            m_project = new ProjectReader().Read(m_project.Location);
            pv_Bind(true);
        }

        public void pv_LoadScene()
        {
            if (pv_SelectedNode is SceneNode && EventLoadEditor != null)
                EventLoadEditor(pv_SelectedNode, EventArgs.Empty);
        }

        /// <summary>
        /// Objects and scenes open in the editor; other files open with their own program.
        /// </summary>
        public void pv_LoadEditorForItem()
        {
            Node node = pv_SelectedNode;
            if (node is ObjectNode || node is SceneNode)
            {
                if (EventLoadEditor != null)
                    EventLoadEditor(node, EventArgs.Empty);
            }
            else if (node is FileNode && m_file.Exists(Project.ToAbsolutePath(m_project, node.Src)))
            {
                m_process.Start(Project.ToAbsolutePath(m_project, node.Src));
            }
        }

        #region Drag and drop

        public void pv_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TreeNodeAdv[])))
                e.Effect = DragDropEffects.Move;
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        public void pv_DragOver(object sender, DragEventArgs e)
        {
            Node target = pv_GetNodeAtPosition(pv_PointToClient(new Point(e.X, e.Y)));
            TreeNodeAdv[] dragged = e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[];
            if (dragged != null)
            {
                e.Effect = DragDropEffects.Move;
                foreach (TreeNodeAdv tn in dragged)
                {
                    if (!pv_TargetNodeAcceptsSourceNode(target, tn.Tag as Node))
                        e.Effect = DragDropEffects.None;
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = pv_TargetNodeAcceptsSourceNode(target, new ObjectNode()) ? DragDropEffects.Copy : DragDropEffects.None;
            }
        }

        /// <summary>
        /// Moves dragged rows under the target, or adds the objects of dropped editor.oxml files.
        /// </summary>
        public void pv_DragDrop(object sender, DragEventArgs e)
        {
            Node target = pv_GetNodeAtPosition(pv_PointToClient(new Point(e.X, e.Y)));
            TreeNodeAdv[] dragged = e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[];
            if (dragged != null)
            {
                foreach (TreeNodeAdv tn in dragged)
                {
                    Node source = tn.Tag as Node;
                    if (!pv_TargetNodeAcceptsSourceNode(target, source))
                        continue;
                    Node oldParent = (Node)source.Parent;
                    int index = source.Index;
                    source.Remove();
                    m_model.OnNodeRemoved(oldParent, index, source);
                    target.Nodes.Add(source);
                    m_model.OnNodeInserted(target, source.Index, source);
                    m_project.IsDirty = true;
                }
                EnsureImages();
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                foreach (string file in (string[])e.Data.GetData(DataFormats.FileDrop))
                {
                    if (!file.EndsWith(".oxml", StringComparison.OrdinalIgnoreCase))
                        continue;
                    string uuid = Path.GetFileName(Path.GetDirectoryName(file));
                    IObjectDef obj = ObjectManager.Instance.GetObject(uuid);
                    pv_AddNodeAndShowResources(target, uuid, obj != null ? obj.GetName(Home.Core.Config.Instance.CurrentCulture.Name) : uuid);
                }
            }
        }

        #endregion

        public void pv_ExpandAll()
        {
            foreach (Control control in Controls)
                if (control is TreeViewAdv)
                    ((TreeViewAdv)control).ExpandAll();
        }

        public void pv_CollapseAll()
        {
            foreach (Control control in Controls)
                if (control is TreeViewAdv)
                    ((TreeViewAdv)control).CollapseAll();
        }

        #region Rules

        /// <summary>
        /// The root, resource folders, packages, read-only groups and anything inside an object
        /// stay; everything else can be removed from the project.
        /// </summary>
        public bool pv_NodeCanBeDeleted(Node node)
        {
            if (node == null || node is ProjectNode || node is ResourceNode || node is PackageNode)
                return false;
            if (node is GroupNode && ((GroupNode)node).ReadOnly)
                return false;
            return !pv_NodeHasParentOfType<ObjectNode>(node);
        }

        public bool pv_FilePathIllegal(string path)
        {
            return string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }

        public bool pv_ObjectAlreadyExistsInTree(string uuid)
        {
            foreach (Node node in m_projectWalker.GetNodesOfType<ObjectNode>(m_project.Root))
            {
                if (string.Equals(node.Uuid, uuid, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A node goes only into the root or a writable group outside any object, and never into
        /// itself or its own subtree.
        /// </summary>
        public bool pv_TargetNodeAcceptsSourceNode(Node target, Node source)
        {
            if (target == null || source == null)
                return false;
            if (!(target is ProjectNode || (target is GroupNode && !((GroupNode)target).ReadOnly)))
                return false;
            if (pv_NodeHasParentOfType<ObjectNode>(target))
                return false;
            for (Node n = target; n != null; n = (Node)n.Parent)
            {
                if (n == source)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when an ancestor of the node, not the node itself, is a T.
        /// </summary>
        public bool pv_NodeHasParentOfType<T>(Node node) where T : Node
        {
            for (Node n = node == null ? null : (Node)node.Parent; n != null; n = (Node)n.Parent)
            {
                if (n is T)
                    return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Adds a resources folder listing the object's resource files.
        /// </summary>
        public void pv_AddResources(ObjectNode on, string src, Uuid uuid)
        {
            IObjectDef obj = ObjectManager.Instance.GetObject(uuid);
            if (obj == null)
                return;
            ResourceNode resources = AddResourceNode(uuid.ToString());
            foreach (ObjectResource res in obj.Resources)
            {
                ObjectLocalResource local = res as ObjectLocalResource;
                if (local == null)
                    continue;
                FileNode file = new FileNode(Project.ToRelativePath(m_project, local.FullFilePath));
                file.Name = file.Src;
                file.Uuid = uuid.ToString();
                resources.Nodes.Add(file);
            }
            on.Nodes.Add(resources);
        }

        /// <summary>
        /// Greys the files of the project that are not on this machine.
        /// </summary>
        public void pv_HighlightNotSyncedFiles()
        {
            if (m_project == null)
                return;
            foreach (Node node in m_projectWalker.GetNodesOfType<FileNode>(m_project.Root))
            {
                string path = Project.ToAbsolutePath(m_project, node.Src);
                node.ForegroundColor = m_file.Exists(path) ? SystemColors.ControlText : Color.Gray;
            }
        }

        /// <summary>
        /// Finds the tree row of a model node below the given row.
        /// </summary>
        protected TreeNodeAdv FindNodeInWrapper(TreeNodeAdv parent, Node node)
        {
            foreach (TreeNodeAdv child in parent.Children)
            {
                if (child.Tag == node)
                    return child;
                TreeNodeAdv found = FindNodeInWrapper(child, node);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
