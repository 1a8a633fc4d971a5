using System;
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Rendering;
using Belravel.Atf.VectorMath;
using Pridaren.Collections;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Internal;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Home.Core;
using Util3D = Belravel.Atf.Rendering.OpenGL.Util3D;
using Gl = Tao.OpenGl.Gl;
using TextureManager = Belravel.Atf.Rendering.OpenGL.TextureManager;

namespace SceneEditor
{
    /// <summary>
    /// Class to produce viewer render visualization for rectangle region assembly</summary>
    public class RenderRectangleRegion : RenderObject, IBoundable
    {
        private float m_height = 0.01f;

        /// <summary>
        /// Checks the type of the DomObject</summary>
        /// <param name="domObject">The DomObject to check</param>
        /// <returns>True iff DomObject or one of its ancestors is one of the DomObject types that this class renders</returns>
        protected override bool CanAttach(DomObject domObject)
        {
            // Screen types are left to other renderers, and this returns before any field or the
            // node's transformation flags are touched.
            if (domObject.CanCreateInterface<VideoScreen>() || domObject.CanCreateInterface<ClubBulletinScreen>())
            {
                return false;
            }
            m_region = As<RectangleRegion>();
            m_node = As<IRenderableNode>();
            m_boundable = As<IGameObject>() as IBoundable;
            // Regions allow non-uniform scaling but not zero scaling, so a rectangle can be
            // stretched on one axis but never flattened to nothing.
            if (m_node != null)
            {
                m_node.TransformationType |= TransformationTypes.NonUniformScale;
                m_node.TransformationType &= ~TransformationTypes.ZeroScale;
            }

            // The texture path comes from a schema annotation on the DOM type and is resolved
            // against the native bin folder. If the annotation is already rooted, Path.Combine
            // returns it unchanged.
            string textureAnnotation = ((DomAnnotated)domObject.Type).FindAnnotation("sceneeditor", "texture");
            if (textureAnnotation != null)
            {
                textureAnnotation = System.IO.Path.Combine(Platform.GetNativeBinFolder(), textureAnnotation);
                // Going through Uri.LocalPath turns the combined string into a plain local file
                // path before the existence check.
                Uri uri = new Uri(textureAnnotation);
                SetTexture(uri.LocalPath);
            }

            // A texture may already be set before this returns false for a missing region or node.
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
            bool translucent = (RenderState.RenderMode & RenderMode.Solid) != 0 &&
                               (RenderState.RenderMode & RenderMode.Wireframe) != 0;
            bool translucentPass = (RenderState.RenderMode & RenderMode.Solid) == 0
                                   && (RenderState.RenderMode & RenderMode.Wireframe) != 0;

            if (solid)
            {
                RenderState state = new RenderState(currentState);
                state.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Texture | RenderMode.DisableDepthWrite);
                if ((RenderState.RenderMode & RenderMode.TwoSided) == 0)
                    state.RenderMode &= ~RenderMode.TwoSided;

                state.SolidColor = m_solidColor;  // Must come after state copied.

                // Only the solid node gets a texture. A value of -1 means none, so the quad then
                // draws in the flat solid colour.
                if (m_textureName >= 0)
                {
                    state.TextureName = m_textureName;
                    state.RenderMode |= RenderMode.Texture;
                }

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
            if(!Visible) { return; }

            //Get the top matrix from the action
            Matrix4F localMatrix = action.TopMatrix;

            // shift depth buffer so it always draws this in front of other stuff
            Gl.glPolygonOffset(-1.0f, -1.0f);
            Gl.glEnable(Gl.GL_POLYGON_OFFSET_FILL);

            Gl.glPushMatrix();
            Gl.glMultMatrixf(localMatrix.ToArray());

            // This is a unit quad in the XZ plane at y 0, spanning -0.5 to 0.5. Texture U runs
            // along -X and V along +Z.
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glTexCoord2f(0, 1);
            Gl.glVertex3f(0.5f, 0.0f, 0.5f);
            Gl.glTexCoord2f(0, 0);
            Gl.glVertex3f(0.5f, 0.0f, -0.5f);
            Gl.glTexCoord2f(1, 0);
            Gl.glVertex3f(-0.5f, 0.0f, -0.5f);
            Gl.glTexCoord2f(1, 1);
            Gl.glVertex3f(-0.5f, 0.0f, 0.5f);
            Gl.glEnd();

            Gl.glPopMatrix();
            // This is disabled again after the pop so the offset does not leak into later draws;
            // it stays enabled if anything above throws.
            Gl.glDisable(Gl.GL_POLYGON_OFFSET_FILL);
        }

        /// <summary>
        /// Computes and returns the world-space bounding box of the renderer's NodeType instance</summary>
        /// <returns>The world-space bounding box of the renderer's NodeType instance</returns>
        public Box CalculateBoundingBox()
        {
            // The local box spans -1 to 1 on X and Z and height 0.01 on Y, e.g. (-1, -0.005, -1)
            // to (1, 0.005, 1), before the node transform.
            Box result = new Box(new Vec3F(-1f, -m_height * 0.5f, -1f), new Vec3F(1f, m_height * 0.5f, 1f));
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
            get { return (m_boundable as IVisible).Visible; }
            set { (m_boundable as IVisible).Visible = value; }
        }

        /// <summary>
        /// Clearing makes the next solid pass draw untextured.
        /// </summary>
        public void ClearTexture()
        {
            m_textureName = -1;
        }

        /// <summary>
        /// When the file does not exist the current texture is kept. The result is false only when
        /// no texture is held afterwards, so a missing file still returns true if an earlier
        /// texture is present.
        /// </summary>
        public bool SetTexture(string filename)
        {
            if (System.IO.File.Exists(filename))
            {
                // The value -1 is taken as failure from the texture manager, matching the "no
                // texture" value used throughout this class.
                m_textureName = Singleton<TextureManager>.Instance.GetTextureName(filename);
            }
            if (m_textureName == -1)
            {
                return false;
            }

            return true;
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

        /// <summary>
        /// Gets this renderer's render state</summary>
        protected RenderState m_renderState = new RenderState();
        /// <summary>
        /// The value -1 means no texture. Traverse tests for values of 0 or more before binding
        /// one.
        /// </summary>
        protected int m_textureName = -1;

        #region Private Members
        private Vec4F m_wireframeColor = new Vec4F(1f, 1f, 1f, 1f);
        private Vec4F m_solidColor = new Vec4F(1, 0, 1, 1); // Purple
        #endregion

        private RectangleRegion m_region;
        private IRenderableNode m_node;
        private IBoundable m_boundable;

    }
}
