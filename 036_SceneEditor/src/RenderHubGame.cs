/*
 * Draws a flat placeholder for a hub game object in the scene editor and picks its shape from a
 * "gameType" annotation on the DOM type. CanAttach reads that annotation into GameType and, for
 * arcade games, sets up interfaces on the screen and trigger children. Traverse then queues up to
 * two draw passes, and Render later draws the shape with immediate-mode OpenGL under the node's
 * top matrix. CalculateBoundingBox builds a local box from the same size constants plus child
 * regions, then moves it into world space with the node transform. Bounding box and visibility are
 * held by the IGameObject-backed boundable obtained in CanAttach, so CanAttach must run before
 * those members are used.
 */
namespace SceneEditor
{
    using Belravel.Atf;
    using Belravel.Atf.Rendering;
    using Belravel.Atf.VectorMath;
    using Pridaren.Dom;
    using Pridaren.Dom.Internal;
    using Pridaren.Dom.Rendering;
    using Pridaren.Games.Editors;
    using Pridaren.Games.Viewers;
    using Tao.OpenGl;

    /// <summary>
    /// RenderObject for bowling game</summary>
    public class RenderHubGame : RenderObject, IBoundable, Pridaren.Dom.Editors.IVisible
    {
        #region Private Types
        /// <summary>
        /// Half extents in scene units. The lane spans x = ±0.5334 and runs from z = 0 to 2 × 9.144
        /// = 18.288, so it is not centred on the origin along z.
        /// </summary>
        private const float ms_kBowlingHalfLength = 9.144f;
        private const float ms_kBowlingHalfWidth = 0.5334f;
        /// <summary>
        /// Pool table half extents and height. The table box runs from the top surface at y = 0
        /// down to y = −0.831.
        /// </summary>
        private const float ms_kPoolHalfWidth = 0.635f;
        private const float ms_kPoolHalfLength = 1.27f;
        private const float ms_kPoolHeight = 0.831f;
        /// <summary>
        /// Chess and draughts boards are flat, so their bounding box has zero height.
        /// </summary>
        private const float ms_kChessHeight = 0.0f;
        /// <summary>
        /// Evaluates to 0.313, so the board spans 0.626 on each side in x and z.
        /// </summary>
        private const float ms_kChessHalfWidth = 2.0f * 0.15f + 0.013f; // Assuming each square is 30 cm diagonal, adding some space at each end of the board
        #endregion

        #region Public Methods

        /// <summary>
        /// Evaluate if it is valid to create the interface from the domObject passed in</summary>
        /// <param name="domObject">Dom object to evaluate</param>
        /// <returns>True if the requested interface can be create with the given dom
        /// object, false if it cannot</returns>
        protected override bool CanAttach(DomObject domObject)
        {
            // Caches the renderable node whose Transform later maps the local bounding box to
            // world space, and removes scale from its transformation types.
            m_node = As<IRenderableNode>();            
            m_node.TransformationType &= ~Belravel.Atf.Rendering.TransformationTypes.Scale;
            // The boundable backs BoundingBox, Visible and the Bind/Unbind methods, and each of
            // them dereferences it.
            m_boundable = As<IGameObject>() as IBoundable;
            // Render and CalculateBoundingBox both switch on this string. A missing or unlisted
            // value means nothing is drawn and the box holds at most the trigger region.
            GameType = ((DomAnnotated)domObject.Type).FindAnnotation("sceneeditor", "gameType");

            // An arcade game needs both a screen child and a trigger child, and if either is
            // absent the object does not attach. Each child gets a renderable node interface.
            if (GameType == "Arcade")
            {
                domObject.CreateInterface<ArcadeGame>();
                DomObject screen = InternalObject.GetChild("screen");
                if (screen == null)
                    return false;
                screen.CreateInterface<IRenderableNode>();
                DomObject trigger = InternalObject.GetChild("trigger");
                if (trigger == null)
                    return false;
                trigger.CreateInterface<IRenderableNode>();

                if (InternalObject.CanCreateInterface<ArcadeGame>())
                {
                    // A screen texture child is optional; when present it is handed to the
                    // ArcadeGame interface.
                    DomObject image = InternalObject.GetChild("screen_texture");

                    if (image != null)
                    {
                        ArcadeGame g = InternalObject.CreateInterface<ArcadeGame>();
                        g.assignTexture(image);
                    }
                }
            }


            // Every game type other than Arcade attaches here without further checks.
            return true;

        }

        /// <summary>
        /// Traverse the node</summary>
        /// <param name="graphPath">Graph traversal path to this node</param>
        /// <param name="renderAction">Render action</param>
        /// <param name="camera">Camera</param>
        /// <param name="traverseList">Traverse list</param>
        /// <returns>Traverse state</returns>
        public override TraverseState Traverse(
            System.Collections.Generic.Stack<SceneNode> graphPath,
            IRenderAction renderAction,
            Camera camera,
            System.Collections.Generic.ICollection<TraverseNode> traverseList)
        {
            // Builds one traverse node per pass, each from a new RenderState made from the
            // incoming state. For example, with Smooth | Wireframe | Textured the shaded node
            // keeps Smooth | Textured and the wireframe node keeps only Wireframe.
            RenderState renderState = renderAction.RenderState;
            bool shaded = (renderState.RenderMode & RenderMode.Smooth) != 0;
            bool wireFrame = (renderState.RenderMode & RenderMode.Wireframe) != 0;
            bool shadedAndWireframe = (RenderState.RenderMode & RenderMode.Smooth) != 0 && (RenderState.RenderMode & RenderMode.Wireframe) != 0;
            bool wireFrameOnly = (RenderState.RenderMode & RenderMode.Smooth) == 0 && (RenderState.RenderMode & RenderMode.Wireframe) != 0;

            // shaded drawing pass
            if (shaded)
            {
                RenderState shadedDrawState = new RenderState(renderState);

                // Material colors
                shadedDrawState.RenderMode &= ~(RenderMode.Wireframe | RenderMode.SolidColor | RenderMode.Alpha);
                if ((RenderState.RenderMode & RenderMode.Lit) == 0)
                    shadedDrawState.RenderMode &= ~RenderMode.Lit;
                shadedDrawState.SolidColor = m_solidColor;

                // Each queued node carries the box currently stored on the boundable as its
                // world-space bounding box.
                TraverseNode traverseNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, shadedDrawState);
                traverseNode.WorldSpaceBoundingBox = BoundingBox;

                traverseList.Add(traverseNode);
            }

            // wireframe or Blended drawing pass
            if (wireFrame || shadedAndWireframe || wireFrameOnly)
            {
                RenderState wireframeDrawState = new RenderState(renderState);
                // Strips shading, lighting, texturing and fill colour so that this pass draws only
                // edges.
                wireframeDrawState.RenderMode &= ~(RenderMode.Smooth | RenderMode.SolidColor | RenderMode.Lit | RenderMode.Textured | RenderMode.WireframeColor);
                if (!wireFrame)
                {
                    wireframeDrawState.RenderMode |= RenderMode.Alpha | RenderMode.Wireframe;
                    wireframeDrawState.WireframeColor = m_wireframeColor;
                }

                TraverseNode traverseNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, wireframeDrawState);
                traverseNode.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(traverseNode);               
            }

            return renderAction.TraverseState;
        }

        /// <summary>
        /// See <see cref="RenderCircleRegion.Render"/> for more details</summary>
        /// <param name="graphPath">Graph traversal path to this node</param>
        /// <param name="state">Render state</param>
        /// <param name="action">Render action</param>
        /// <param name="camera">Camera</param>
        protected unsafe override void Render(
            SceneNode[] graphPath,
            RenderState state,
            IRenderAction action,
            Camera camera)
        {
            // Hidden objects draw nothing, and visibility is read from the boundable. Game types
            // not listed below, including a null GameType, also draw nothing; Chess and Draughts
            // share one board shape.
            if (!Visible)
                return;
            switch (GameType)
            {
                case "Bowling":
                    RenderBowlingGame(graphPath, state, action, camera);
                    break;
                case "Pool":
                    RenderPoolGame(graphPath, state, action, camera);
                    break;
                case "Arcade":
                    RenderArcadeGame(graphPath, state, action, camera);
                    break;
                case "Chess":
                case "Draughts":
                    RenderChessGame(graphPath, state, action, camera);
                    break;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Draws the lane as one quad in the y = 0 plane. The push, multiply by the action's top
        /// matrix, and pop leave the OpenGL modelview matrix unchanged for the next object drawn.
        /// </summary>
        private unsafe void RenderBowlingGame(
            SceneNode[] graphPath,
            RenderState state,
            IRenderAction action,
            Camera camera)
        {
            Matrix4F top = action.TopMatrix;
            Gl.glPushMatrix();
            Gl.glMultMatrixf(top.ToArray());

            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex3f(-ms_kBowlingHalfWidth, 0, 0);
            Gl.glVertex3f(-ms_kBowlingHalfWidth, 0, ms_kBowlingHalfLength * 2);
            Gl.glVertex3f(ms_kBowlingHalfWidth, 0, ms_kBowlingHalfLength * 2);
            Gl.glVertex3f(ms_kBowlingHalfWidth, 0, 0);
            Gl.glEnd();

            Gl.glPopMatrix();
        }

        /// <summary>
        /// Draws the table as six quads: the top at y = 0, the x = −0.635 side, the bottom at y =
        /// −0.831, the x = +0.635 side, then the z = +1.27 and z = −1.27 ends. Together they form a
        /// closed box 1.27 wide and 2.54 long.
        /// </summary>
        private unsafe void RenderPoolGame(
            SceneNode[] graphPath,
            RenderState state,
            IRenderAction action,
            Camera camera)
        {
            Matrix4F top = action.TopMatrix;
            Gl.glPushMatrix();
            Gl.glMultMatrixf(top.ToArray());
            // let's construct polygon
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex3f(-ms_kPoolHalfWidth, 0, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, 0, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, 0, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, 0, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, 0, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, 0, ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, -ms_kPoolHeight, ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, -ms_kPoolHeight, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, -ms_kPoolHeight, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, 0, -ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, 0, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, -ms_kPoolHeight, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, 0, ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, 0, ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, -ms_kPoolHeight, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, -ms_kPoolHeight, ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, 0, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, 0, -ms_kPoolHalfLength);
            Gl.glVertex3f(-ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength);
            Gl.glVertex3f(ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength);
            Gl.glEnd();
            Gl.glPopMatrix();
        }

        private unsafe void RenderArcadeGame(
            SceneNode[] graphPath,
            RenderState state,
            IRenderAction action,
            Camera camera)
        {
        }

        /// <summary>
        /// Draws a square board 0.626 across, centred on the origin in the y = 0 plane, with the
        /// same push, multiply and pop around it as the other shapes.
        /// </summary>
        private unsafe void RenderChessGame(
            SceneNode[] graphPath,
            RenderState state,
            IRenderAction action,
            Camera camera)
        {
            Matrix4F top = action.TopMatrix;
            Gl.glPushMatrix();
            Gl.glMultMatrixf(top.ToArray());

            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex3f(-ms_kChessHalfWidth, 0, -ms_kChessHalfWidth);
            Gl.glVertex3f(-ms_kChessHalfWidth, 0, ms_kChessHalfWidth);
            Gl.glVertex3f(ms_kChessHalfWidth, 0, ms_kChessHalfWidth);
            Gl.glVertex3f(ms_kChessHalfWidth, 0, -ms_kChessHalfWidth);
            Gl.glEnd();

            Gl.glPopMatrix();
        }  

        /// <summary>
        /// Calculates the bounding box</summary>
        /// <returns>BoundigBox</returns>
        public Box CalculateBoundingBox()
        {
            // The box starts empty and grows by each part in local space, and the transform is
            // applied once at the end. When a trigger child exists, its circle region is included
            // for every game type.
            Box bbox = new Box();

            DomObject trigger = InternalObject.GetChild(HubGame.TriggerElement);
            if (trigger != null)
                bbox.Extend(trigger.CreateInterface<RenderCircleRegion>().CalculateBoundingBox());

            switch (GameType)
            {
                case "Bowling":
                    // The bowling box spans ±0.5 in y around the lane plane and z from 0 to
                    // 18.288, which matches the drawn quad.
                    bbox.Extend(new Box(new Vec3F(-ms_kBowlingHalfWidth, -0.5f, 0), 
                        new Vec3F(ms_kBowlingHalfWidth, 0.5f, ms_kBowlingHalfLength * 2)));
                    // Each seat child that yields a display proxy adds that proxy's calculated
                    // box; seats without one are skipped.
                    var seats = new System.Collections.Generic.List<DomObject>(InternalObject.GetChildren(BowlingGame.SeatElement));
                    foreach (var seat in seats)
                    {
                        DisplayProxy seatRenderable = seat.CreateInterface<DisplayProxy>();
                        if (seatRenderable != null)
                            bbox.Extend(seatRenderable.CalculateBoundingBox());
                    }
                    break;
                case "Pool":
                    bbox.Extend(new Box(new Vec3F(-ms_kPoolHalfWidth, -ms_kPoolHeight, -ms_kPoolHalfLength),
                        new Vec3F(ms_kPoolHalfWidth, 0, ms_kPoolHalfLength)));
                    break;
                case "Arcade":
                    // Arcade adds the screen rectangle's stored BoundingBox instead of
                    // recalculating it, and adds nothing when no screen child exists.
                    DomObject screen = InternalObject.GetChild(ArcadeGame.ScreenElement);
                    if (screen != null)
                        bbox.Extend(screen.CreateInterface<RenderRectangleRegion>().BoundingBox);
                    break;
                case "Chess":
                case "Draughts":
                    bbox.Extend(new Box(new Vec3F(-ms_kChessHalfWidth, 0, -ms_kChessHalfWidth),
                        new Vec3F(ms_kChessHalfWidth, ms_kChessHeight, ms_kChessHalfWidth)));
                    break;
            }
            // The local box is converted to world space by the node transform.
            bbox.Transform(m_node.Transform);
            return bbox;
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Gets and sets the bounding box at this node</summary>
        /// <value>Bounding box</value>
        public Box BoundingBox
        {
            get              
            {
                // Reading does not call CalculateBoundingBox; it returns whatever box was last
                // stored on the boundable.
                return m_boundable.BoundingBox;
            }
            set
            {
                m_boundable.BoundingBox = value;
            }
        }
        /// <summary>
        /// Bind the bounding box to be evaluated for this game</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void BindBoundingBox(System.Collections.Generic.IList<DomObject> constraint)
        {
            // Bind, Unbind and BindInputDataSet all pass their list to the boundable unchanged.
            m_boundable.BindBoundingBox(constraint);
        }

        /// <summary>
        /// Unbind the bounding box to be evaluated for this game</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void UnbindBoundingBox(System.Collections.Generic.IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }

        /// <summary>
        /// Bind the input data set</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void BindInputDataSet(System.Collections.Generic.IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        #endregion

        #region IVisible Members

        public bool Visible
        {
            get
            {
                // Visibility lives on the boundable, which must also implement IVisible or this
                // cast throws.
                return ((Pridaren.Dom.Editors.IVisible)m_boundable).Visible;
            }
            set
            {
                ((Pridaren.Dom.Editors.IVisible)m_boundable).Visible = value;
            }
        }
        #endregion
        #region Private members
        /// <summary>
        /// Opaque white is used for the wireframe pass, and the solid colour below is white at half
        /// alpha.
        /// </summary>
        private Vec4F m_wireframeColor = new Vec4F(1, 1, 1, 1);
        private Vec4F m_solidColor = new Vec4F(1, 1, 1, 0.5f);
        /// <summary>
        /// Default-constructed and exposed read-only through RenderState.
        /// </summary>
        protected RenderState m_renderState = new RenderState();
        /// <summary>
        /// Set by CanAttach from the type annotation and settable through GameType.
        /// </summary>
        private string m_gameType;
        private IBoundable m_boundable;
        /// <summary>
        /// Its Transform converts the local bounding box to world space.
        /// </summary>
        private IRenderableNode m_node;
        #endregion

        #region Public Mumbers

        /// <summary>
        /// Gets the render state</summary>
        public RenderState RenderState
        {
            get { return m_renderState; }
        }

        /// <summary>
        /// Get or set the wire-frame color</summary>
        public Vec4F WireframeColor
        {
            get { return m_wireframeColor; }
            set { m_wireframeColor = value; }
        }

        /// <summary>
        /// Get or set the solid model color</summary>
        public Vec4F SolidColor
        {
            get { return m_solidColor; }
            set { m_solidColor = value; }
        }

        public string GameType
        {
            get { return m_gameType; }
            set { m_gameType = value; }
        }
        #endregion
    }
}
