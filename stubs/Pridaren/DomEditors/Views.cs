// Stand-in for the outside Pridaren framework: the DOM views of the editor host (the tree listers of project, assets, layers and prototypes, and the property editor). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// A plug-in with a control that follows the changes of the editors' repository and the
    /// selection of its document. The view the user worked in last is the editor the edit
    /// commands act through.
    /// </summary>
    public abstract class DomView : DomEditor
    {
        private Selection<Path<DomObject>> m_selection;

        /// <summary>
        /// The view whose control the user entered last, or null.
        /// </summary>
        public static DomView ActiveView { get; protected set; }

        protected override bool Init(PluginDictionary plugins)
        {
            base.Init(plugins);
            DomRepository repository = DomEditor.Repository;
            repository.AttributeChanged += OnAttributeChanged;
            repository.ChildInserted += OnChildInserted;
            repository.ChildRemoved += OnChildRemoved;
            repository.CollectionInserted += OnCollectionReloaded;
            IApplicationHostService host = plugins.GetPlugin<IApplicationHostService>();
            MainForm mainForm = host == null ? null : host.MainForm as MainForm;
            Control control = Control;
            if (mainForm != null && control != null)
            {
                mainForm.ClientPanel.Controls.Add(control);
            }
            if (control != null)
            {
                control.Enter += delegate { ActiveView = this; };
            }
            return true;
        }

        /// <summary>
        /// The control the view shows, or null.
        /// </summary>
        public virtual Control Control
        {
            get { return null; }
        }

        protected virtual void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
        }

        protected virtual void OnChildInserted(object sender, ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoved(object sender, ChildEventArgs e)
        {
        }

        protected virtual void OnCollectionReloaded(object sender, CollectionEventArgs e)
        {
        }

        protected virtual void OnContextSelectionChanged()
        {
        }

        /// <summary>
        /// Follows the selection of the newly chosen document.
        /// </summary>
        protected override void Bind()
        {
            if (m_selection != null)
            {
                m_selection.Changed -= OnSelectionChanged;
            }
            m_selection = Context == null ? null : Context.Selection;
            if (m_selection != null)
            {
                m_selection.Changed += OnSelectionChanged;
            }
            OnContextSelectionChanged();
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            OnContextSelectionChanged();
        }
    }

    /// <summary>
    /// Gives the rows of a lister's tree: the children of each object.
    /// </summary>
    public class TreeAdaptor
    {
        public virtual IEnumerable<DomObject> GetChildren(DomObject parent)
        {
            IHierarchical hierarchical = parent.CreateInterface<IHierarchical>();
            return hierarchical != null ? hierarchical.GetChildren() : parent.Children;
        }

        public virtual string GetLabel(DomObject item)
        {
            INameable nameable = item.CreateInterface<INameable>();
            return nameable != null ? nameable.Name : item.ToString();
        }

        /// <summary>
        /// Sets how the item is shown: its label, and what its listable interfaces add.
        /// </summary>
        public virtual void GetInfo(DomObject item, Belravel.Atf.Applications.ItemInfo info)
        {
            info.Label = GetLabel(item);
            foreach (IListable listable in item.CreateInterfaces<IListable>())
            {
                listable.GetInfo(info);
            }
        }
    }

    public class ProjectAdaptor : TreeAdaptor
    {
        private ProjectLister m_lister;

        public ProjectAdaptor(ProjectLister lister)
        {
            m_lister = lister;
        }

        public ProjectLister Lister
        {
            get { return m_lister; }
        }

        /// <summary>
        /// Sets how the item is shown: its label.
        /// </summary>
        public virtual void GetInfo(object item, Belravel.Atf.Applications.ItemInfo info)
        {
            DomObject domObject = item as DomObject;
            if (domObject != null)
            {
                base.GetInfo(domObject, info);
            }
        }

        public override void GetInfo(DomObject item, Belravel.Atf.Applications.ItemInfo info)
        {
            GetInfo((object)item, info);
        }
    }

    public class LayerTreeAdaptor : TreeAdaptor
    {
    }

    /// <summary>
    /// A view showing a document's objects in a tree. The node picked is the document's
    /// selection, and follows it; a right click offers the command plug-ins' commands for the
    /// object clicked; what is dropped on a node is turned into objects by the drop converters and
    /// added where the node's object is (into it when it is a folder).
    /// </summary>
    public abstract class TreeLister : DomView
    {
        private TreeView m_treeView = new TreeView();
        private TreeAdaptor m_adaptor;
        private HashSet<TreeNode> m_unselectable = new HashSet<TreeNode>();
        private bool m_updating;

        protected TreeLister()
        {
            m_treeView.Dock = DockStyle.Left;
            m_treeView.Width = 250;
            m_treeView.HideSelection = false;
            m_treeView.ImageList = new ImageList();
            m_treeView.AllowDrop = true;
            m_treeView.BeforeSelect += delegate(object sender, TreeViewCancelEventArgs e) { e.Cancel = m_unselectable.Contains(e.Node); };
            m_treeView.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                if (!m_updating && Context != null)
                {
                    Context.Selection.Set(new Path<DomObject>(((DomObject)e.Node.Tag).GetPath()));
                }
            };
            m_treeView.MouseUp += OnMouseUp;
            m_treeView.ItemDrag += delegate(object sender, ItemDragEventArgs e)
            {
                m_treeView.DoDragDrop(new DataObject(typeof(DomObject).FullName, ((TreeNode)e.Item).Tag), DragDropEffects.Copy);
            };
            m_treeView.DragOver += delegate(object sender, DragEventArgs e)
            {
                e.Effect = new[] { DataFormats.FileDrop, typeof(DomComplexType).FullName, typeof(DomObject).FullName }.Any(e.Data.GetDataPresent) ? DragDropEffects.Copy : DragDropEffects.None;
            };
            m_treeView.DragDrop += OnDragDrop;
        }

        public TreeView TreeControl
        {
            get { return m_treeView; }
        }

        public override Control Control
        {
            get { return m_treeView; }
        }

        protected override bool Init(PluginDictionary plugins)
        {
            m_adaptor = CreateAdaptor();
            return base.Init(plugins);
        }

        protected TreeAdaptor Adaptor
        {
            get { return m_adaptor; }
        }

        protected abstract TreeAdaptor CreateAdaptor();

        /// <summary>
        /// The object whose children are the top rows.
        /// </summary>
        protected virtual DomObject GetRoot(DomEditorContext context)
        {
            DomDocument document = context as DomDocument;
            return document == null ? null : document.RootDomObject;
        }

        /// <summary>
        /// Whether a child of the root is shown: all are, unless the lister shows only a part.
        /// </summary>
        protected virtual bool IsTopObject(DomObject child)
        {
            return true;
        }

        /// <summary>
        /// Shows the chosen document's objects again.
        /// </summary>
        public void Refresh()
        {
            // The adaptors' item infos may ask for a refresh while the tree is being filled.
            if (m_updating || m_adaptor == null)
            {
                return;
            }
            m_updating = true;
            m_treeView.BeginUpdate();
            m_treeView.Nodes.Clear();
            m_unselectable.Clear();
            DomObject root = GetRoot(SelectContext(DomEditorContext.OpenContexts));
            if (root != null)
            {
                AddNodes(m_treeView.Nodes, Adaptor.GetChildren(root).Where(IsTopObject));
            }
            m_treeView.EndUpdate();
            m_updating = false;
            OnContextSelectionChanged();
        }

        /// <summary>
        /// Binds the tree to the documents again.
        /// </summary>
        public void ForceRebind()
        {
            Refresh();
        }

        private void AddNodes(TreeNodeCollection nodes, IEnumerable<DomObject> children)
        {
            foreach (DomObject child in children)
            {
                Belravel.Atf.Applications.ItemInfo info = new Belravel.Atf.Applications.ItemInfo(m_treeView.ImageList);
                Adaptor.GetInfo(child, info);
                TreeNode node = new TreeNode(info.Label ?? Adaptor.GetLabel(child));
                node.Tag = child;
                node.ImageIndex = info.ImageIndex;
                node.ForeColor = info.FontColour;
                node.NodeFont = info.FontStyle == System.Drawing.FontStyle.Regular ? null : new System.Drawing.Font(m_treeView.Font, info.FontStyle);
                if (!info.AllowSelect)
                {
                    m_unselectable.Add(node);
                }
                nodes.Add(node);
                AddNodes(node.Nodes, Adaptor.GetChildren(child));
            }
        }

        private IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(AllNodes(node.Nodes)));
        }

        /// <summary>
        /// Picks the node of the object selected last, without selecting it again.
        /// </summary>
        protected override void OnContextSelectionChanged()
        {
            Path<DomObject> selected = Context == null ? null : Context.Selection.LastSelected;
            TreeNode node = selected == null ? null : AllNodes(m_treeView.Nodes).FirstOrDefault(n => n.Tag == selected.Last);
            if (m_treeView.SelectedNode != node)
            {
                bool updating = m_updating;
                m_updating = true;
                m_treeView.SelectedNode = node;
                m_updating = updating;
            }
        }

        /// <summary>
        /// Binds the tree to the newly chosen document.
        /// </summary>
        protected override void Bind()
        {
            Refresh();
            base.Bind();
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            TreeNode node = m_treeView.GetNodeAt(e.Location);
            Belravel.Atf.Applications.ICommandService commandService = Plugins.GetPlugin<Belravel.Atf.Applications.ICommandService>();
            if (e.Button != MouseButtons.Right || commandService == null)
            {
                return;
            }
            ActiveView = this;
            if (node != null)
            {
                m_treeView.SelectedNode = node;
            }
            object clicked = node == null ? null : node.Tag;
            List<object> commandTags = new List<object>();
            foreach (CommandPlugin plugin in Plugins.GetPlugins<CommandPlugin>())
            {
                commandTags.AddRange(plugin.GetPopupCommandTags(this, clicked));
            }
            commandService.RunContextMenu(commandTags, m_treeView.PointToScreen(e.Location));
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            TreeNode node = m_treeView.GetNodeAt(m_treeView.PointToClient(new System.Drawing.Point(e.X, e.Y)));
            DomDocument document = Context as DomDocument;
            DomObject target = node != null ? (DomObject)node.Tag : GetRoot(Context);
            if (document == null || target == null)
            {
                return;
            }
            foreach (DropConverter converter in Plugins.GetPlugins<DropConverter>())
            {
                IList<DomObject> objects = converter.Convert(e.Data);
                DomObject parent = objects.Count == 0 ? null : DomLogicalHierarchy.FindParent(target, objects);
                if (parent != null && CanInsert(objects[0]))
                {
                    document.Recorder.RecordAndDo(new ChildrenCommand("Drop", parent, objects));
                    document.Selection.SetRange(objects.Select(o => new Path<DomObject>(o.GetPath())));
                    return;
                }
            }
        }

        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
            Refresh();
        }

        protected override void OnChildInserted(object sender, ChildEventArgs e)
        {
            Refresh();
        }

        protected override void OnChildRemoved(object sender, ChildEventArgs e)
        {
            Refresh();
        }

        protected override void OnCollectionReloaded(object sender, CollectionEventArgs e)
        {
            Refresh();
        }
    }

    /// <summary>
    /// The tree of the document's game objects.
    /// </summary>
    public class ProjectLister : TreeLister
    {
        protected virtual ProjectAdaptor GetAdaptor()
        {
            return new ProjectAdaptor(this);
        }

        protected override TreeAdaptor CreateAdaptor()
        {
            return GetAdaptor();
        }

        protected override bool IsTopObject(DomObject child)
        {
            return child.CanCreateInterface<IInstanceFolder>();
        }
    }

    /// <summary>
    /// The tree of the document's assets.
    /// </summary>
    public class AssetLister : TreeLister
    {
        private ThumbnailControl m_thumbnailControl = new ThumbnailControl();

        /// <summary>
        /// The thumbnail view of the assets, shown instead of the tree when visible.
        /// </summary>
        public ThumbnailControl ThumbnailControl
        {
            get { return m_thumbnailControl; }
        }

        private ListView m_listView = new ListView();

        /// <summary>
        /// The list view of the assets, one item per asset.
        /// </summary>
        public ListView ListView
        {
            get { return m_listView; }
        }

        /// <summary>
        /// Raised once the views have been filled again for the chosen document.
        /// </summary>
        public event EventHandler OnThumbnailsRefreshed;

        protected override void Bind()
        {
            base.Bind();
            if (OnThumbnailsRefreshed != null)
            {
                OnThumbnailsRefreshed(this, EventArgs.Empty);
            }
        }

        protected override TreeAdaptor CreateAdaptor()
        {
            return new TreeAdaptor();
        }

        protected override bool IsTopObject(DomObject child)
        {
            return child.CanCreateInterface<IAssetFolder>();
        }
    }

    /// <summary>
    /// The tree of the document's layers.
    /// </summary>
    public class LayerLister : TreeLister
    {
        protected TreeListerRefresher m_treeControlAdaptor;

        public LayerLister()
        {
            m_treeControlAdaptor = new TreeListerRefresher(this);
        }

        protected virtual LayerTreeAdaptor GetAdaptor()
        {
            return new LayerTreeAdaptor();
        }

        protected override TreeAdaptor CreateAdaptor()
        {
            return GetAdaptor();
        }

        protected override bool IsTopObject(DomObject child)
        {
            return child.CanCreateInterface<ILayer>();
        }
    }

    /// <summary>
    /// The tree of the document's prototypes.
    /// </summary>
    public class PrototypeLister : TreeLister
    {
        protected override TreeAdaptor CreateAdaptor()
        {
            return new TreeAdaptor();
        }

        protected override bool IsTopObject(DomObject child)
        {
            return child.CanCreateInterface<IPrototypeFolder>();
        }
    }

    /// <summary>
    /// Shows the properties of the objects selected in the document in a property grid.
    /// </summary>
    public class DomPropertyEditor : DomView
    {
        private Pridaren.Controls.PropertyEditing.PropertyGridView m_propertyGrid = new Pridaren.Controls.PropertyEditing.PropertyGridView();

        public DomPropertyEditor()
        {
            m_propertyGrid.Dock = DockStyle.Right;
            m_propertyGrid.Width = 300;
        }

        public Pridaren.Controls.PropertyEditing.PropertyGridView PropertyGrid
        {
            get { return m_propertyGrid; }
        }

        public override Control Control
        {
            get { return m_propertyGrid; }
        }

        /// <summary>
        /// Shows the objects: through their DomTypeDescriptorInterface when they have one.
        /// </summary>
        public void SelectObjects(IEnumerable<DomObject> objects)
        {
            List<object> items = new List<object>();
            foreach (DomObject domObject in objects)
            {
                DomTypeDescriptorInterface descriptor = domObject.CreateInterface<DomTypeDescriptorInterface>();
                items.Add(descriptor != null ? (object)descriptor : new DomObjectDescriptor(domObject));
            }
            m_propertyGrid.SelectedObjects = items.ToArray();
        }

        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
            m_propertyGrid.Refresh();
        }

        protected override void OnContextSelectionChanged()
        {
            SelectObjects(LogicalSelection.Select(path => path.Last));
        }
    }
}
