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
        IShader Shader { get; }
    }

    /// <summary>The shader (material) a primitive set is drawn with.</summary>
    public interface IShader : IDomObjectInterface
    {
        string Name { get; }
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

        /// <summary>The item of the row at the point, in the control's coordinates, or null.</summary>
        public object GetItemAt(System.Drawing.Point clientPoint)
        {
            TreeNode node = m_tree.GetNodeAt(clientPoint);
            return node == null ? null : node.Tag;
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

namespace Pridaren.Games.Editors
{
    // The behaviours the game editor attaches to game objects for the design view: constraints,
    // drawing of names, bounds and pivots, culling, and the manipulators. Plain: they draw and do
    // nothing here.
    public class TransformConstraint : RenderObject
    {
    }

    public class BoundingBoxConstraint : RenderObject
    {
    }

    public class RenderNameable : RenderObject
    {
    }

    public class RenderRotatePivot : RenderObject
    {
    }

    public class RenderBoundable : RenderObject
    {
    }

    public class RenderTransform : RenderObject
    {
    }

    public class CullBoundable : RenderObject
    {
    }

    public class TranslateManipulator : RenderObject
    {
    }

    public class LockableRotateManipulator : RenderObject
    {
    }

    public class ScaleManipulator : RenderObject
    {
    }

    public class TranslatePivotManipulator : RenderObject
    {
    }

    public class InsertPointManipulator : RenderObject
    {
    }

    public class InvalidateLinearConstraint : RenderObject
    {
    }

}

namespace Pridaren.Games.Viewers
{
    using Belravel.Atf.Rendering.OpenGL;
    using Belravel.Atf.VectorMath;

    /// <summary>A pass that finds what lies under the cursor.</summary>
    public interface IPickAction
    {
    }

    /// <summary>
    /// The pick pass of a design control. Plain: the stand-in draws nothing, so its traverse list
    /// is empty and nothing is hit.
    /// </summary>
    public class PickAction : IPickAction, IRenderAction
    {
        public Matrix4F TopMatrix
        {
            get { return Matrix4F.Identity; }
        }

        public Matrix4F GetMatrixAt(int index)
        {
            return Matrix4F.Identity;
        }

        public object RenderObject
        {
            get { return null; }
        }

        public RenderState RenderState
        {
            get { return null; }
        }

        public TraverseState TraverseState
        {
            get { return default(TraverseState); }
        }

        public ICollection<TraverseNode> BuildTraverseList(Camera camera, object root)
        {
            return new List<TraverseNode>();
        }
    }

    /// <summary>Where a handle's offset is measured from.</summary>
    public enum SnapFromMode
    {
        Pivot,
        FromBoundingBox
    }

    public static partial class TransformUtils
    {
        /// <summary>
        /// The product of the transforms of the path's renderable nodes, from the root down to the
        /// node at index.
        /// </summary>
        public static Matrix4F CalcPathTransform(Path<DomObject> path, int index)
        {
            Matrix4F result = new Matrix4F(Matrix4F.Identity);
            for (int i = 0; i <= index && i < path.Count; i++)
            {
                IRenderableNode node = path[i].CreateInterface<IRenderableNode>();
                if (node != null && node.Transform != null)
                {
                    result.Mul(node.Transform, result);
                }
            }
            return result;
        }

        /// <summary>
        /// The offset from the node's origin to the point the handle snaps from: the point itself
        /// for FromBoundingBox, nothing for Pivot.
        /// </summary>
        public static Vec3F CalcSnapFromOffset(IRenderableNode node, SnapFromMode mode, Matrix4F axisSystem, Vec3F point)
        {
            return mode == SnapFromMode.FromBoundingBox ? point : new Vec3F(0, 0, 0);
        }
    }
}

namespace Pridaren.Games.Editors
{
    using Belravel.Atf.Rendering.OpenGL;

    /// <summary>
    /// The control of a design view: a 3D canvas with the pick pass used to find objects under
    /// the cursor.
    /// </summary>
    public class DesignControl : CanvasControl3D
    {
        private Pridaren.Games.Viewers.PickAction m_pickAction = new Pridaren.Games.Viewers.PickAction();

        public Pridaren.Games.Viewers.IPickAction PickAction
        {
            get { return m_pickAction; }
        }
    }
}

namespace Pridaren.Editors.Commands
{
    /// <summary>
    /// Sets a property of an object, by name, from an old value to a new one; undo sets it back.
    /// </summary>
    public class SetPropertyCommand : Command
    {
        private object m_target;
        private string m_propertyName;
        private object m_oldValue;
        private object m_newValue;

        public SetPropertyCommand(string name, object target, string propertyName, object oldValue, object newValue)
            : base(name ?? "Set " + propertyName)
        {
            m_target = target;
            m_propertyName = propertyName;
            m_oldValue = oldValue;
            m_newValue = newValue;
        }

        public override void Do()
        {
            m_target.GetType().GetProperty(m_propertyName).SetValue(m_target, m_newValue, null);
        }

        public override void Undo()
        {
            m_target.GetType().GetProperty(m_propertyName).SetValue(m_target, m_oldValue, null);
        }
    }
}

namespace Pridaren.Pipelines.Geometry
{
    /// <summary>The geometry of a loaded model file: its scene of nodes.</summary>
    public interface IWorld : IDomObjectInterface
    {
        IGeometryScene Scene { get; }
    }

    public interface IGeometryScene
    {
        IEnumerable<INode> Nodes { get; }
    }
}

namespace Pridaren.Dom.Rendering
{
    /// <summary>
    /// Builds the scene graph of a DOM tree: one scene node per object, below the parent node.
    /// </summary>
    public class SceneGraphBuilder
    {
        public SceneNode Build(DomObject root, SceneNode parent)
        {
            SceneNode node = new SceneNode(root);
            if (parent != null)
            {
                parent.Children.Add(node);
            }
            foreach (DomObject child in root.Children)
            {
                Build(child, node);
            }
            return node;
        }
    }
}

namespace Pridaren.Editors.Services
{
    public static class ImageServiceExtensions
    {
        /// <summary>
        /// Registers an image given in three sizes; the service keeps one image per name, the
        /// small one.
        /// </summary>
        public static void RegisterImage(this IImageService imageService, string name, System.Drawing.Image small, System.Drawing.Image medium, System.Drawing.Image large)
        {
            imageService.RegisterImage(name, small);
        }
    }
}

namespace Pridaren.Dom.Editors
{
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Knows the content category (e.g. "image", "geometry") of each file extension.
    /// </summary>
    public class ContentTypeService : PluginBase
    {
        private Dictionary<string, string> m_contentTypes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Sets the category of the extension, given without its dot.
        /// </summary>
        public void SetContentType(string extension, string contentType)
        {
            m_contentTypes[extension.TrimStart('.')] = contentType;
        }

        /// <summary>
        /// The category of the file's extension, or null.
        /// </summary>
        public string GetContentType(string path)
        {
            string contentType;
            m_contentTypes.TryGetValue(Path.GetExtension(path).TrimStart('.'), out contentType);
            return contentType;
        }
    }

    /// <summary>
    /// The commands that group and ungroup the selected game objects. Plain: the stand-in
    /// registers no commands.
    /// </summary>
    public class GroupCommands : CommandPlugin
    {
    }

    /// <summary>
    /// Makes thumbnails of image files by scaling the image down.
    /// </summary>
    public class ImageThumbnailResolver : IThumbnailResolver
    {
        private static readonly string[] s_extensions = { ".bmp", ".png", ".gif", ".jpg", ".jpeg", ".tif", ".tiff" };

        public bool CanResolve(IAsset asset)
        {
            string path = ThumbnailService.GetAssetPath(asset);
            return path != null && Array.IndexOf(s_extensions, Path.GetExtension(path).ToLowerInvariant()) >= 0;
        }

        public Image Resolve(IAsset asset)
        {
            string path = ThumbnailService.GetAssetPath(asset);
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            using (Image image = Image.FromFile(path))
            {
                return new Bitmap(image, 96, 96);
            }
        }
    }
}

namespace Pridaren.Games.Editors
{
    /// <summary>
    /// Makes thumbnails of DDS textures. Plain: the stand-in does not decode DDS files, so it
    /// resolves none.
    /// </summary>
    public class DdsThumbnailResolver : Pridaren.Dom.Editors.IThumbnailResolver
    {
        public bool CanResolve(Pridaren.Dom.Editors.IAsset asset)
        {
            return false;
        }

        public System.Drawing.Image Resolve(Pridaren.Dom.Editors.IAsset asset)
        {
            return null;
        }
    }
}

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// Refreshes the rows of a tree lister after an item has changed: the lister's tree is filled
    /// again.
    /// </summary>
    public class TreeListerRefresher
    {
        private TreeLister m_lister;

        public TreeListerRefresher(TreeLister lister)
        {
            m_lister = lister;
        }

        public void Refresh(DomObject item)
        {
            m_lister.Refresh();
        }
    }
}

namespace Pridaren.Controls.PropertyEditing
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// The property grid of the property editor: passes on drags over and drops onto its rows,
    /// and tells which property a point is over.
    /// </summary>
    public class PropertyGridView : PropertyGrid
    {
        public event DragEventHandler PropertyGridDragOver;
        public event DragEventHandler PropertyGridDragDrop;

        public PropertyGridView()
        {
            // The framework's grid keeps its description pane (title, then text) as its first
            // child; the WinForms grid's pane is a panel of two labels.
            foreach (Control child in Controls)
            {
                if (child is Panel && child.Controls.Count == 2)
                {
                    Controls.SetChildIndex(child, 0);
                    break;
                }
            }
            ControlAdded += delegate(object sender, ControlEventArgs e)
            {
                e.Control.AllowDrop = true;
                e.Control.DragOver += delegate(object s, DragEventArgs d) { OnDragOver(d); };
                e.Control.DragDrop += delegate(object s, DragEventArgs d) { OnDragDrop(d); };
            };
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (PropertyGridDragOver != null)
            {
                PropertyGridDragOver(this, e);
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            if (PropertyGridDragDrop != null)
            {
                PropertyGridDragDrop(this, e);
            }
        }

        /// <summary>
        /// The property of the row at the point, in the grid's client coordinates: the grid's
        /// rows are laid out by WinForms, so the selected row is taken as the one under the point.
        /// </summary>
        public PropertyDescriptor GetDescriptorAt(Point clientPoint)
        {
            GridItem item = SelectedGridItem;
            return item == null ? null : item.PropertyDescriptor;
        }
    }
}

namespace Pridaren.Editors.Services
{
    /// <summary>
    /// The service that shows and hides the application's docked controls.
    /// </summary>
    public interface IControlService
    {
    }
}
