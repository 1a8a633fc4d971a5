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

namespace SceneEditor
{
    /// <summary>
    /// Class to produce viewer render visualization for particle effect assembly</summary>
    public class RenderParticleEffect : RenderObject, IBoundable
    {
        private float m_radius = 1.0f;
        private float m_height = 0.01f;

        /// <summary>
        /// Checks the type of the DomObject</summary>
        /// <param name="domObject">The DomObject to check</param>
        /// <returns>True iff DomObject or one of its ancestors is one of the DomObject types that this class renders</returns>
        protected override bool CanAttach(DomObject domObject)
        {
            // Both lookups go through the attached DomObject; attachment depends only on finding a
            // renderable node, so a missing bounding-box source is not caught here.
            m_node = As<IRenderableNode>();
            m_boundable = As<IGameObject>() as IBoundable;

            return m_node != null;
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
            // The solid and wireframe flags come from the incoming state, but translucent and
            // translucentPass read this renderer's own RenderState property.
            RenderState currentState = renderAction.RenderState;

            bool solid = (currentState.RenderMode & RenderMode.Solid) != 0;
            bool wireframe = (currentState.RenderMode & RenderMode.Wireframe) != 0;
            // Both flags set on this renderer's own state means it asks for an overlay wireframe
            // on top of the solid pass.
            bool translucent = (RenderState.RenderMode & RenderMode.Solid) != 0 &&
                               (RenderState.RenderMode & RenderMode.Wireframe) != 0;
            // Wireframe alone on this renderer's own state also forces the wireframe node, even
            // when the incoming pass is solid only.
            bool translucentPass = (RenderState.RenderMode & RenderMode.Solid) == 0
                                   && (RenderState.RenderMode & RenderMode.Wireframe) != 0;

            if (solid)
            {
                RenderState state = new RenderState(currentState);
                // The solid node never carries texture or wireframe, and it always writes depth.
                state.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Texture | RenderMode.DisableDepthWrite);
                // TwoSided is kept only when this renderer's own state also asks for it.
                if ((RenderState.RenderMode & RenderMode.TwoSided) == 0)
                    state.RenderMode &= ~RenderMode.TwoSided;

                state.SolidColor = m_solidColor;  // Must come after state copied.

                TraverseNode node = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    state);
                // Both nodes use the bound bounding box rather than CalculateBoundingBox, so
                // culling and picking follow whatever the bound game object reports.
                node.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(node);
            }

            if (wireframe || translucent || translucentPass)
            {
                RenderState state = new RenderState(currentState);
                // The wireframe node drops every fill-related flag, so it draws as lines only.
                state.RenderMode &= ~(RenderMode.Solid | RenderMode.Texture | RenderMode.TwoSided | RenderMode.Transparent | RenderMode.SolidColor);
                // When wireframe is already on in the incoming mode, its colour and depth settings
                // are left as they are. Only a forced overlay gets this renderer's colour and
                // skips depth writes.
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
            // Hidden objects still add traverse nodes; only the drawing is skipped here.
            if(!Visible) { return; }
            
            //Get the top matrix from the action
            Matrix4F localMatrix = action.TopMatrix;

            //particle handle point
            Vec3F particleHandle = new Vec3F(0, -0.5f, 0);
            // The sphere centres sit in cube-local space. With the cube lifted by 0.5, a centre at
            // y 0.3 is at y 0.8 in the object's space, and the handle at y -0.5 lands on the
            // object's origin.
            Vec3F p0 = new Vec3F(0.2f, 0.3f, 0.2f);
            Vec3F p1 = new Vec3F(0.2f, 0.3f, -0.2f);
            Vec3F p2 = new Vec3F(-0.2f, 0.3f, 0);

            // This lifts the unit cube so its base rests on the object's origin instead of being
            // centred on it.
            Matrix4F particleMatrix = new Matrix4F(new Vec3F(0, 0.5f, 0));
            Matrix4F p0Matrix = new Matrix4F(p0);
            Matrix4F p1Matrix = new Matrix4F(p1);
            Matrix4F p2Matrix = new Matrix4F(p2);


            // The outer push must match the final pop, so the caller's modelview matrix is
            // unchanged after drawing.
            Gl.glPushMatrix();
            Gl.glMultMatrixf(localMatrix.ToArray());
            Gl.glMultMatrixf(particleMatrix.ToArray());
            // The colour is set directly, so the cube and handle lines are white whatever
            // wireframe colour the state holds.
            Gl.glColor3d(1.0, 1.0, 1.0);

            //render cube
            Util3D.DrawCube(1.0, Util3D.RenderStyle.Wireframe);
            Util3D.DrawLine(particleHandle, p0);
            Util3D.DrawLine(particleHandle, p1);
            Util3D.DrawLine(particleHandle, p2);

            // Each sphere gets its own push and pop so its translation does not add up onto the
            // next sphere.
            Gl.glPushMatrix();
            Gl.glMultMatrixf(p0Matrix.ToArray());
            Gl.glColor3d(0.0, 1.0, 0.0);
            Util3D.DrawSphere(0.2, 10, 10, Util3D.RenderStyle.Solid);
            Gl.glPopMatrix();

            Gl.glPushMatrix();
            Gl.glMultMatrixf(p1Matrix.ToArray());
            Gl.glColor3d(1.0, 0.0, 0.0);
            Util3D.DrawSphere(0.2, 10, 10, Util3D.RenderStyle.Solid);
            Gl.glPopMatrix();

            Gl.glPushMatrix();
            Gl.glMultMatrixf(p2Matrix.ToArray());
            Gl.glColor3d(0.0, 0.0, 1.0);
            Util3D.DrawSphere(0.2, 10, 10, Util3D.RenderStyle.Solid);
            Gl.glPopMatrix();

            Gl.glPopMatrix();


        }

        /// <summary>
        /// Computes and returns the world-space bounding box of the renderer's NodeType instance</summary>
        /// <returns>The world-space bounding box of the renderer's NodeType instance</returns>
        public Box CalculateBoundingBox()
        {
            // With radius 1 and height 0.01 this gives a local box from (-1, -0.005, -1) to (1,
            // 0.005, 1), a thin slab, which is then moved into world space.
            Box result = new Box(new Vec3F(-m_radius, -m_height * 0.5f, -m_radius), new Vec3F(m_radius, m_height * 0.5f, m_radius));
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
            // This requires the bound game object to also implement IVisible; otherwise the cast
            // yields null and the access throws.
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
        private IRenderableNode m_node;
        private IBoundable m_boundable;
    }

}
