// Stand-in for the outside Pridaren framework: the render objects, display proxies, design view and the view command plug-ins of the game editors. Plain: they hold what the code sets and draw nothing. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Plugins;

namespace Pridaren.Dom.Rendering
{
    /// <summary>
    /// The adapter that draws an object in the 3D view. Plain: draws nothing.
    /// </summary>
    public abstract class RenderObject : DomObjectInterface
    {
        /// <summary>
        /// Called when the scene graph builder puts the object under a node; false leaves it out.
        /// </summary>
        public virtual bool Init(SceneNode node)
        {
            return true;
        }

        /// <summary>
        /// Adds the object, at the action's current matrix, to the list of things to draw.
        /// </summary>
        public virtual Belravel.Atf.Rendering.TraverseState Traverse(Stack<SceneNode> graphPath, Belravel.Atf.Rendering.IRenderAction renderAction,
            Belravel.Atf.Rendering.Camera camera, ICollection<Belravel.Atf.Rendering.TraverseNode> traverseList)
        {
            traverseList.Add(new Belravel.Atf.Rendering.TraverseNode(this, renderAction.TopMatrix, graphPath, renderAction.RenderState));
            return Belravel.Atf.Rendering.TraverseState.Continue;
        }

        /// <summary>
        /// Draws the object. Plain: nothing is drawn here.
        /// </summary>
        protected virtual void Render(SceneNode[] graphPath, Belravel.Atf.Rendering.RenderState state, Belravel.Atf.Rendering.IRenderAction action,
            Belravel.Atf.Rendering.Camera camera)
        {
        }

        /// <summary>
        /// Whether the scene graph builder makes this render object by itself.
        /// </summary>
        public virtual bool CreateByGraphBuilder
        {
            get { return true; }
        }

        /// <summary>
        /// Frees what the object holds for drawing.
        /// </summary>
        public virtual void Release()
        {
        }
    }
}

namespace Pridaren.Games.Editors.DisplayProxies
{
    /// <summary>
    /// The shape that stands for an object with no geometry of its own. Plain: draws nothing.
    /// TODO(F/G): the drawing members (G's render action, render state and scene node) come with G.
    /// </summary>
    public abstract class DisplayProxyShape
    {
        private DomObject m_domObject;

        public DomObject DomObject
        {
            get { return m_domObject; }
        }

        /// <summary>
        /// Reads what the shape needs from the object; false when it can't stand for it.
        /// </summary>
        protected virtual bool LoadFrom(DomObject domObject)
        {
            return true;
        }

        internal bool Load(DomObject domObject)
        {
            m_domObject = domObject;
            return LoadFrom(domObject);
        }

        /// <summary>
        /// Builds what the shape draws under the scene node.
        /// </summary>
        protected virtual bool InitRenderInternal(Pridaren.Dom.Rendering.SceneNode node)
        {
            return true;
        }

        protected virtual void RenderInternal(Belravel.Atf.Rendering.IRenderAction action, Belravel.Atf.Rendering.RenderState state, Belravel.Atf.Rendering.OpenGL.Util3D.RenderStyle renderStyle)
        {
        }

        /// <summary>
        /// The bounds of the shape; empty by default.
        /// </summary>
        public virtual Belravel.Atf.VectorMath.Box CalculateBoundingBox()
        {
            return new Belravel.Atf.VectorMath.Box();
        }
    }

    public class DisplayProxyCube : DisplayProxyShape
    {
    }

    public class DisplayProxySphere : DisplayProxyShape
    {
    }

    public class DisplayProxyCone : DisplayProxyShape
    {
    }

    public class DisplayProxyCylinder : DisplayProxyShape
    {
    }

    public class DisplayProxyBillboard : DisplayProxyShape
    {
    }

    /// <summary>
    /// Makes display proxy shapes by name.
    /// </summary>
    public static class DisplayProxyShapeFactory
    {
        private static Dictionary<string, Type> s_shapes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterProxyShape(string name, Type shapeType)
        {
            s_shapes[name] = shapeType;
        }

        /// <summary>
        /// The shape registered under the name, loaded from the object; null when none is or it
        /// can't load.
        /// </summary>
        public static DisplayProxyShape TryCreateShape(DomObject domObject, string name)
        {
            Type shapeType;
            if (name == null || !s_shapes.TryGetValue(name, out shapeType))
            {
                return null;
            }
            DisplayProxyShape shape = (DisplayProxyShape)Activator.CreateInstance(shapeType, true);
            return shape.Load(domObject) ? shape : null;
        }
    }

    /// <summary>
    /// The adapter that shows an object by a proxy shape.
    /// </summary>
}

namespace Pridaren.Games.Editors
{
    /// <summary>
    /// The adapter that shows an object by a proxy shape.
    /// </summary>
    public class DisplayProxy : DomObjectInterface
    {
        public Pridaren.Games.Editors.DisplayProxies.DisplayProxyShape Shape { get; set; }

        /// <summary>
        /// The bounds of the shape standing for the object; empty with none.
        /// </summary>
        public Belravel.Atf.VectorMath.Box CalculateBoundingBox()
        {
            return Shape == null ? new Belravel.Atf.VectorMath.Box() : Shape.CalculateBoundingBox();
        }

        public bool Visible { get; set; }
    }

    /// <summary>
    /// The 3D design view of the game editor. Plain: a blank control that keeps the inserts.
    /// </summary>
    public class DesignView : DomView
    {
        /// <summary>
        /// The view's own commands.
        /// </summary>
        public enum Command
        {
            SelectParent,
            FrameSelection,
            FrameAll
        }

        private DesignControl m_control = new DesignControl();

        public DesignView()
        {
            m_control.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Registers the view's own commands with the command service.
        /// </summary>
        protected override bool Init(PluginDictionary plugins)
        {
            bool result = base.Init(plugins);
            Belravel.Atf.Applications.ICommandService commandService = plugins.GetPlugin<Belravel.Atf.Applications.ICommandService>();
            if (commandService != null)
            {
                Belravel.Atf.Applications.CommandServices.RegisterCommand(commandService, Command.SelectParent, Belravel.Atf.Applications.StandardMenu.Edit, null, "Select Parent", null, this);
                Belravel.Atf.Applications.CommandServices.RegisterCommand(commandService, Command.FrameSelection, Belravel.Atf.Applications.StandardMenu.View, null, "Frame Selection", null, this);
                Belravel.Atf.Applications.CommandServices.RegisterCommand(commandService, Command.FrameAll, Belravel.Atf.Applications.StandardMenu.View, null, "Frame All", null, this);
            }
            return result;
        }

        public override Control Control
        {
            get { return m_control; }
        }

        /// <summary>
        /// The view control the user works in.
        /// </summary>
        public DesignControl ActiveControl
        {
            get { return m_control; }
        }

        /// <summary>
        /// The view's controls.
        /// </summary>
        public IEnumerable<DesignControl> GetControls()
        {
            return new DesignControl[] { m_control };
        }

        /// <summary>
        /// The kind of manipulator in use on the selection, or null.
        /// </summary>
        public Type ActiveManipulator { get; private set; }

        /// <summary>
        /// Makes the manipulator kind the one in use.
        /// </summary>
        public void RegisterManipulator(Type manipulator)
        {
            ActiveManipulator = manipulator;
            m_control.Invalidate();
        }

        /// <summary>
        /// Inserts the objects into the active document, each where the view puts new objects.
        /// </summary>
        public void Insert(IEnumerable<DomObject> domObjects)
        {
            foreach (DomObject domObject in domObjects)
            {
                Insert(domObject);
            }
        }

        public void UnregisterManipulator()
        {
            ActiveManipulator = null;
            m_control.Invalidate();
        }

        /// <summary>
        /// The world's axes: which way is up.
        /// </summary>
        public Belravel.Atf.VectorMath.Matrix4F AxisSystem
        {
            get { return Belravel.Atf.VectorMath.Matrix4F.Identity; }
        }

        /// <summary>
        /// Makes the control the one the user works in.
        /// </summary>
        public void Activate(Control control)
        {
            control.Focus();
        }

        public void Refresh()
        {
            m_control.Invalidate();
        }

        /// <summary>
        /// Shows the active document's name on the view.
        /// </summary>
        public void SetControlText()
        {
            DomDocument document = DomDocument.ActiveDocument;
            m_control.Text = document == null ? string.Empty : document.PathName;
        }

        /// <summary>
        /// Whether moved points snap to vertices.
        /// </summary>
        public bool SnapVertex { get; set; }

        /// <summary>
        /// Whether manipulators work in the object's own axes.
        /// </summary>
        public bool ManipulateLocalAxis { get; set; }
    }

    /// <summary>
    /// Show and hide commands of the design view. Plain.
    /// </summary>
    public class ShowCommands : CommandPlugin
    {
        /// <summary>
        /// Frames the selection in the view, no closer than the zoom limit. Plain.
        /// </summary>
        public void FitSelection(float zoomLimit)
        {
        }
    }

    /// <summary>
    /// Render style commands of the design view. Plain.
    /// </summary>
    public class RenderCommands : CommandPlugin
    {
    }

    /// <summary>
    /// Camera commands of the design view. Plain.
    /// </summary>
    public class CameraCommands : CommandPlugin
    {
    }

    /// <summary>
    /// Pivot commands of the design view. Plain.
    /// </summary>
    public class PivotCommands : CommandPlugin
    {
    }

    /// <summary>
    /// A plug-in that offers pick modes: which types a click in the view may pick.
    /// </summary>
    public interface IPickModePlugin
    {
        object[] PickModes { get; }
        ICollection<Type> GetPickableTypes(object pickMode);
    }

    /// <summary>
    /// The pick mode chosen, from the pick mode plug-ins.
    /// </summary>
    public class PickModeService : PluginBase
    {
        public object CurrentPickMode { get; set; }
    }
}

namespace Pridaren.Games.Viewers
{
    /// <summary>
    /// The drawing context shared by the views. Plain.
    /// </summary>
    public class RenderContextService : PluginBase
    {
        private Pridaren.Dom.Rendering.Scene m_scene = new Pridaren.Dom.Rendering.Scene();

        /// <summary>
        /// The scene graph the design view draws.
        /// </summary>
        public Pridaren.Dom.Rendering.Scene Scene
        {
            get { return m_scene; }
        }
    }
}
