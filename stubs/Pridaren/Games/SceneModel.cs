// Stand-in for the outside Pridaren framework: the scene model's adapter contracts (listing, object slots,
// constraints, renderable parents), the transform links between renderable nodes and the uniform scale
// editor. Written from this project's callers (046's scene DOM types).
using System;
using System.Collections.Generic;
using Belravel.Atf.Applications;
using Pridaren.Dom;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// An adapter that fills in how its object is shown in lists and trees.
    /// </summary>
    public interface IListable
    {
        void GetInfo(ItemInfo info);
    }

    /// <summary>
    /// A place under an owner object, one of its child elements, that can take a further child.
    /// </summary>
    public class ObjectSlot
    {
        private DomObject m_owner;
        private DomMetaElement m_element;

        public ObjectSlot(DomObject owner, DomMetaElement element)
        {
            m_owner = owner;
            m_element = element;
        }

        /// <summary>
        /// The slot an existing child sits in: its parent and its element.
        /// </summary>
        public ObjectSlot(DomObject child)
            : this(child.Parent, child.MetaElement)
        {
        }

        public DomObject Owner
        {
            get { return m_owner; }
        }

        public DomMetaElement Element
        {
            get { return m_element; }
        }

        /// <summary>
        /// True when the element still has room and the object can go in it: its type fits the
        /// element, or the element holds references and one can refer to the object.
        /// </summary>
        public bool CanAdd(DomObject domObject)
        {
            if (m_owner == null || m_element == null || domObject == null)
            {
                return false;
            }
            if (m_owner.GetChildren(m_element).Count >= m_element.MaxOccurs)
            {
                return false;
            }
            if (m_element.Type.IsAssignableFrom(domObject.Type))
            {
                return true;
            }
            IDomObjectReference reference = new DomObject(m_element.Type).CreateInterface<IDomObjectReference>();
            return reference != null && reference.CanReference(domObject);
        }

        public void Add(DomObject domObject)
        {
            Add(m_owner, domObject);
        }

        /// <summary>
        /// Adds the object under the owner given, in the owner's element of this slot's name: the
        /// object itself when its type fits, else a new reference to it.
        /// </summary>
        public void Add(DomObject owner, DomObject domObject)
        {
            DomMetaElement element = owner == m_owner ? m_element : owner.Type.GetChild(m_element.Name);
            if (element.Type.IsAssignableFrom(domObject.Type))
            {
                owner.AddChild(element, domObject);
                return;
            }
            DomObject child = owner.CreateChild(element);
            IDomObjectReference reference = child.CreateInterface<IDomObjectReference>();
            reference.InternalReference = domObject;
            owner.AddChild(element, child);
        }
    }
}

namespace Pridaren.Games.Editors
{
    /// <summary>
    /// A constraint on a game object's transform, held among its children.
    /// </summary>
    public interface IConstraint : IDomObjectInterface
    {
    }
}

namespace Pridaren.Games.Viewers
{
    /// <summary>
    /// A node that decides which of its children are drawn.
    /// </summary>
    public interface IRenderableParent
    {
        bool IsRenderableChild(DomObject child);
    }
}

namespace Pridaren.Dom
{
    using Belravel.Atf.VectorMath;

    /// <summary>
    /// Reads and writes vectors and boxes held as float lists in DomObject values.
    /// </summary>
    public static class DomObjectUtil
    {
        /// <summary>
        /// The object's (x y z) value; a missing object or value reads as the zero vector.
        /// </summary>
        public static Vec3F GetVector(this DomObject domObject)
        {
            float[] value = domObject == null ? null : domObject.Value as float[];
            if (value == null || value.Length < 3)
            {
                return new Vec3F(0, 0, 0);
            }
            return new Vec3F(value[0], value[1], value[2]);
        }

        public static void SetVector(this DomObject domObject, Vec3F value)
        {
            domObject.Value = new float[] { value.X, value.Y, value.Z };
        }

        /// <summary>
        /// The object's (minx miny minz maxx maxy maxz) value as a box; null when it holds none.
        /// </summary>
        public static Box GetBox(DomObject domObject)
        {
            float[] value = domObject == null ? null : domObject.Value as float[];
            if (value == null || value.Length < 6)
            {
                return null;
            }
            return new Box(new Vec3F(value[0], value[1], value[2]), new Vec3F(value[3], value[4], value[5]));
        }

        public static void SetBox(DomObject domObject, Box value)
        {
            if (value == null)
            {
                domObject.Value = null;
                return;
            }
            domObject.Value = new float[] { value.Min.X, value.Min.Y, value.Min.Z, value.Max.X, value.Max.Y, value.Max.Z };
        }
    }

    /// <summary>
    /// The scene editor's annotations on a schema type: an appinfo element "sceneeditor.NAME"
    /// whose "value" attribute holds the setting (for example the display width of a type).
    /// </summary>
    public static class Annotations
    {
        public static string GetDescription(DomComplexType type)
        {
            return Get(type, "description");
        }

        public static string GetWidth(DomComplexType type)
        {
            return Get(type, "width");
        }

        public static string GetHeight(DomComplexType type)
        {
            return Get(type, "height");
        }

        public static string GetRadius(DomComplexType type)
        {
            return Get(type, "radius");
        }

        public static string GetRotation(DomComplexType type)
        {
            return Get(type, "rotation");
        }

        public static string GetTranslation(DomComplexType type)
        {
            return Get(type, "translation");
        }

        private static string Get(DomComplexType type, string name)
        {
            return type == null ? null : type.FindAnnotation("sceneeditor." + name, "value");
        }
    }
}

namespace Pridaren.Editors.Services
{
    /// <summary>
    /// Names of the editors' standard images, as the image lists know them.
    /// </summary>
    public static class StandardIcon
    {
        public const string Lock = "Lock";
        public const string Document = "Document";
        public const string Folder = "Folder";
        public const string Data = "Data";
    }
}

namespace Pridaren.Editors.Commands
{
    using System.Collections.Generic;

    /// <summary>
    /// The undo and redo stacks of an editing context. IsUndoingOrRedoing is true while any queue
    /// is undoing or redoing a command, so DOM listeners can tell replayed changes from new ones.
    /// </summary>
    public class CommandQueue
    {
        private static int s_replaying;
        private Stack<Command> m_done = new Stack<Command>();
        private Stack<Command> m_undone = new Stack<Command>();

        public static bool IsUndoingOrRedoing
        {
            get { return s_replaying > 0; }
        }

        /// <summary>
        /// Puts a command already done on the undo stack.
        /// </summary>
        public void Add(Command command)
        {
            m_done.Push(command);
            m_undone.Clear();
        }

        public bool CanUndo
        {
            get { return m_done.Count > 0; }
        }

        public bool CanRedo
        {
            get { return m_undone.Count > 0; }
        }

        /// <summary>
        /// The name of the command Undo would undo, or null.
        /// </summary>
        public string UndoName
        {
            get { return m_done.Count > 0 ? m_done.Peek().Name : null; }
        }

        public string RedoName
        {
            get { return m_undone.Count > 0 ? m_undone.Peek().Name : null; }
        }

        /// <summary>
        /// Forgets every done and undone command.
        /// </summary>
        public void Clear()
        {
            m_done.Clear();
            m_undone.Clear();
        }

        public void Undo()
        {
            Command command = m_done.Pop();
            s_replaying++;
            try
            {
                command.Undo();
            }
            finally
            {
                s_replaying--;
            }
            m_undone.Push(command);
        }

        public void Redo()
        {
            Command command = m_undone.Pop();
            s_replaying++;
            try
            {
                command.Redo();
            }
            finally
            {
                s_replaying--;
            }
            m_done.Push(command);
        }
    }
}

namespace Pridaren.Dom
{
    public static class DomObjectInterfaceExtensions
    {
        /// <summary>
        /// Another interface of the same DOM object, or null.
        /// </summary>
        public static T As<T>(this IDomObjectInterface domObjectInterface) where T : class
        {
            return domObjectInterface.InternalObject.CreateInterface<T>();
        }

        /// <summary>
        /// Whether the same DOM object has the T interface.
        /// </summary>
        public static bool Is<T>(this IDomObjectInterface domObjectInterface) where T : class
        {
            return domObjectInterface.InternalObject.CanCreateInterface<T>();
        }
    }
}

namespace Pridaren.Games.Viewers
{
    using Belravel.Atf.VectorMath;

    /// <summary>
    /// Links renderable nodes into a parent's transform: a child added keeps its world place, its
    /// transform becoming relative to the parent; a child removed goes back to world space.
    /// </summary>
    public static partial class TransformUtils
    {
        public static void AddChild(IRenderableNode parent, IRenderableNode child)
        {
            Matrix4F inverse = new Matrix4F();
            inverse.Invert(parent.Transform);
            Matrix4F local = new Matrix4F();
            local.Mul(child.Transform, inverse);
            child.Transform = local;
        }

        public static void RemoveChild(IRenderableNode parent, IRenderableNode child)
        {
            Matrix4F world = new Matrix4F();
            world.Mul(child.Transform, parent.Transform);
            child.Transform = world;
        }
    }
}

namespace Pridaren.Dom.Rendering
{
    /// <summary>
    /// A node of the scene graph built from the DOM: the object it stands for, the render objects
    /// that draw it and its child nodes.
    /// </summary>
    public class SceneNode
    {
        private DomObject m_source;
        private List<SceneNode> m_children = new List<SceneNode>();
        private List<RenderObject> m_renderObjects = new List<RenderObject>();

        public SceneNode(DomObject source)
        {
            m_source = source;
        }

        public DomObject Source
        {
            get { return m_source; }
        }

        public IList<SceneNode> Children
        {
            get { return m_children; }
        }

        public IList<RenderObject> RenderObjects
        {
            get { return m_renderObjects; }
        }

        /// <summary>
        /// The DOM object the node was made for.
        /// </summary>
        public DomObject DomObject
        {
            get { return m_source; }
        }

        /// <summary>
        /// The render states pushed on the node, applied in order when it is drawn.
        /// </summary>
        public RenderStateStack StateStack
        {
            get { return m_stateStack; }
        }

        /// <summary>
        /// Whether the node is drawn.
        /// </summary>
        public bool IsVisibile
        {
            get { return m_visible; }
            set { m_visible = value; }
        }

        /// <summary>
        /// Drops the nodes below this one, to be built again.
        /// </summary>
        public void ClearSubGraph()
        {
            m_children.Clear();
        }

        private RenderStateStack m_stateStack = new RenderStateStack();
        private bool m_visible = true;
    }

    /// <summary>
    /// The render states of a scene node.
    /// </summary>
    public class RenderStateStack : List<Belravel.Atf.Rendering.RenderState>
    {
        public void Push(Belravel.Atf.Rendering.RenderState state)
        {
            Add(state);
        }
    }
}

namespace Pridaren.Games.Editors.Linears
{
    using Belravel.Atf.VectorMath;

    /// <summary>
    /// A point of a line, placed by its translation.
    /// </summary>
    public interface IControlPoint : IDomObjectInterface
    {
        Vec3F Translation { get; set; }
    }

    /// <summary>
    /// Something attached to a line that changes how it is used.
    /// </summary>
    public interface IModifier : IDomObjectInterface
    {
    }

    /// <summary>
    /// A line through control points, open or closed, that can be walked by a parameter t from 0
    /// at the first point to 1 at the end.
    /// </summary>
    public interface ILinear : IDomObjectInterface
    {
        IList<IControlPoint> ControlPoints { get; }
        IList<IModifier> Modifiers { get; }
        bool IsClosed { get; set; }
        IControlPoint CreatePoint();
        void Invalidate();
        Matrix4F Interpolate(float t);
        Vec3F InterpolateSegment(int segmentIndex, float t);
        float GetLength();
    }
}

namespace Pridaren.Controls.PropertyEditing
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Edits an array of numbers that share one value (a uniform scale) in a single text box; the
    /// value typed is given to every component.
    /// </summary>
    public class UniformArrayEditor<T> : UITypeEditor, IPropertyEditor
    {
        public Control GetEditingControl(EditingControlContext context)
        {
            TextBox box = new TextBox();
            Array values = context.GetLastProperty() as Array;
            if (values != null && values.Length > 0)
            {
                box.Text = Convert.ToString(values.GetValue(0), CultureInfo.InvariantCulture);
            }
            box.Validated += delegate
            {
                int count = values == null ? 3 : values.Length;
                T value = (T)Convert.ChangeType(box.Text, typeof(T), CultureInfo.InvariantCulture);
                T[] result = new T[count];
                for (int i = 0; i < count; i++)
                {
                    result[i] = value;
                }
                context.DoLogicalCommand(delegate { context.SetProperty(result); }, "Edit Property");
            };
            return box;
        }
    }

    /// <summary>
    /// Shows a float array whose components share one value as that one number, and turns one
    /// number back into an array of three.
    /// </summary>
    public class UniformFloatArrayConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                float number = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                return new float[] { number, number, number };
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            float[] array = value as float[];
            if (destinationType == typeof(string) && array != null && array.Length > 0)
            {
                return array[0].ToString(CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
