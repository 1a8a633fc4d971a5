using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.Dom;
using Belravel.Atf.Rendering.Controls;
using Belravel.Atf.Rendering.OpenGL;

using Pridaren.Games.Viewers;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Editors.Commands;
using Pridaren.Dom;
using Pridaren.Dom.Editors;

using SceneEditor.Graphics;

namespace SceneEditor.Graphics
{
    /// <summary>
    /// Base for manipulators that show one translator control per named point of the selected
    /// object, keyed by point name. Subclasses decide what a drag changes, how positions are saved
    /// and how the change is recorded for undo.
    /// </summary>
    public abstract class PointManipulator : RenderObject, IRenderPick, IEditorManipulator
    {
        #region Protected Overriden Methods

        protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera)
        {
            // Render controls
            foreach (string pointName in m_translatorControls.Keys)
            {
                Vec3F point = m_boundObject.GetPointPosition(pointName);
                // Each control is placed at its own point, so all points of the bound object get a
                // handle drawn in the same frame.
                Matrix4F translationMatrix = CalcTranslationMatrix(action.TopMatrix, point);
                m_translatorControls[pointName].Render(action, camera, state, translationMatrix);
            }
        }

        /// <summary>
        /// Override to prevent manipulator from being affected by parents other transforms
        /// </summary>
        public override TraverseState Traverse(Stack<SceneNode> graphPath, IRenderAction action, Camera camera, ICollection<TraverseNode> traverseList)
        {
            // Only visibility of the bound node gates traversal; the manipulator's own parent
            // transforms are not applied here.
            IRenderableNode renderable = m_node;
            if (!renderable.Visible)
                return TraverseState.Deny;

            foreach (TranslatorControl c in m_translatorControls.Values)
                c.Traverse(graphPath, action, traverseList);
            return TraverseState.Done;
        }

        /// <summary>
        /// Release owned resources
        /// </summary>
        public override void Release()
        {
            // Drops the editor reference before base release; after this, CalcTranslationMatrix
            // and ProcessCommand cannot run until Bind is called again.
            m_editor = null;
            base.Release();
        }

        #endregion

        #region IRenderPick Interface

        public void PickDispatch(
            SceneNode[] graphPath,
            RenderState state,
            IRenderAction action,
            Camera camera)
        {
            // Must place controls exactly as Render does, or picking would not match what is
            // drawn.
            foreach (string pointName in m_translatorControls.Keys)
            {
                Vec3F point = m_boundObject.GetPointPosition(pointName);
                Matrix4F translationMatrix = CalcTranslationMatrix(action.TopMatrix, point);
                m_translatorControls[pointName].RenderPick(action, camera, state, translationMatrix);
            }
        }
        #endregion

        #region Hit/Drag/Mouse methods

        public void OnHit(HitRecord[] hits, float x, float y, IRenderAction action, Camera camera)
        {
            foreach (string pointName in m_translatorControls.Keys)
            {
                // Only the first hit record is tested, and the first control that claims it wins
                // because of the break.
                if (m_translatorControls[pointName].IsHit(hits[0]))
                {
                    m_selectedPointPosition = m_boundObject.GetPointPosition(pointName);
                    m_selectedPointName = pointName;
                    // Kept so later drags and the return from align mode reuse the transform taken
                    // at hit time instead of recomputing it each move.
                    m_globalTransform = CalcTranslationMatrix(hits[0].Transform, m_selectedPointPosition);
                    m_controlHit = m_translatorControls[m_selectedPointName].OnHit(hits[0], x, y, action, camera, m_globalTransform);

                    // All bits of the snap key must be held; a key combination needs every
                    // modifier down.
                    bool snapToGeometry = (Control.ModifierKeys & m_snapGeometryKey) == m_snapGeometryKey;

                    // Do not do a full save if we are preparing to use align manipulator, this causes the
                    // the position to be saved to take into account translate offset
                    if (!snapToGeometry || !IsSnapToElement(m_controlHit))
                        SavePositions();

                    // Holding the snap key at hit time alone starts align mode, even if the hit
                    // element is an axis.
                    m_aligning = snapToGeometry;
                    break;
                }
            }
        }

        public void OnDrag(HitRecord[] hits, float x, float y, IRenderAction action, Camera camera)
        {
            bool snapToGeometry = (Control.ModifierKeys & m_snapGeometryKey) == m_snapGeometryKey;

            // Align mode starts when the snap key is held and either alignment is already active
            // or the hit was on a face, vertex or edge.
            if ((snapToGeometry && (m_aligning || IsSnapToElement(m_controlHit))))
            {
                m_aligning = true;
                // The last node of the hit path is taken as the scene to intersect against; if it
                // is not a Scene this is null.
                Scene toplevel = hits[0].GraphPath[hits[0].GraphPath.Length - 1] as Scene;
                Ray3F ray = camera.CreateRay(x, y);

                Matrix4F worldToCameraSpace = new Matrix4F(camera.ViewMatrix);
                Matrix4F cameraSpaceToWorld = new Matrix4F();
                // The camera ray and back plane come in camera space and are moved into world
                // space before intersecting scene geometry.
                cameraSpaceToWorld.Invert(worldToCameraSpace);
                ray.Transform(cameraSpaceToWorld);
                Plane3F cameraPlane = camera.Frustum.GetPlane(Frustum.PlaneId.Back);
                cameraSpaceToWorld.Transform(cameraPlane, out cameraPlane);

                //If this is the first iteraition of the loop, then we need to get the current position
                //and make sure that any intersection testing doesn't include the object that we are changing
                //Note: This also means that we are in align mode and require special logic to work around the
                //      normal rendering structure
                Matrix4F worldToParent;

                try
                {
                    // The edited object is hidden while intersecting so the ray does not snap onto
                    // the object being moved. The finally block restores it even if picking
                    // throws.
                    if (snapToGeometry)
                        m_node.Visible = false;

                    Path<DomObject> pathToRoot;
                    pathToRoot = new Path<DomObject>(((IDomObjectInterface)m_node).InternalObject.GetPath());

                    // Count - 2 takes the transform of the node's parent, so the result is in the
                    // space that Translation is expressed in.
                    Matrix4F parent = TransformUtils.CalcPathTransform(pathToRoot, pathToRoot.Count - 2);
                    Vec3F parentSpaceOffset;
                    parent.Transform(m_oldTranslation, out parentSpaceOffset);

                    // Remove the manipulator's position
                    worldToParent = new Matrix4F();
                    worldToParent.Invert(parent);

                    // If we are part way through we are not going to have it as a child, instead we want
                    // to be planar to where the point was clicked
                    Vec3F planarPosition;
                    // Moving the ray origin onto the back plane means intersections are searched
                    // from that plane along the ray.
                    if (ray.IntersectPlane(cameraPlane, out planarPosition))
                        ray.Origin = planarPosition;

                    // Intersect the ray with various types of geometry to support snapping
                    Vec3F intersectionPoint = default(Vec3F);
                    IPickAction pick = m_editor.ActiveControl.PickAction;

                    Camera auxCam = new Camera();
                    auxCam.Init(camera);
                    auxCam.AxisSystem = Matrix4F.Identity;
                    Vec3F pos = ray.ProjectPoint(camera.WorldEye);
                    auxCam.Set (pos, pos + camera.DistanceFromLookAt*ray.Direction, camera.WorldUp);

                    if (snapToGeometry)
                    {
                        bool nodeHit = false;
                        // Assumes the active pick action also implements IRenderAction; otherwise
                        // the cast gives null and this call throws.
                        var traverseList = (pick as IRenderAction).BuildTraverseList(camera, toplevel);

                        if (traverseList.Count > 0)
                        {
                            IntersectAction actionItx = new IntersectAction();
                            Vec3F posTx;
                            Vec3F nrmTx;
                            nodeHit = actionItx.Do(traverseList, ray, out posTx, out nrmTx);
                            if (nodeHit)
                            {
                                // With vertex snapping on, the second out value of the intersect
                                // action is used as the snap point instead of the surface
                                // position.
                                if (m_editor.SnapVertex)
                                    intersectionPoint = nrmTx;
                                else
                                    intersectionPoint = posTx;
                            }
                        }
                            

                        // When nothing is hit, the point stays where it was.
                        if (nodeHit)
                            SetTranslationForNewOrigin(m_node, intersectionPoint, worldToParent);
                    }
                }
                finally
                {
                    if (snapToGeometry)
                        m_node.Visible = true;
                }
            }
            else
            {
                // If the user has released the shift key then stop aligning
                if (m_aligning)
                {
                    // Releasing the snap key mid-drag re-arms the control at the stored hit
                    // transform and saves positions again, so the normal drag continues from the
                    // snapped spot without a jump.
                    m_aligning = false;

                    // Set the translators hit object for dragging in non aligned mode again
                    m_translatorControls[m_selectedPointName].OnHit(hits[0], x, y, action, camera, m_globalTransform);

                    // Save the new position for the manipulator
                    SavePositions();
                }

                // Ensure free form projection is off if we are using it
                m_translatorControls[m_selectedPointName].FreeFormProjection = false;

                // Calculate the move
                Vec3F translation = m_translatorControls[m_selectedPointName].OnDrag(hits[0], x, y, action, camera, m_globalTransform);

                // Apply the move
                TranslateNode(translation);
            }
        }

        public void OnEndDrag(HitRecord[] hits, float x, float y, IRenderAction action, Camera camera)
        {
            // The command is recorded before positions are saved again, so the command captures
            // the start-of-drag values.
            ProcessCommand();

            // Save the new position for the manipulator
            SavePositions();
        }
        #endregion
        #region Public Method members

        /// <summary>
        /// Creates new points for every string in IPointManipulatable ManipulatablePoints array
        /// translating into the 3d world every frame
        /// </summary>
        public void Bind(DomEditor editor)
        {
            // Cleared before the null check so that binding to null leaves no stale handles.
            m_translatorControls.Clear();

            if (editor == null)
                return;

            m_editor = editor as DesignView;
            IList<DomObject> activeObjects = DomObject.GetRootDomObjects(editor.Context.Selection);
            if (activeObjects.Count > 0)
            {
                // When several roots are selected, only the last one is manipulated.
                DomObject root = activeObjects[activeObjects.Count-1];
                if (root.CanCreateInterface<IPointManipulatable>())
                {
                    m_node = root.CreateInterface<IRenderableNode>();
                    m_boundObject = root.CreateInterface<IPointManipulatable>();

                    int index = 0;
                    foreach (string attachPoint in m_boundObject.ManipulatablePoints)
                    {
                        // The index doubles as the control's render name used for picking, so it
                        // must be unique within this manipulator.
                        CreateNewTranslatorControl(attachPoint, index);
                        index++;
                    }
                }
            }

            // Runs even when nothing was bound; subclasses then read m_node or m_boundObject,
            // which may be null or left from a previous binding.
            SavePositions();
        }

        #endregion

        #region Protected Method Members

        protected override bool CanAttach(DomObject obj)
        {
            bool node = obj.CanCreateInterface<IRenderableNode>();
            return node && obj.CanCreateInterface<IPointManipulatable>();
        }

        /// <summary>
        /// Create new translation matrix using the specified parent matrix
        /// </summary>
        /// <param name="parent">Matrix to use as the base manipulator transform</param>
        /// <returns>Translation matrix for point specified</returns>
        protected Matrix4F CalcTranslationMatrix(Matrix4F parent, Vec3F point)
        {
            // Offsets the handle from the node origin to the point, measured from the bounding box
            // in the editor's axis system.
            Vec3F snapFromOffset = TransformUtils.CalcSnapFromOffset(m_node, SnapFromMode.FromBoundingBox, m_editor.AxisSystem, point);

            Matrix4F offset = new Matrix4F(snapFromOffset);
            Matrix4F m = new Matrix4F();
            // In local-axis mode the parent's rotation is kept but its scale is normalised away;
            // otherwise only the parent's position is used, so the axes follow the world.
            if (m_editor.ManipulateLocalAxis)
            {
                m.Set(parent);
                m.Normalize(m);
            }
            else
            {    
                m.Set(parent.Translation);
            }

            m.Mul(m, offset);
            return m;
        }

        protected bool IsSnapToElement(HitElement element)
        {
            // Only surface elements trigger snap-to-geometry; axis handles keep plain dragging.
            return element == HitElement.Face || element == HitElement.Vertex || element == HitElement.Edge;
        }

        /// <summary>
        /// Manipulate the object 
        /// </summary>
        protected abstract void TranslateNode(Vec3F worldTranslation);

        protected abstract void SetTranslationForNewOrigin(IRenderableNode node, Vec3F originInWorld, Matrix4F worldToParent);

        /// <summary>
        /// Commits the changes to undo/redo history
        /// </summary>
        protected abstract void ProcessCommand();

        /// <summary>
        /// Save the current position to be used for further manipulator actions
        /// </summary>
        protected abstract void SavePositions();

        /// <summary>
        /// Creates new translator and adds it to dictionary
        /// </summary>
        /// <param name="pointName">Point string used as key to access translator control</param>
        /// <param name="translatorControlIndex">Index used for name of translator control ( render control identificator in OpenGL)</param>
        protected abstract void CreateNewTranslatorControl(string pointName, int translatorControlIndex);

        #endregion

        #region FIELDS and PROPERTIES
        /// <summary>
        /// Modifier key that enables snapping to geometry
        /// </summary>
        public Keys SnapToGeometryKey { get { return m_snapGeometryKey; } set{ m_snapGeometryKey=value;} }


        /// <summary>
        /// Dictionary for translator controls, the key is the name of the anchor point they are bound to
        /// </summary>
        protected Dictionary<string, TranslatorControl> m_translatorControls = new Dictionary<string, TranslatorControl>();

        /// <summary>
        /// Shift by default; see SnapToGeometryKey.
        /// </summary>
        protected Keys m_snapGeometryKey = Keys.Shift;
        protected DesignView          m_editor;
        protected IPointManipulatable m_boundObject;
        protected IRenderableNode m_node;
        protected string m_selectedPointName;
        protected Vec3F m_selectedPointPosition;
        protected Matrix4F m_globalTransform;
        protected HitElement m_controlHit;
        protected bool m_aligning = false;
        protected Vec3F m_oldTranslation;

        #endregion

        public override bool CreateByGraphBuilder
        {
            get { return false; }
        }
    }
}
