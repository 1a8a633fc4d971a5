/*
 * Renders point sounds as translucent shapes drawn over the scene. On attach, the adapter picks
 * which transformations the node allows, builds a shape list from the DOM type's schema
 * annotations (plus two falloff spheres for a plain point sound) and computes a bounding box.
 * Traverse queues up to two traverse nodes per frame, one for a solid pass and one for a wireframe
 * pass. Render draws every shape with depth testing off and the node's scale cancelled. Attribute
 * changes are forwarded to each shape before the box is rebuilt; bounds and visibility are held by
 * the game object's IBoundable, to which this class delegates.
 */
using System;
using System.Collections.Generic;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Rendering;
using Tao.OpenGl;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using System.Collections;
using System.Xml;

namespace SceneEditor.Sound
{
    class RenderPointSound : RenderObject, IBoundable, IVisible
    {
        /// <summary>
        /// Colours for the extra passes. m_solidColor fills the solid pass; m_wireframeColor is
        /// applied only when the wire pass is forced by the object's own render state.
        /// </summary>
        Vec4F m_wireframeColor = new Vec4F(1.0f, 1.0f, 1.0f, .5f);
        Vec4F m_solidColor = new Vec4F(1.0f, 1.0f, 1.0f, .5f);
        protected RenderState m_renderState = new RenderState();
        IRenderableNode m_node;
        IBoundable m_boundable;
        List<ISoundRenderShape> m_shapeList = new List<ISoundRenderShape>();
        private float m_radius;
        private string m_attributeName;

        protected override bool CanAttach(DomObject domObject)
        {
            // Fetched first because every branch below edits its TransformationType flags.
            m_node = As<IRenderableNode>();
            // A plain point sound loses only scale, so its spheres keep their true radii. The
            // shaped types also lose rotation, and take their bounds from their emitter below.
            if (domObject.Type == PointSound.Type)
            {
                m_node.TransformationType &= ~TransformationTypes.Scale; //no scaling of sound spheres with compensation
                domObject.CreateInterface<PointSound>().VisibleInMode = "Audio Mode";
            }
            else
                if (domObject.Type == SpherePointSound.Type ||
                        domObject.Type == CubePointSound.Type ||
                        domObject.Type == ConePointSound.Type ||
                        domObject.Type == CylinderPointSound.Type)
            {
                m_node.TransformationType &= ~TransformationTypes.Scale; //no scaling of sound spheres with compensation
                m_node.TransformationType &= ~TransformationTypes.RotatePivot;
                m_node.TransformationType &= ~TransformationTypes.Rotation;

                domObject.CreateInterface<PointSound>().VisibleInMode = "Audio Mode";
            }
            else if (InternalObject.Parent.Type != VideoScreen.Type && InternalObject.Parent.Type != ClubBulletinScreen.Type)
            {
                m_node.TransformationType = TransformationTypes.None;
            }
            else
            {
                m_node.TransformationType = TransformationTypes.UniformScale | TransformationTypes.Translation;
            }
            
            // BoundingBox, Visible and the Bind and Unbind methods all pass through this
            // reference.
            m_boundable = this.As<IGameObject>() as IBoundable;

            #region Create the shape wireframe
            // Each annotation element on the type may add one shape; annotations with other names
            // fall through the switch without effect.
            foreach (XmlElement ann in ((Pridaren.Dom.Internal.DomAnnotated)domObject.Type).Annotation)
            {
                CreateShapeFromAnnotation(ann, domObject);
            }

            // A plain point sound also gets two red spheres sized by its falloff attributes. The
            // start sphere is drawn more opaque (alpha .35) than the end sphere (.15), and both
            // come after any annotation shapes.
            if (domObject.Type == PointSound.Type)
            {               
                m_shapeList.Add(new RenderableSphere("falloff_start",(float)domObject.GetAttribute("falloff_start"), 
                                                                            new Vec4F(1.0f, 0.0f, 0.0f, .35f)));
                m_shapeList.Add(new RenderableSphere("falloff_end",(float)domObject.GetAttribute("falloff_end"), 
                                                                            new Vec4F(1.0f, 0.0f, 0.0f, .15f)));
                
            }
            #endregion

            // Computed last, since CalculateBoundingBox extends over m_shapeList and needs m_node
            // to be set.
            BoundingBox = CalculateBoundingBox();
            return true;
        }
        /// <summary>
        /// Creates a wireframe shape from the schema annotation.
        /// </summary>
        /// <param name="annotation">The annotation object</param>
        private void CreateShapeFromAnnotation(XmlElement annotation, DomObject domObject)
        {
            switch (annotation.Name)
            {
                // For spheres, the attribute name is stored in the AttributeName property and the
                // radius is read only after the loop, so radius_attribute must be present and name
                // a float attribute. Without a colour, the sphere is opaque black; a three-part
                // colour such as 1 0 0 leaves alpha at 1, giving (1, 0, 0, 1).
                case "sceneeditor.sound.rendersphere":
                    float radius = 0.0f;
                    Vec4F colour = new Vec4F(0.0f, 0.0f, 0.0f, 1.0f);
                    foreach (XmlAttribute a in annotation.Attributes)
                    {
                        switch (a.Name)
                        {
                            case "radius_attribute":
                                AttributeName = a.Value;
                                break;
                            case "colour":
                                string s = a.Value;
                                string[] split = s.Split(new char[] { ' ' });
                                // Splitting on single spaces means a doubled space adds an empty
                                // part. For example, 1 0 0 typed with two spaces after the 1
                                // counts as four parts and is accepted, and the empty part lands
                                // in Y.
                                if (split.Length != 4 && split.Length != 3)
                                    throw new System.Exception();

                                for (int i = 0; i < split.Length; i++)
                                {
                                    float value;
                                    // A part that fails to parse becomes 0, because TryParse sets
                                    // its out value to 0 on failure.
                                    float.TryParse(split[i], out value);
                                    colour[i] = value;
                                }
                                break;
                        }
                    }
                    radius = (float)domObject.GetAttribute(AttributeName);
                    m_shapeList.Add(new RenderableSphere(AttributeName, radius, colour));
                    break;
                // Extents are read as soon as each extent attribute is met. An axis whose
                // attribute is missing keeps extent 0 and a null attribute name, so no change
                // event updates it.
                case "sceneeditor.sound.rendercube":
                    float[] extents = new float[3];
                    string[] extentNames = new string[3];
                    Vec4F cubeColour = new Vec4F();
                    foreach (XmlAttribute a in annotation.Attributes)
                    {
                        switch (a.Name)
                        {
                            case "extent_x":
                                extentNames[0] = a.Value.ToString();
                                extents[0] = (float)domObject.GetAttribute(a.Value);
                                break;
                            case "extent_y":
                                extentNames[1] = a.Value.ToString();
                                extents[1] = (float)domObject.GetAttribute(a.Value);
                                break;
                            case "extent_z":
                                extentNames[2] = a.Value.ToString();
                                extents[2] = (float)domObject.GetAttribute(a.Value);
                                break;
                            case "colour":
                                cubeColour = ParseColour(a);
                                break;
                        }
                    }
                    m_shapeList.Add(new RenderableCube(extentNames[0],extents[0], extentNames[1],
                                                extents[1], extentNames[2],extents[2], cubeColour));
                    break;
                // Length and angle start at 1 with empty attribute names, so a missing
                // length_attribute or angle_attribute leaves a fixed 1 that no attribute change
                // can reach.
                case "sceneeditor.sound.rendercone":
                    string lengthName = "";
                    string angleName = "";
                    float length = 1.0f;
                    float angle = 1.0f;
                    Vec4F coneColour = new Vec4F();
                    foreach (XmlAttribute a in annotation.Attributes)
                    {
                        switch (a.Name)
                        {
                            case "length_attribute":
                                lengthName = a.Value.ToString();
                                length = (float)domObject.GetAttribute(a.Value);
                                
                                break;
                            case "angle_attribute":
                                angleName = a.Value.ToString();
                                angle = (float)domObject.GetAttribute(a.Value);
                                break;
                            case "colour":
                                coneColour = ParseColour(a);
                                break;
                        }
                    }
                    m_shapeList.Add(new RenderableCone(lengthName, length, angleName, angle, coneColour));
                    break;
                // Same scheme as the cone: height and radius stay at 1 until their attributes are
                // found.
                case "sceneeditor.sound.rendercylinder":
                    string heightName = "";
                    string radiusName = "";
                    float height = 1.0f;
                    float cylinderRadius = 1.0f;
                    Vec4F cylinderColour = new Vec4F();
                    foreach (XmlAttribute a in annotation.Attributes)
                    {
                        switch (a.Name)
                        {
                            case "height_attribute":
                                heightName = a.Value.ToString();
                                height = (float)domObject.GetAttribute(a.Value);
                                break;
                            case "radius_attribute":
                                radiusName = a.Value.ToString();
                                cylinderRadius = (float)domObject.GetAttribute(a.Value);
                                break;
                            case "colour":
                                cylinderColour = ParseColour(a);
                                break;
                        }
                    }
                    m_shapeList.Add(new RenderableCylinder(heightName, height, radiusName, cylinderRadius, cylinderColour));
                    break;
            }
        }

        /// <summary>
        /// Parses a white-space seperated string into a Vec4F colour. Throws if the string is not
        /// exactly 3 or 4 floats.
        /// </summary>
        /// <param name="attribute">The attribute to parse</param>
        /// <returns>A colour</returns>
        private Vec4F ParseColour(XmlAttribute attribute)
        {
            Vec4F colour = new Vec4F();

            String s = attribute.Value;
            string[] split = s.Split(new char[] { ' ' });
            // Four parts fill X, Y, Z and W; three parts fill X, Y and Z and leave W as new
            // Vec4F() set it.
            if (split.Length != 4 && split.Length != 3)
                throw new System.Exception();

            for (int i = 0; i < split.Length; i++)
            {
                float value;
                float.TryParse(split[i], out value);
                colour[i] = value;
            }
            return colour;
        }

        /// <summary>
        /// Queues render work instead of drawing. A solid node is added when the action's mode has
        /// Solid, and a wire node when the action's mode has Wireframe or this object's own
        /// RenderState has Wireframe. With an action mode of Solid | Wireframe, both nodes are
        /// added. Each node copies the action's state and carries the same world bounding box, and
        /// the action's TraverseState is returned unchanged.
        /// </summary>
        public override TraverseState Traverse(Stack<SceneNode> graphPath, IRenderAction renderAction, Camera camera, ICollection<TraverseNode> traverseList)
        {
            RenderState rs = renderAction.RenderState;
            bool renderSolid = ((rs.RenderMode & RenderMode.Solid) != RenderMode.None);
            bool renderWireframe = ((rs.RenderMode & RenderMode.Wireframe) != RenderMode.None);

            // These two flags read this object's own m_renderState, unlike the two above, which
            // read the action's state.
            bool renderFlat = (RenderState.RenderMode & RenderMode.Solid) != RenderMode.None
                && (RenderState.RenderMode & RenderMode.Wireframe) != RenderMode.None;

            bool renderShadedWireframe = (RenderState.RenderMode & RenderMode.Solid) == RenderMode.None
                && (RenderState.RenderMode & RenderMode.Wireframe) != RenderMode.None;

            if (renderSolid)
            {
                RenderState solidRs = new RenderState(rs);
                solidRs.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Smooth | RenderMode.Alpha);
                // Lighting survives only if both the action's state and this object's own state
                // have Lit.
                if ((RenderState.RenderMode & RenderMode.Lit) == RenderMode.None)
                {
                    solidRs.RenderMode &= ~RenderMode.Lit;
                }
                solidRs.RenderMode |= RenderMode.SolidColor | RenderMode.WireframeColor;
                solidRs.SolidColor = m_solidColor;
                TraverseNode node = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, solidRs);
                node.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(node);
            }

            if (renderWireframe || renderFlat || renderShadedWireframe)
            {
                RenderState wireRs = new RenderState(rs);
                wireRs.RenderMode &= ~(RenderMode.Solid | RenderMode.Smooth | RenderMode.Lit | RenderMode.Textured | RenderMode.SolidColor);
                // When the action did not ask for wireframe, this pass exists because of the
                // object's own state, so it is switched to translucent wireframe in
                // m_wireframeColor.
                if (!renderWireframe)
                {
                    wireRs.RenderMode |= RenderMode.Wireframe | RenderMode.Alpha;
                    wireRs.WireframeColor = m_wireframeColor;
                }
                TraverseNode node = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, wireRs);
                node.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(node);
            }

            return renderAction.TraverseState;
        }


        protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera)
        {
            // Render makes its own visibility and mode checks, so a hidden object, or one assigned
            // to another editor mode, draws nothing even if queued.
            if (!Visible) //just a manual check for visibility
                return;

            IVisibleInMode visInt = this.As<IVisibleInMode>();
            // Objects without IVisibleInMode draw in every mode. Others draw only while the mode
            // plugin's current mode name equals VisibleInMode, such as the Audio Mode assigned in
            // CanAttach.
            if (visInt != null && visInt.VisibleInMode != LevelEditorApplication.Plugins.GetPlugin<SceneEditor.Modes.SceneEditorModePlugin>().CurrentMode.Name)
                return;

            // The prior depth-test state is recorded so that it is re-enabled only if it was on
            // before.
            int d = Gl.glIsEnabled(Gl.GL_DEPTH_TEST);
            
            if (d == Gl.GL_TRUE) //turn off depth test, gives the effect that the lines are drawn on top of anything else
                Gl.glDisable(Gl.GL_DEPTH_TEST);

            Matrix4F projMatrix = action.TopMatrix; //this seems to be the way to get at the current shape object
            Vec3F scale = projMatrix.GetScale();
            Matrix4F compensator = new Matrix4F();
            // For example, a node scaled (2, 2, 4) gives a compensator of (0.5, 0.5, 0.25), so a
            // sphere of radius 10 still draws with radius 10. Rotation and translation from the
            // matrix remain.
            compensator.Scale(new Vec3F(1.0f / scale.X, 1.0f / scale.Y, 1.0f / scale.Z)); //i need to pre-scale because new scales will be introduced during render
            projMatrix = compensator * projMatrix; //the multiplication order is important
            
            // The push and pop pair keeps the compensated matrix from carrying over into later
            // draws.
            Gl.glPushMatrix();
            Gl.glMultMatrixf(projMatrix.ToArray());
            foreach (ISoundRenderShape shape in m_shapeList)
            {
                shape.Render();
            }
            Gl.glPopMatrix();

            if (d == Gl.GL_TRUE) 
                Gl.glEnable(Gl.GL_DEPTH_TEST);
                
        }
        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            // Every shape sees every change and ignores attribute names it is not bound to. The
            // box is rebuilt after each change even when no shape changed.
            foreach (ISoundRenderShape shape in m_shapeList)
                shape.OnAttributeChanged(e);

            BoundingBox = CalculateBoundingBox();
            base.OnAttributeChanged(e);
            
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
        /// Calculate the bounding box in world space. This will cover the extents of it's shape form, and any child sound emitter
        /// All bounding boxes are found in local space, and then the transform is used to bring it all up to world space
        /// </summary>
        /// <returns>The bounding box</returns>
        public Box CalculateBoundingBox()
        {
            // Starts empty. For the four shaped sound types, it first extends over the box of the
            // child named emitter, got by calling this same method on that child's
            // RenderPointSound adapter, which has already transformed it by the child's node. The
            // shapes' local boxes are then added, and the whole box is transformed by this node's
            // transform.
            Box boundingBox = new Box();

            //first of all, extend the boundingbox to include any child emitter
            if(InternalObject.Type == SpherePointSound.Type ||
                    InternalObject.Type == CubePointSound.Type ||
                    InternalObject.Type == ConePointSound.Type ||
                    InternalObject.Type == CylinderPointSound.Type)
            {
                DomObject child = InternalObject.GetChild("emitter");
                if (child != null)
                {
                    RenderPointSound emitterRenderInterface = child.CreateInterface<RenderPointSound>();
                    boundingBox.Extend(emitterRenderInterface.CalculateBoundingBox());
                }
            }
            foreach (ISoundRenderShape shape in ShapeList)
            {
                boundingBox.Extend(shape.GetBoundingBox());
            }
            boundingBox.Transform(m_node.Transform);

            return boundingBox;
        }

        public void UnbindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }

        /// <summary>
        /// Visibility is stored on m_boundable; the cast expects that object to implement IVisible
        /// as well.
        /// </summary>
        public bool Visible
        {
            get { return ((IVisible)m_boundable).Visible; }
            set { ((IVisible)m_boundable).Visible = value; }
        }

        /// <summary>
        /// Shapes added to this list from outside are drawn, sent attribute changes and included in
        /// the bounds, like the built-in ones.
        /// </summary>
        public List<ISoundRenderShape> ShapeList { get { return m_shapeList; } }

        /// <summary>
        /// Default radius
        /// </summary>
        public float Radius { get { return m_radius; } set { m_radius = value; } }

        /// <summary>
        /// Attribute name
        /// </summary>
        public string AttributeName { get { return m_attributeName; } set { m_attributeName = value; } }

        /// <summary>
        /// Read by Traverse for every solid node, so a new value shows on the next solid pass.
        /// </summary>
        public Vec4F SolidColor { get { return m_solidColor; } set { m_solidColor = value; } }

        /// <summary>
        /// This object's own state, separate from the action's; Traverse consults it for the forced
        /// wireframe pass and for lighting.
        /// </summary>
        public RenderState RenderState { get { return m_renderState; } }
    }
}
