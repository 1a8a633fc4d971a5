/*
 * Renders a video screen element in one of two modes, chosen by the screen's ApplyToGeometry flag.
 * In geometry mode it searches the active document's worlds for a scene node whose mesh uses the
 * screen's material. It takes its bounds from that node and pushes a highlight state onto it while
 * the screen is selected in the design view. Otherwise it draws its own quad with OpenGL: a unit
 * quad when no points exist, or one built from four indexed points, plus a translucent
 * trigger-radius sphere. CanAttach must run before Init, because it sets up the screen, the
 * plugins and the highlight state that the later calls use. Bounds and visibility are handed on to
 * the game object's IBoundable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Viewers;
using Pridaren.Games.Editors;
using Pridaren.Dom;
using Pridaren.Collections;
using Belravel.Atf.Rendering;
using Belravel.Atf.VectorMath;
using Tao.OpenGl;
using Belravel.Atf.Rendering.OpenGL;

using Pridaren.Dom.Editors;
using Home.Scene.Interfaces;
using Home.Object;
using Pridaren.Games;
using Pridaren.Pipelines.Geometry;
using Belravel.Atf;

namespace SceneEditor
{
    class RenderVideoScreen : RenderObject, IBoundable, IVisible
    {
        public override bool Init(SceneNode node)
        {
            // Selection tracking is only wired up in geometry mode, and it depends on m_designView
            // having been set by CanAttach.
            if (m_screen != null && m_screen.ApplyToGeometry)
            {
                if (m_designView != null)
                {
                    m_designView.Context.Selection.Changed += new EventHandler(ContextSelectionChanged);
                }
            }

            return base.Init(node);
        }

        public override void Release()
        {
            if (m_screen != null && m_screen.ApplyToGeometry)
            {
                if (m_designView != null)
                {
                    // A new delegate instance still removes the handler, because C# delegates
                    // compare equal when target and method match.
                    m_designView.Context.Selection.Changed -= new EventHandler(ContextSelectionChanged);
                }
            }

            base.Release();
        }

        protected override bool CanAttach(DomObject domObject)
        {
            m_screen = domObject.CreateInterface<VideoScreen>();
            m_region = As<RectangleRegion>();
            m_node = As<IRenderableNode>();
            // m_boundable is the game object cast to IBoundable. All the IBoundable and IVisible
            // members below go through it.
            m_boundable = As<Pridaren.Games.Editors.IGameObject>() as IBoundable;

            if (m_screen.ApplyToGeometry)
            {
                // In geometry mode the node uses an absolute transform.
                m_node.TransformationType = Belravel.Atf.Rendering.TransformationTypes.Absolute;
            }

            if (domObject.Type != null)
            {
                // The type annotation gives a texture file path relative to the native bin folder;
                // the Uri is used only to get its local path.
                string textureFileName = domObject.Type.FindAnnotation("sceneeditor", "texture");

                if (textureFileName != null)
                {
                    textureFileName = System.IO.Path.Combine(Home.Core.Platform.GetNativeBinFolder(),textureFileName);
                    Uri p = new Uri(textureFileName);
                    // If the texture can't be loaded, m_textureName stays -1 and Traverse then
                    // adds no texture.
                    SetTexture(p.LocalPath);
                }

            }

            RenderContextService rcs = LevelEditorApplication.Plugins.GetPlugin<RenderContextService>();
            m_scene = rcs.Scene;

            m_designView = LevelEditorApplication.Plugins.GetPlugin<DesignView>();

            // The highlight owns the solid, wireframe and line-smoothing modes. Because
            // InheritState is their complement, every other mode is inherited from the parent, and
            // OverrideChildState forces these three on the node's children.
            m_highlightState.RenderMode = RenderMode.Solid | RenderMode.Wireframe | RenderMode.LineSmoothPolygon;
            m_highlightState.InheritState = ~m_highlightState.RenderMode;
            m_highlightState.SolidColor = new Vec4F(1);
            m_highlightState.WireframeColor = new Vec4F(0.26f, 1.0f, 0.63f, 1f);
            m_highlightState.OverrideChildState = m_highlightState.RenderMode;
            m_highlightState.LineThickness = 2;
            m_highlightState.TextureName = -1;

            // In geometry mode no node has been found yet, so this box is empty until SearchNode
            // sets m_geometryNode and recalculates it.
            BoundingBox = CalculateBoundingBox();

            // Attach fails unless both the region and the renderable-node interfaces are
            // available.
            return ((m_region != null) && (m_node != null));
        }

        public override TraverseState Traverse(Stack<SceneNode> graphPath, IRenderAction renderAction, Belravel.Atf.Rendering.Camera camera, ICollection<TraverseNode> traverseList)
        {
            RenderState rs = renderAction.RenderState;

            // The first two flags read the action's current state. The last two read this object's
            // own RenderState.
            bool renderSolid = ((rs.RenderMode & RenderMode.Solid) != 0);
            bool renderWireframe = ((rs.RenderMode & RenderMode.Wireframe) != 0);
            bool renderSolidAndWire = ((RenderState.RenderMode & RenderMode.Solid) != 0 && (RenderState.RenderMode & RenderMode.Wireframe) != 0);
            bool renderWire = ((RenderState.RenderMode & RenderMode.Solid) == 0 && (RenderState.RenderMode & RenderMode.Wireframe) != 0); ;

            if (renderSolid)
            {
                RenderState rsCopy = new RenderState(rs);
                // The solid pass drops wireframe and texture modes. It keeps line smoothing only
                // if this object's own state asks for it.
                rsCopy.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Texture | RenderMode.WireframeColor);
                if ((RenderState.RenderMode & RenderMode.LineSmoothPolygon) == 0)
                    rsCopy.RenderMode &= ~RenderMode.LineSmoothPolygon;
                // Texturing is turned on only when a texture was loaded.
                if (m_textureName >= 0)
                {
                    rsCopy.TextureName = m_textureName;
                    rsCopy.RenderMode |= RenderMode.Texture;
                }
                TraverseNode tNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, rsCopy);
                tNode.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(tNode);
            }

            // Example: the action state has Solid only and the object's own state has Solid and
            // Wireframe. Then renderSolid and renderSolidAndWire are true, so two traverse nodes
            // are added, a solid one and then a wire one.
            if (renderWireframe || renderSolidAndWire || renderWire)
            {
                RenderState rsCopy = new RenderState(rs);
                rsCopy.RenderMode &= ~(RenderMode.Solid | RenderMode.Texture | RenderMode.LineSmoothPolygon | RenderMode.Lit | RenderMode.ObjectID);
                // When the action itself isn't in wireframe mode, the wire pass supplies its own
                // wireframe modes and this object's wireframe colour.
                if (!renderWireframe)
                {
                    rsCopy.RenderMode |= RenderMode.Wireframe | RenderMode.WireframeColor;
                    rsCopy.WireframeColor = m_wireframeColor;
                }

                TraverseNode tNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix,
                    graphPath, rsCopy);
                tNode.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(tNode);
            }

            // The traverse state is returned unchanged, so the action decides how traversal
            // continues.
            return renderAction.TraverseState;
        }

        /// <summary>
        /// Searches depth first, children before the node's own meshes. Each match overwrites
        /// m_geometryNode and recalculates the bounds, so the last match visited wins, and a parent
        /// found after its child replaces it.
        /// </summary>
        protected void SearchNode(Pridaren.Pipelines.Geometry.INode node, string materialName)
        {
            foreach (Pridaren.Pipelines.Geometry.INode child in node.ChildNodes)
            {
                SearchNode(child, materialName);
            }

            foreach (Pridaren.Pipelines.Geometry.IMesh mesh in node.Meshes)
            {
                foreach (Pridaren.Pipelines.Geometry.IPrimitiveSet ps in mesh.PrimitiveSets)
                {
                    if (ps.Shader != null && ps.Shader.Name == materialName)
                    {
                        m_geometryNode = m_scene.FindNode(node.InternalObject);
                        BoundingBox = CalculateBoundingBox();
                    }
                }
            }
        }

        protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Belravel.Atf.Rendering.Camera camera)
        {
            if (!Visible)
            {
                return;
            }
            // The matrix at index 0 of the action is used as the node's transform for all drawing
            // below.
            Matrix4F mat = action.GetMatrixAt(0);
            if (m_screen.ApplyToGeometry)
            {
                // The search is repeated on every render until a matching node is found.
                if (m_geometryNode == null && DomDocument.ActiveDocument != null)
                {
                    DomRepository repository = DomDocument.ActiveDocument.MasterCollection.Repository;
                    foreach (DomCollection collection in repository)
                    {
                        if (collection.RootDomObject.CanCreateInterface<IWorld>())
                        {
                            IWorld world = collection.RootDomObject.CreateInterface<IWorld>();
                            foreach (INode node in world.Scene.Nodes)
                            {
                                SearchNode(node, m_screen.Material);
                            }
                        }
                    }
                }
            }
            else
            {
                IList<DomObject> points = GetPoints();
                SetScreenColour();

                // With no points, a unit quad is drawn in the XZ plane at y = 0, with corners at
                // ±0.5.
                if (points.Count == 0)
                {
                    // The negative offset draws polygons that are rasterised as lines slightly
                    // nearer the viewer than fills in the same plane.
                    Gl.glPolygonOffset(-1, -1);
                    Gl.glEnable(Gl.GL_POLYGON_OFFSET_LINE);
                    Gl.glPushMatrix();
                    Gl.glMultMatrixf(mat.ToArray());

                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glTexCoord2f(0.0f, 1.0f);
                    Gl.glVertex3f(0.5f, 0.0f, 0.5f);
                    Gl.glTexCoord2f(0.0f, 0.0f);
                    Gl.glVertex3f(0.5f, 0.0f, -0.5f);
                    Gl.glTexCoord2f(1.0f, 0.0f);
                    Gl.glVertex3f(-0.5f, 0.0f, -0.5f);
                    Gl.glTexCoord2f(1.0f, 1.0f);
                    Gl.glVertex3f(-0.5f, 0.0f, 0.5f);
                    Gl.glEnd();

                    Gl.glPopMatrix();
                    Gl.glDisable(Gl.GL_POLYGON_OFFSET_LINE);
                }
                else
                {
                    Gl.glPolygonOffset(-1, -1);
                    Gl.glEnable(Gl.GL_POLYGON_OFFSET_LINE);
                    Gl.glPushMatrix();

                    Matrix4F matNew = new Matrix4F(mat.M);
                    // Point positions are drawn in a frame that combines the screen's
                    // ReferenceTransform with the node matrix.
                    matNew = Matrix4F.Multiply(m_screen.ReferenceTransform, matNew);

                    Gl.glMultMatrixf(matNew.ToArray());

                    Gl.glBegin(Gl.GL_QUADS);

                    // The vertex order is 0, 1, 3, 2, so point 3 gets texture coordinate (1,1) and
                    // point 2 gets (0,1).
                    int[] indices = new int[4] { 0, 1, 3, 2 };
                    Vec2F[] tex = new Vec2F[4] { 
                        new Vec2F(0.0f, 0.0f), 
                        new Vec2F(1.0f, 0.0f),  
                        new Vec2F(1.0f, 1.0f),
                        new Vec2F(0.0f, 1.0f),
                    };

                    Vec3F[] ps = new Vec3F[4];
                    foreach (DomObject point in points)
                    {
                        // Each point's "index" attribute picks its slot, so an index outside 0 to
                        // 3 throws.
                        int index = (int)point.GetAttribute("index");
                        float[] datas = point.Value as float[];
                        ps[index] = new Vec3F(datas[0], datas[1], datas[2]);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        Gl.glTexCoord2f(tex[i].X, tex[i].Y);
                        Gl.glVertex3f(ps[indices[i]].X, ps[indices[i]].Y, ps[indices[i]].Z);

                    }
                    Gl.glEnd();

                    Gl.glPopMatrix();
                    Gl.glDisable(Gl.GL_POLYGON_OFFSET_LINE);
                }

                // The sphere is placed at the transformed centre of the points. Only the
                // translation of the combined matrix is applied to it.
                Gl.glPushMatrix();
                Matrix4F rotation = new Matrix4F(mat.M);
                Vec3F centre = ComputeCentre();
                rotation = Matrix4F.Multiply(new Matrix4F(centre), rotation);
                rotation.Normalize(rotation);
                Matrix4F translation = new Matrix4F(rotation.Translation);
                Gl.glMultMatrixf(translation.ToArray());
                DrawTargetRadius();
                Gl.glPopMatrix();
            }
        }

        private void SetScreenColour()
        {
            // The quad is drawn white when IsScreenQuad is true and reddish otherwise.
            if (m_screen.IsScreenQuad)
            {
                Gl.glColor4f(m_validQuadColour[0], m_validQuadColour[1], m_validQuadColour[2], m_validQuadColour[3]);
            }
            else
            {
                Gl.glColor4f(m_invalidQuadColour[0], m_invalidQuadColour[1], m_invalidQuadColour[2], m_invalidQuadColour[3]);
            }
        }

        private Vec3F ComputeCentre()
        {
            // The result is the mean point position. For example, (0,0,0), (2,0,0), (2,0,2) and
            // (0,0,2) give (1,0,1). With no points it returns the zero vector.
            Vec3F total = new Vec3F();
            IList<DomObject> points = this.GetPoints();
            if (points.Count > 0)
            {
                foreach (DomObject point in points)
                {
                    float[] pos = point.Value as float[];
                    Vec3F v = new Vec3F(pos[0], pos[1], pos[2]);
                    total += v;
                }
                total /= points.Count;
            }

            return total;
        }

        private IList<DomObject> GetPoints()
        {
            return m_screen.Points;
        }

        /// <summary>
        /// Runs the same lazy material search as Render, then adds or removes the highlight
        /// depending on whether the screen's DOM object ends any path in the logical selection.
        /// </summary>
        private void ContextSelectionChanged(object sender, EventArgs e)
        {
            if (m_screen.ApplyToGeometry)
            {
                if (m_geometryNode == null && DomDocument.ActiveDocument != null)
                {
                    DomRepository repository = DomDocument.ActiveDocument.MasterCollection.Repository;
                    foreach (DomCollection collection in repository)
                    {
                        if (collection.RootDomObject.CanCreateInterface<IWorld>())
                        {
                            IWorld world = collection.RootDomObject.CreateInterface<IWorld>();
                            foreach (INode node in world.Scene.Nodes)
                            {
                                SearchNode(node, m_screen.Material);
                            }
                        }
                    }
                }

                if (m_geometryNode == null)
                {
                    return;
                }

                bool isSelect = false;

                // The selection is copied into a list before it is scanned.
                List<Path<DomObject>> selection = new List<Path<DomObject>>(m_designView.LogicalSelection);
                foreach (Path<DomObject> path in selection)
                {
                    if (path.Last == m_screen.InternalObject)
                    {

                        isSelect = true;
                        break;
                    }
                }

                if (isSelect)
                {
                    // The Contains check keeps the same highlight state from being pushed twice
                    // when the selection changes again.
                    if (!m_geometryNode.StateStack.Contains(m_highlightState))
                    {
                        m_geometryNode.StateStack.Push(m_highlightState);
                    }
                }
                else
                {
                    // remove the state from the visual node
                    if (m_geometryNode.StateStack.Contains(m_highlightState))
                    {
                        m_geometryNode.StateStack.Remove(m_highlightState);
                    }
                }
            }
        }

        public bool SetTexture(string filename)
        {
            // The texture manager returns -1 for a texture it can't provide.
            m_textureName = Singleton<TextureManager>.Instance.GetTextureName(filename);
            if (m_textureName == -1)
            {
                return false;
            }
            return true;
        }

        private void DrawTargetRadius()
        {
            // A negative radius turns the sphere off.
            float targetRadius = m_screen.TriggerRadius;
            if (targetRadius < 0)
            {
                return;
            }

            string currentModeName = LevelEditorApplication.Plugins.GetPlugin<SceneEditor.Modes.SceneEditorModePlugin>().CurrentMode.Name;
            // The sphere is hidden while the editor mode named "Audio Mode" is active.
            if (currentModeName == "Audio Mode")
            {
                return;
            }

            // The colour is a translucent light blue with alpha 0.2, drawn as a solid sphere with
            // 12 slices and 12 stacks.
            Vec4F colour = new Vec4F(0.5f, 0.5f, 1.0f, 0.2f);
            Gl.glColor4d(colour[0], colour[1], colour[2], colour[3]);
            Util3D.DrawSphere(targetRadius, 12, 12, Util3D.RenderStyle.Solid);
        }

        private RectangleRegion m_region;
        private IRenderableNode m_node;
        private Vec4F m_wireframeColor = new Vec4F(1, 1, 1, 1);
        private Vec4F m_solidColor = new Vec4F(1, 0, 1, 1);

        private readonly Vec4F m_validQuadColour = new Vec4F(1, 1, 1, 1);
        private readonly Vec4F m_invalidQuadColour = new Vec4F(0.8f, 0.2f, 0.2f, 1);

        /// <summary>
        /// This object's own state. Traverse reads it through the RenderState property to decide on
        /// the extra wire pass.
        /// </summary>
        protected RenderState m_renderState = new RenderState();
        /// <summary>
        /// -1 means no texture is loaded.
        /// </summary>
        protected int m_textureName = -1;

        //IBoundable
        private IBoundable m_boundable;
        private VideoScreen m_screen;
        private Pridaren.Dom.Rendering.Scene m_scene;
        private DesignView m_designView;

        /// <summary>
        /// Set by SearchNode, and null until a node with the screen's material is found.
        /// </summary>
        private SceneNode m_geometryNode;

        /// <summary>
        /// Pushed onto and removed from m_geometryNode's state stack as the selection changes.
        /// </summary>
        private RenderState m_highlightState = new RenderState();

        #region IBoundable Members

        /// <summary>
        /// The binding calls are passed straight to the game object's own IBoundable.
        /// </summary>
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
        /// In geometry mode the result is the union of the bounds of the found node's IBoundable
        /// render objects, or an empty box if no node was found. Otherwise each point's float array
        /// extends the box, and the box is then moved from local space by the node transform.
        /// </summary>
        public Box CalculateBoundingBox()
        {
            Box boundingBox = new Box();

            if (m_screen.ApplyToGeometry)
            {
                if (m_geometryNode != null)
                {
                    foreach (RenderObject obj in m_geometryNode.RenderObjects)
                    {
                        if (obj.Is<IBoundable>())
                        {
                            boundingBox.Extend(obj.As<IBoundable>().BoundingBox);
                        }
                    }
                }
            }
            else
            {
                IList<DomObject> points = this.GetPoints();
                foreach (DomObject point in points)
                {
                    float[] data = point.Value as float[];
                    boundingBox.Extend(data);
                }
            }

            if (!m_screen.ApplyToGeometry)
            {
                boundingBox.Transform(this.As<IRenderableNode>().Transform);
            }
      
            return boundingBox;
        }

        public void UnbindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }

        #endregion

        #region IVisible Members

        /// <summary>
        /// Render returns without drawing when this is false.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_boundable.Visible;
            }
            set
            {
                m_boundable.Visible = value;
            }
        }

        #endregion

        #region IRenderable Members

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

        public Belravel.Atf.Rendering.RenderState RenderState
        {
            get { return m_renderState; }
        }

        #endregion
    }
}
