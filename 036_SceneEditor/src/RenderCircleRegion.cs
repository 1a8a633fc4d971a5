using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Rendering;
using Belravel.Atf.VectorMath;
using Pridaren.Collections;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Util3D = Belravel.Atf.Rendering.OpenGL.Util3D;
using Gl = Tao.OpenGl.Gl;
using TextureManager = Belravel.Atf.Rendering.OpenGL.TextureManager;

namespace SceneEditor
{
    /// <summary>
    /// Class to produce viewer render visualization for circle region assembly</summary>
    public class RenderCircleRegion : RenderObject, IBoundable
    {
        private float m_radius = 1.0f;
        private float m_height = 0.01f;

        /// <summary>
        /// Checks the type of the DomObject</summary>
        /// <param name="domObject">The DomObject to check</param>
        /// <returns>True iff DomObject or one of its ancestors is one of the DomObject types that this class renders</returns>
        protected override bool CanAttach(DomObject domObject)
        {
            m_region = As<CircleRegion>();
            m_node = As<IRenderableNode>();
            m_boundable = As<IGameObject>() as IBoundable;
            // Circle regions may be scaled on each axis separately, which can stretch the disc
            // into an ellipse. Zero scale is removed so it cannot collapse.
            if (m_node != null)
            {
                m_node.TransformationType |= TransformationTypes.NonUniformScale;
                m_node.TransformationType &= ~TransformationTypes.ZeroScale;
            }

            // The node's transformation flags are changed even when this returns false because the
            // object is not a CircleRegion.
            return m_region != null && m_node != null;
        }

        /// <summary>
        /// Adds this tree node and a node for wireframe render to the traverse list</summary>
        /// <param name="graphPath">Path from the scene graph root to this scene node, which is known as the graph path. If the
        /// parent is null, then the scene graph path will be null too.</param>
        /// <param name="renderAction">Render action callback for renderer-specific actions during traversal</param>
        /// <param name="camera">Camera through which to view the scene</param>
        /// <param name="traverseList">List containing traverse nodes created during traverse</param>
        /// <returns>The currently active TraverseState, which may have been modified by this method, or if the
        /// traverse node was added, a new TraverseState</returns>
        public override TraverseState Traverse(
            Stack<SceneNode> graphPath,
            IRenderAction renderAction,
            Camera camera,
            ICollection<TraverseNode> traverseList)
        {
            RenderState currentState = renderAction.RenderState;

            bool solid = (currentState.RenderMode & RenderMode.Solid) != 0;
            bool wireframe = (currentState.RenderMode & RenderMode.Wireframe) != 0;
            // These read this renderer's own RenderState, not the incoming state. Either one
            // forces a wireframe node with this renderer's wireframe colour and no depth writes.
            bool translucent = (RenderState.RenderMode & RenderMode.Solid) != 0 &&
                               (RenderState.RenderMode & RenderMode.Wireframe) != 0;
            bool translucentPass = (RenderState.RenderMode & RenderMode.Solid) == 0
                                   && (RenderState.RenderMode & RenderMode.Wireframe) != 0;

            if (solid)
            {
                RenderState state = new RenderState(currentState);
                state.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Texture | RenderMode.DisableDepthWrite);
                // TwoSided survives into the solid node only when this renderer's own state also
                // has it set.
                if ((RenderState.RenderMode & RenderMode.TwoSided) == 0)
                    state.RenderMode &= ~RenderMode.TwoSided;

                state.SolidColor = m_solidColor;  // Must come after state copied.

                TraverseNode node = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    state);
                node.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(node);
            }

            if (wireframe || translucent || translucentPass)
            {
                RenderState state = new RenderState(currentState);
                // The wireframe node strips every fill-related flag, including SolidColor, so only
                // lines are drawn.
                state.RenderMode &= ~(RenderMode.Solid | RenderMode.Texture | RenderMode.TwoSided | RenderMode.Transparent | RenderMode.SolidColor);
                if (!wireframe)
                {
                    state.RenderMode |= RenderMode.Wireframe | RenderMode.DisableDepthWrite;
                    state.WireframeColor = m_wireframeColor;
                }

                TraverseNode node = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    state);
                node.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(node);
            }

            return renderAction.TraverseState;
        }

        /// <summary>
        /// This Render is used instead of the default Renderer.Render(NodeType) method</summary>
        /// <param name="graphPath">Path from the scene graph root to the scene node containing the object being rendered</param>
        /// <param name="state">Current RenderState</param>
        /// <param name="action">IRenderAction to perform any renderer-specific actions</param>
        /// <param name="camera">Camera through which to view the scene</param>
        protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera)
        {
            // Traverse still queues nodes for hidden circles; only drawing is skipped here.
            if(!Visible) { return; }

            //Get the top matrix from the action
            Matrix4F localMatrix = action.TopMatrix;
            
            Gl.glPushMatrix();
            Gl.glMultMatrixf(localMatrix.ToArray());
            // The half-height shift and the -90 degree turn about X map local +Z onto +Y. A
            // cylinder built along +Z from 0 to height therefore ends up centred on y 0, matching
            // the bounding box.
            Gl.glTranslatef(0,-m_height/2,0);
            Gl.glRotatef(-90, 1,0,0);
            {
                // The radius is fixed at 1.0 rather than m_radius, and the node transform scales
                // it. 24 slices give each edge a span of 15 degrees.
                Util3D.DrawCylinder(1.0, m_height, 24, 1, Util3D.RenderStyle.Solid);
            }
            Gl.glPopMatrix();
        }

        /// <summary>
        /// Computes and returns the world-space bounding box of the renderer's NodeType instance</summary>
        /// <returns>The world-space bounding box of the renderer's NodeType instance</returns>
        public Box CalculateBoundingBox()
        {
            // With radius 1 and height 0.01 the local box is (-1, -0.005, -1) to (1, 0.005, 1),
            // which encloses the disc before the node transform is applied.
            Box result = new Box(new Vec3F(-m_radius, -m_height*0.5f, -m_radius), new Vec3F(m_radius, m_height*0.5f, m_radius));
            result.Transform(m_node.Transform);
            return result;
        }

        /// <summary>
        /// Gets and sets bounding box for this node</summary>
        public Box BoundingBox 
        {
            get { return m_boundable.BoundingBox; }
            set { m_boundable.BoundingBox = value; }
        }

        /// <summary>
        /// Binds this viewer object to the bounding box of the specified DomObjects</summary>
        /// <param name="constraint">Local space DomObjects whose bounding box gets bound to this viewer object</param>
        public void BindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.BindBoundingBox(constraint);
        }

        /// <summary>
        /// Unbinds viewer object from the DomObjects' bounding box</summary>
        /// <param name="constraint">DomObjects that are bound to this viewer object</param>
        public void UnbindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }

        /// <summary>
        /// Binds the input data set of the specified DomObjects</summary>
        /// <param name="constraint">DomObjects to bind</param>
        public void BindInputDataSet(IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        /// <summary>
        /// Gets and sets whether or not this DOM element is marked as visible</summary>
        public bool Visible
        {
            // The bound game object must also be IVisible, otherwise the null cast result throws
            // here.
            get { return (m_boundable as IVisible).Visible; }
            set { (m_boundable as IVisible).Visible = value; }
        }

        /// <summary>
        /// Gets and sets wireframe color override</summary>
        public Vec4F WireframeColor
        {
            get { return m_wireframeColor; }
            set { m_wireframeColor = value; }
        }

        /// <summary>
        /// Gets and sets solid color override</summary>
        public Vec4F SolidColor
        {
            get { return m_solidColor; }
            set { m_solidColor = value; }
        }

        /// <summary>
        /// Gets renderer's render state</summary>
        public RenderState RenderState
        {
            get { return m_renderState; }
        }
        #region Private Members
        private Vec4F m_wireframeColor = new Vec4F(1f, 1f, 1f, 1f);
        private Vec4F m_solidColor = new Vec4F(1, 0, 1, 1); // Purple
        #endregion

        /// <summary>
        /// Gets this renderer's render state</summary>
        protected RenderState m_renderState = new RenderState();
        private CircleRegion m_region;
        private IRenderableNode m_node;
        private IBoundable m_boundable;
    }
}
