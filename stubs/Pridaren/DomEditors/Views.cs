// Stand-in for the outside Pridaren framework: the DOM views of the editor host (the tree listers of project, assets, layers and prototypes, and the property editor). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// A plug-in with a control that follows the changes of the editors' repository.
    /// </summary>
    public abstract class DomView : DomEditor
    {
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

        protected override void Bind()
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
                info.Label = GetLabel(domObject);
            }
        }
    }

    public class LayerTreeAdaptor : TreeAdaptor
    {
        /// <summary>
        /// Sets how the item is shown: its label.
        /// </summary>
        public virtual void GetInfo(DomObject item, Belravel.Atf.Applications.ItemInfo info)
        {
            info.Label = GetLabel(item);
        }
    }

    /// <summary>
    /// A view showing a document's objects in a tree.
    /// </summary>
    public abstract class TreeLister : DomView
    {
        private TreeView m_treeView = new TreeView();
        private TreeAdaptor m_adaptor;

        protected TreeLister()
        {
            m_treeView.Dock = DockStyle.Left;
            m_treeView.Width = 250;
            m_treeView.HideSelection = false;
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
        /// Shows the chosen document's objects again.
        /// </summary>
        public void Refresh()
        {
            m_treeView.BeginUpdate();
            m_treeView.Nodes.Clear();
            DomObject root = GetRoot(SelectContext(DomEditorContext.OpenContexts));
            if (root != null)
            {
                AddNodes(m_treeView.Nodes, root);
            }
            m_treeView.EndUpdate();
        }

        /// <summary>
        /// Binds the tree to the documents again.
        /// </summary>
        public void ForceRebind()
        {
            Refresh();
        }

        private void AddNodes(TreeNodeCollection nodes, DomObject parent)
        {
            foreach (DomObject child in Adaptor.GetChildren(parent))
            {
                TreeNode node = new TreeNode(Adaptor.GetLabel(child));
                node.Tag = child;
                nodes.Add(node);
                AddNodes(node.Nodes, child);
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

        protected override void OnContextSelectionChanged()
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
    }

    /// <summary>
    /// Shows the properties of the selected objects in a property grid.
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
    }
}
