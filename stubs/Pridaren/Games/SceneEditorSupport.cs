// Stand-in for the outside Pridaren framework: the scene graph's geometry nodes and scene, the
// picking and manipulator contracts of the design view, command targets, clipboard events, the
// asset commands and the generic tree adaptors that the scene editor (036) builds on. Drawing is
// plain. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Rendering;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;

namespace Pridaren.Pipelines.Geometry
{
    /// <summary>A node of a model's geometry: child nodes and meshes.</summary>
    public interface INode : IDomObjectInterface
    {
        IEnumerable<INode> ChildNodes { get; }
        IEnumerable<IMesh> Meshes { get; }
    }

    public interface IMesh : IDomObjectInterface
    {
        IEnumerable<IPrimitiveSet> PrimitiveSets { get; }
    }

    /// <summary>A set of primitives drawn with one shader.</summary>
    public interface IPrimitiveSet : IDomObjectInterface
    {
        object Shader { get; }
    }
}

namespace Pridaren.Dom.Rendering
{
    /// <summary>
    /// The scene graph of a design view: one node per rendered DOM object.
    /// </summary>
    public class Scene
    {
        private Dictionary<DomObject, SceneNode> m_nodes = new Dictionary<DomObject, SceneNode>();

        /// <summary>
        /// Adds the node for its DOM object.
        /// </summary>
        public void AddNode(SceneNode node)
        {
            m_nodes[node.Source] = node;
        }

        /// <summary>
        /// The node made for the DOM object, or null.
        /// </summary>
        public SceneNode FindNode(DomObject source)
        {
            SceneNode node;
            m_nodes.TryGetValue(source, out node);
            return node;
        }
    }
}

namespace Pridaren.Games.Editors
{
    /// <summary>A render object that draws its own pick targets.</summary>
    public interface IRenderPick
    {
        void PickDispatch(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera);
    }

    /// <summary>A manipulator of the design view: handles are hit, dragged and released.</summary>
    public interface IEditorManipulator
    {
        void OnHit(HitRecord[] hits, float x, float y, IRenderAction action, Camera camera);
        void OnDrag(HitRecord[] hits, float x, float y, IRenderAction action, Camera camera);
        void OnEndDrag(HitRecord[] hits, float x, float y, IRenderAction action, Camera camera);
        void Bind(DomEditor editor);
    }
}

namespace Pridaren.Dom.Editors
{
    /// <summary>The objects being pasted: the clones that are about to be inserted.</summary>
    public class ClipboardEventArgs : EventArgs
    {
        public ClipboardEventArgs(IList<DomObject> clones)
        {
            Clones = clones;
        }

        public IList<DomObject> Clones { get; private set; }
    }

    /// <summary>
    /// The commands of the asset lister: Add asks for files and adds them to the selected asset
    /// folder.
    /// </summary>
    public class AssetCommands : EditorCommandPlugin
    {
        public enum Command
        {
            Add
        }

        protected override bool Init(PluginDictionary plugins)
        {
            bool result = base.Init(plugins);
            ICommandService commandService = plugins.GetPlugin<ICommandService>();
            if (commandService != null)
            {
                CommandServices.RegisterCommand(commandService, Command.Add, StandardMenu.Edit, null, "Add Asset...", null, this);
            }
            return result;
        }

        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            return commandTag is Command && editor is AssetLister;
        }
    }

    /// <summary>A tree's rows: children, labels and icons of items of type T.</summary>
    public interface ITreeAdaptor<T>
    {
        T Root { get; }
        IEnumerable<T> GetChildren(T parent);
        void GetInfo(T item, ItemInfo info);
        event EventHandler<ItemChangedEventArgs<T>> ItemChanged;
        event EventHandler<ItemRemovedEventArgs<T>> ItemRemoved;
        event EventHandler<ItemInsertedEventArgs<T>> ItemInserted;
    }

    /// <summary>
    /// Fills a tree control from a tree adaptor and keeps the selection of paths in step with the
    /// control's selected node.
    /// </summary>
    public class TreeControlAdaptor<T> where T : class
    {
        private Control m_control;
        private TreeView m_tree = new TreeView();
        private ITreeAdaptor<T> m_adaptor;
        private Selection<Path<T>> m_selection;

        public TreeControlAdaptor(Control control)
        {
            m_control = control;
            m_tree.Dock = DockStyle.Fill;
            m_tree.ImageList = new ImageList();
            m_control.Controls.Add(m_tree);
            m_tree.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                if (m_selection == null)
                {
                    return;
                }
                List<T> items = new List<T>();
                for (TreeNode node = e.Node; node != null; node = node.Parent)
                {
                    items.Insert(0, (T)node.Tag);
                }
                m_selection.Clear();
                m_selection.Add(new Path<T>(items));
            };
        }

        public void Bind(ITreeAdaptor<T> adaptor, Selection<Path<T>> selection)
        {
            m_adaptor = adaptor;
            m_selection = selection;
            Refresh(null);
        }

        /// <summary>Fills the control again from the adaptor.</summary>
        public void Refresh(T item)
        {
            m_tree.Nodes.Clear();
            if (m_adaptor == null || m_adaptor.Root == null)
            {
                return;
            }
            foreach (T child in m_adaptor.GetChildren(m_adaptor.Root))
            {
                m_tree.Nodes.Add(MakeNode(child));
            }
        }

        private TreeNode MakeNode(T item)
        {
            ItemInfo info = new ItemInfo(m_tree.ImageList);
            m_adaptor.GetInfo(item, info);
            TreeNode node = new TreeNode(info.Label ?? item.ToString());
            node.Tag = item;
            node.ImageIndex = info.ImageIndex;
            foreach (T child in m_adaptor.GetChildren(item))
            {
                node.Nodes.Add(MakeNode(child));
            }
            return node;
        }
    }

    /// <summary>One thumbnail of a thumbnail control.</summary>
    public class ThumbnailControlItem
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public System.Drawing.Image Image { get; set; }
        public System.Drawing.FontStyle FontStyle { get; set; }
        public System.Drawing.Color FontColour { get; set; }
    }
}

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// A view of thumbnails, one item per asset.
    /// </summary>
    public class ThumbnailControl : System.Windows.Forms.ListView
    {
        private List<ThumbnailControlItem> m_items = new List<ThumbnailControlItem>();

        public new IList<ThumbnailControlItem> Items
        {
            get { return m_items; }
        }
    }
}

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// The validator of the document's references. Plain: the stand-in's DOM keeps references
    /// resolved itself, so this checks nothing further.
    /// </summary>
    public class DomReferenceValidator : DomValidator
    {
    }
}

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// Gives a new object a default name: its type's name without "Type", then a number counted
    /// per type name in this run (e.g. videoScreen1, videoScreen2).
    /// </summary>
    public static class SetDefaultName
    {
        private static Dictionary<string, int> s_counts = new Dictionary<string, int>();

        public static void Invoke(DomObject domObject)
        {
            DomMetaAttribute nameAttribute = domObject.Type.GetAttribute("name");
            if (nameAttribute == null)
            {
                return;
            }
            string baseName = domObject.Type.Name.Name;
            if (baseName.EndsWith("Type"))
            {
                baseName = baseName.Substring(0, baseName.Length - 4);
            }
            int count;
            s_counts.TryGetValue(baseName, out count);
            count++;
            s_counts[baseName] = count;
            domObject.SetAttribute(nameAttribute, baseName + count);
        }
    }
}
