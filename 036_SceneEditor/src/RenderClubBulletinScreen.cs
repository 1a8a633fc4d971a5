/*
 * Renders a club bulletin screen in one of two ways, chosen by ApplyToGeometry. In geometry mode
 * the node takes no transform. Render searches every world in the active document for the scene
 * node whose mesh uses the screen's material, and the selection handler puts a highlight state on
 * that node while the screen is selected. Otherwise Render draws a coloured textured quad, either
 * a unit quad or one built from four indexed points, plus a translucent trigger sphere at the
 * points' centre. CanAttach fills the fields the other members read, and Init and Release add and
 * remove the selection handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belravel.Atf;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.OpenGL;
using Belravel.Atf.VectorMath;
using Pridaren.Collections;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Tao.OpenGl;
using Pridaren.Pipelines.Geometry;

namespace SceneEditor
{
    /// <summary>
    /// Renders a club bulletin screen either as a textured quad or by highlighting scene geometry using its material
    /// </summary>
    internal class RenderClubBulletinScreen : RenderObject, IBoundable, IVisible
    {
        private RectangleRegion m_region;
        private IRenderableNode m_node;
        private IBoundable m_boundable;
        private ClubBulletinScreen m_screen;
        private Scene m_scene;
        private DesignView m_designView;
        /// <summary>
        /// The scene node found by SearchNode; while it is null, Render searches again on every
        /// frame.
        /// </summary>
        private SceneNode m_geometryNode;

        public override bool Init(SceneNode node)
        {
            // The selection handler is attached only in geometry mode and only when a design view
            // was found; Release tests the same conditions before detaching it.
            if (m_screen != null && m_screen.ApplyToGeometry && m_designView != null)
                m_designView.Context.Selection.Changed += ContextSelectionChanged;
            return base.Init(node);
        }

        public override void Release()
        {
            if (m_screen != null && m_screen.ApplyToGeometry && m_designView != null)
                m_designView.Context.Selection.Changed -= ContextSelectionChanged;
            base.Release();
        }

        protected override bool CanAttach(DomObject domObject)
        {
            // ApplyToGeometry is read from this interface right away, so the DOM object must
            // support ClubBulletinScreen.
            m_screen = domObject.CreateInterface<ClubBulletinScreen>();
            m_region = As<RectangleRegion>();
            m_node = As<IRenderableNode>();
            m_boundable = As<IGameObject>() as IBoundable;
            if (m_screen.ApplyToGeometry)
                m_node.TransformationType = TransformationTypes.None;

            // The texture comes from a sceneeditor/texture annotation on the DOM type, joined to
            // the native bin folder and turned into a local path through Uri. With no annotation,
            // m_textureName stays -1 and Traverse draws the quad untextured.
            string texturePath = domObject.Type.FindAnnotation("sceneeditor", "texture");
            if (texturePath != null)
            {
                texturePath = Path.Combine(Home.Core.Platform.GetNativeBinFolder(), texturePath);
                Uri textureUri = new Uri(texturePath);
                SetTexture(textureUri.LocalPath);
            }

            RenderContextService renderContextService = LevelEditorApplication.Plugins.GetPlugin<RenderContextService>();
            m_scene = renderContextService.Scene;
            // m_scene is used by SearchNode to map a found node to its scene node; m_designView
            // supplies the selection read by the handler.
            m_designView = LevelEditorApplication.Plugins.GetPlugin<DesignView>();

            // The highlight draws wireframe with alpha and no depth buffer. It inherits every
            // other mode bit, because InheritState is the complement of its own mode. It forces
            // the same modes on children, with line thickness 2 and texture name 0.
            m_highlightState.RenderMode = RenderMode.Wireframe | RenderMode.Alpha | RenderMode.DisableZBuffer;
            m_highlightState.InheritState = ~m_highlightState.RenderMode;
            m_highlightState.SolidColor = new Vec4F(1f, 1f, 1f, 1f);
            m_highlightState.WireframeColor = new Vec4F(0.26f, 1f, 0.63f, 1f);
            m_highlightState.OverrideChildState = m_highlightState.RenderMode;
            m_highlightState.LineThickness = 2;
            m_highlightState.TextureName = 0;

            // The box is stored through m_boundable. In geometry mode before any node is found, it
            // is the default Box with nothing added.
            BoundingBox = CalculateBoundingBox();
            // Attach succeeds only when the object is both a RectangleRegion and an
            // IRenderableNode.
            return m_region != null && m_node != null;
        }

        /// <summary>
        /// Queues up to two nodes: a solid one when the global mode has Smooth, and a wireframe one
        /// when the global mode or this object's own RenderState has Wireframe. Example: global
        /// Smooth only with own Wireframe gives a solid pass plus a wireframe pass in
        /// m_wireframeColor with alpha.
        /// </summary>
        public override TraverseState Traverse(Stack<SceneNode> graphPath, IRenderAction renderAction, Camera camera, ICollection<TraverseNode> traverseList)
        {
            RenderState globalState = renderAction.RenderState;
            bool drawSolid = (globalState.RenderMode & RenderMode.Smooth) != 0;
            bool drawWireframe = (globalState.RenderMode & RenderMode.Wireframe) != 0;
            bool ownSolidAndWireframe = (RenderState.RenderMode & RenderMode.Smooth) != 0 && (RenderState.RenderMode & RenderMode.Wireframe) != 0;
            bool ownWireframeOnly = (RenderState.RenderMode & RenderMode.Smooth) == 0 && (RenderState.RenderMode & RenderMode.Wireframe) != 0;

            if (drawSolid)
            {
                RenderState solidState = new RenderState(globalState);
                // The solid pass removes wireframe, texture and alpha from a copy of the global
                // state. It drops Lit unless this object's own state is lit, then adds Textured
                // back only when a texture was loaded.
                solidState.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Textured | RenderMode.Alpha);
                if ((RenderState.RenderMode & RenderMode.Lit) == 0)
                    solidState.RenderMode &= ~RenderMode.Lit;
                if (m_textureName >= 0)
                {
                    solidState.TextureName = m_textureName;
                    solidState.RenderMode |= RenderMode.Textured;
                }
                TraverseNode solidNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, solidState);
                solidNode.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(solidNode);
            }

            if (drawWireframe || ownSolidAndWireframe || ownWireframeOnly)
            {
                RenderState wireframeState = new RenderState(globalState);
                // The wireframe pass clears every solid-drawing bit. If the global mode did not
                // ask for wireframe, wireframe is turned on with alpha and this object's colour;
                // otherwise the global wireframe settings stay.
                wireframeState.RenderMode &= ~(RenderMode.Smooth | RenderMode.Textured | RenderMode.Lit | RenderMode.CullBackFace | RenderMode.SolidColor);
                if (!drawWireframe)
                {
                    wireframeState.RenderMode |= RenderMode.Wireframe | RenderMode.Alpha;
                    wireframeState.WireframeColor = m_wireframeColor;
                }
                TraverseNode wireframeNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, wireframeState);
                wireframeNode.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(wireframeNode);
            }

            return renderAction.TraverseState;
        }

        /// <summary>
        /// Walks depth-first, visiting children before the node's own meshes. Each primitive set
        /// whose shader name equals materialName sets m_geometryNode to the scene node for this
        /// node's DOM object and recomputes the bounds. The walk never stops early, so the last
        /// match wins. The shader must be INameable and the node an IDomObjectInterface for the
        /// casts to work.
        /// </summary>
        protected void SearchNode(INode node, string materialName)
        {
            foreach (INode child in node.ChildNodes)
                SearchNode(child, materialName);

            foreach (IMesh mesh in node.Meshes)
            {
                foreach (IPrimitiveSet primitiveSet in mesh.PrimitiveSets)
                {
                    if (((INameable)primitiveSet.Shader).Name == materialName)
                    {
                        m_geometryNode = m_scene.FindNode(((IDomObjectInterface)node).InternalObject);
                        BoundingBox = CalculateBoundingBox();
                    }
                }
            }
        }

        protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera)
        {
            if (!Visible)
                return;

            // The matrix at index 0 of the action is the world matrix for both the quad and the
            // sphere.
            Matrix4F worldMatrix = action.GetMatrixAt(0);

            if (m_screen.ApplyToGeometry)
            {
                // A search runs only until a node is found. After that, Render draws nothing
                // itself in geometry mode.
                if (m_geometryNode == null)
                {
                    string materialName = m_screen.InternalObject.GetAttribute("material").ToString();
                    if (DomDocument.ActiveDocument != null)
                    {
                        DomRepository repository = DomDocument.ActiveDocument.MasterCollection.Repository;
                        // Every collection in the active document's repository whose root can act
                        // as an IWorld has all of its scene nodes searched for the material.
                        foreach (DomCollection collection in repository)
                        {
                            if (collection.RootDomObject.CanCreateInterface<IWorld>())
                            {
                                IWorld world = collection.RootDomObject.CreateInterface<IWorld>();
                                foreach (INode node in world.Scene.Nodes)
                                    SearchNode(node, materialName);
                            }
                        }
                    }
                }
            }
            else
            {
                IList<DomObject> points = GetPoints();
                SetScreenColour();

                // With no points, a quad of side 1 centred on the origin in the XZ plane is drawn.
                // A polygon offset of -1,-1 moves its depth toward the viewer so it wins ties with
                // coplanar surfaces.
                if (points.Count == 0)
                {
                    Gl.glPolygonOffset(-1f, -1f);
                    Gl.glEnable(Gl.GL_POLYGON_OFFSET_FILL);
                    Gl.glPushMatrix();
                    Gl.glMultMatrixf(worldMatrix.ToArray());
                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glTexCoord2f(0f, 1f);
                    Gl.glVertex3f(0.5f, 0f, 0.5f);
                    Gl.glTexCoord2f(0f, 0f);
                    Gl.glVertex3f(0.5f, 0f, -0.5f);
                    Gl.glTexCoord2f(1f, 0f);
                    Gl.glVertex3f(-0.5f, 0f, -0.5f);
                    Gl.glTexCoord2f(1f, 1f);
                    Gl.glVertex3f(-0.5f, 0f, 0.5f);
                    Gl.glEnd();
                    Gl.glPopMatrix();
                    Gl.glDisable(Gl.GL_POLYGON_OFFSET_FILL);
                }
                else
                {
                    Gl.glPolygonOffset(-1f, -1f);
                    Gl.glEnable(Gl.GL_POLYGON_OFFSET_FILL);
                    Gl.glPushMatrix();
                    Matrix4F quadMatrix = new Matrix4F(worldMatrix.ToArray());
                    // The quad built from points is drawn under the screen's ReferenceTransform
                    // combined with the world matrix.
                    quadMatrix = Matrix4F.Multiply(m_screen.ReferenceTransform, quadMatrix);
                    Gl.glMultMatrixf(quadMatrix.ToArray());
                    Gl.glBegin(Gl.GL_QUADS);

                    // Corners are emitted in the order 0, 1, 3, 2 with texture coordinates (0,0),
                    // (1,0), (1,1), (0,1). If the points are numbered row by row, this order walks
                    // around the quad's edge, and corner 3 gets (1,1).
                    int[] vertexOrder = new int[] { 0, 1, 3, 2 };
                    Vec2F[] texCoords = new Vec2F[]
                    {
                        new Vec2F(0f, 0f),
                        new Vec2F(1f, 0f),
                        new Vec2F(1f, 1f),
                        new Vec2F(0f, 1f)
                    };
                    Vec3F[] corners = new Vec3F[4];
                    foreach (DomObject point in points)
                    {
                        // Each point's index must be 0 to 3 and its value must hold at least three
                        // floats. A repeated index overwrites the earlier corner, and a missing
                        // index leaves that corner at the default Vec3F.
                        int index = (int)point.GetAttribute("index");
                        float[] value = (float[])point.Value;
                        corners[index] = new Vec3F(value[0], value[1], value[2]);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        Gl.glTexCoord2f(texCoords[i].X, texCoords[i].Y);
                        Vec3F corner = corners[vertexOrder[i]];
                        Gl.glVertex3f(corner.X, corner.Y, corner.Z);
                    }

                    Gl.glEnd();
                    Gl.glPopMatrix();
                    Gl.glDisable(Gl.GL_POLYGON_OFFSET_FILL);
                }

                Gl.glPushMatrix();
                Matrix4F centreMatrix = new Matrix4F(worldMatrix.ToArray());
                Vec3F centre = ComputeCentre();
                // The centre is combined with the world matrix and normalized, then only its
                // translation is kept. This places the sphere at the points' centre in world space
                // without the object's rotation or scale.
                centreMatrix = Matrix4F.Multiply(new Matrix4F(centre), centreMatrix);
                centreMatrix.Normalize(centreMatrix);
                Matrix4F translationMatrix = new Matrix4F(centreMatrix.Translation);
                Gl.glMultMatrixf(translationMatrix.ToArray());
                DrawTargetRadius();
                Gl.glPopMatrix();
            }
        }

        private void SetScreenColour()
        {
            // The colour is white when IsScreenQuad holds and red-tinted otherwise; it tints the
            // quad drawn right after.
            if (m_screen.IsScreenQuad)
            {
                Gl.glColor4f(m_validQuadColour[0], m_validQuadColour[1], m_validQuadColour[2], m_validQuadColour[3]);
                return;
            }

            Gl.glColor4f(m_invalidQuadColour[0], m_invalidQuadColour[1], m_invalidQuadColour[2], m_invalidQuadColour[3]);
        }

        private Vec3F ComputeCentre()
        {
            // Returns the mean of the point positions; for example, (0,0,0) and (2,0,4) give
            // (1,0,2). With no points it returns the default Vec3F and skips the division.
            Vec3F centre = default(Vec3F);
            IList<DomObject> points = GetPoints();
            if (points.Count > 0)
            {
                foreach (DomObject point in points)
                {
                    float[] value = (float[])point.Value;
                    Vec3F position = new Vec3F(value[0], value[1], value[2]);
                    centre += position;
                }
                centre /= (float)points.Count;
            }
            return centre;
        }

        private IList<DomObject> GetPoints()
        {
            return m_screen.Points;
        }

        private void ContextSelectionChanged(object sender, EventArgs e)
        {
            // Nothing happens until SearchNode has found the geometry node.
            if (m_geometryNode != null)
            {
                bool selected = false;
                List<Path<DomObject>> selection = new List<Path<DomObject>>(m_designView.LogicalSelection);
                // The screen counts as selected when any selected path ends at its DOM object.
                foreach (Path<DomObject> path in selection)
                {
                    if (path.Last == m_screen.InternalObject)
                    {
                        selected = true;
                        break;
                    }
                }

                if (selected)
                {
                    // The Contains checks keep at most one copy of the highlight on the stack. It
                    // is pushed when the screen becomes selected and removed when it is not.
                    if (!m_geometryNode.StateStack.Contains(m_highlightState))
                    {
                        m_geometryNode.StateStack.Push(m_highlightState);
                        return;
                    }
                }
                else if (m_geometryNode.StateStack.Contains(m_highlightState))
                {
                    m_geometryNode.StateStack.Remove(m_highlightState);
                }
            }
        }

        public bool SetTexture(string filename)
        {
            // When the texture manager returns -1, m_textureName is set to -1 and false is
            // returned; Traverse then treats the screen as untextured.
            m_textureName = Singleton<TextureManager>.Instance.GetTextureName(filename);
            if (m_textureName == -1)
                return false;
            return true;
        }

        private void DrawTargetRadius()
        {
            float radius = m_screen.TriggerRadius;
            // A negative trigger radius, or the current mode being named "Audio Mode", skips the
            // sphere.
            if (radius < 0f)
                return;

            string modeName = LevelEditorApplication.Plugins.GetPlugin<SceneEditor.Modes.SceneEditorModePlugin>().CurrentMode.Name;
            if (modeName == "Audio Mode")
                return;

            // The sphere is solid blue at alpha 0.2, with the trigger radius as its size.
            Vec4F colour = new Vec4F(0.5f, 0.5f, 1f, 0.2f);
            Gl.glColor4d(colour[0], colour[1], colour[2], colour[3]);
            Util3D.DrawSphere(radius, 12, 12, Util3D.RenderStyle.Solid);
        }

        public void BindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.BindBoundingBox(constraint);
        }

        public void BindInputDataSet(IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        public Box BoundingBox
        {
            get { return m_boundable.BoundingBox; }
            set { m_boundable.BoundingBox = value; }
        }

        /// <summary>
        /// In geometry mode the box covers the IBoundable render objects of the found node and is
        /// left untransformed. Otherwise it covers the raw point values and is moved by the node's
        /// transform. Example: points (0,0,0) and (1,0,1) give a box from the origin to (1,0,1)
        /// before that transform.
        /// </summary>
        public Box CalculateBoundingBox()
        {
            Box box = new Box();
            if (m_screen.ApplyToGeometry)
            {
                if (m_geometryNode != null)
                {
                    foreach (RenderObject renderObject in m_geometryNode.RenderObjects)
                    {
                        if (renderObject.Is<IBoundable>())
                            box.Extend(renderObject.As<IBoundable>().BoundingBox);
                    }
                }
            }
            else
            {
                IList<DomObject> points = GetPoints();
                foreach (DomObject point in points)
                {
                    float[] value = (float[])point.Value;
                    box.Extend(value);
                }
            }

            if (!m_screen.ApplyToGeometry)
                box.Transform(As<IRenderableNode>().Transform);

            return box;
        }

        public void UnbindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }

        public bool Visible
        {
            get { return ((IVisible)m_boundable).Visible; }
            set { ((IVisible)m_boundable).Visible = value; }
        }

        public Vec4F WireframeColor
        {
            get { return m_wireframeColor; }
            set { m_wireframeColor = value; }
        }

        public Vec4F SolidColor
        {
            get { return m_solidColor; }
            set { m_solidColor = value; }
        }

        public RenderState RenderState
        {
            get { return m_renderState; }
        }

        /// <summary>
        /// This is the colour Traverse gives the wireframe pass when the global mode lacks
        /// wireframe.
        /// </summary>
        private Vec4F m_wireframeColor = new Vec4F(1f, 1f, 1f, 1f);
        private Vec4F m_solidColor = new Vec4F(1f, 0f, 1f, 1f);
        private readonly Vec4F m_validQuadColour = new Vec4F(1f, 1f, 1f, 1f);
        private readonly Vec4F m_invalidQuadColour = new Vec4F(0.8f, 0.2f, 0.2f, 1f);
        /// <summary>
        /// Backs the RenderState property, which Traverse reads as this object's own mode for the
        /// lit and wireframe tests.
        /// </summary>
        protected RenderState m_renderState = new RenderState();
        /// <summary>
        /// -1 means no texture; Traverse adds Textured only when this is 0 or more.
        /// </summary>
        protected int m_textureName = -1;
        /// <summary>
        /// Built in CanAttach, and pushed onto and removed from the geometry node's state stack by
        /// the selection handler.
        /// </summary>
        private RenderState m_highlightState = new RenderState();
    }
}
