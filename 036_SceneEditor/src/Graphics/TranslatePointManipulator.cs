/*
 * Moves the whole bound node when any of its point handles is dragged. The node's translation is
 * saved when a handle is hit. Each drag is converted from world into parent space and added to
 * that saved value. On release, one property command records the change from the saved to the
 * current translation. Snapping places the node so that the selected point's snap-from offset
 * lands on the hit geometry.
 */
using System.Linq;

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

using SceneEditor.Graphics;

namespace SceneEditor.Graphics
{
    public class TranslatePointManipulator : PointManipulator
    {
        #region Public Method Members

        public TranslatePointManipulator() : base()
        {
        }
        #endregion

        #region Protected Method Members

        protected override void SavePositions()
        {
            // This saved value is the base for each drag step and the old value for undo.
            m_oldTranslation = m_node.Translation;
        }

        protected override void TranslateNode(Vec3F worldTranslation)
        {
            Path<DomObject> pathToRoot = new Path<DomObject>(((IDomObjectInterface)m_node).InternalObject.GetPath());
            // Count minus 2 stops at the parent, so the node's own transform does not affect how
            // the drag is converted.
            Matrix4F parent = TransformUtils.CalcPathTransform(pathToRoot, pathToRoot.Count - 2);

            // Remove the manipulator's position
            Matrix4F world = new Matrix4F();
            world.Invert(parent);

            Vec3F worldSpaceOffset;
            world.TransformVector(worldTranslation, out worldSpaceOffset);
            // The drag offset is the total since the hit, so it is added to the saved translation
            // rather than the current one.
            m_node.Translation = m_oldTranslation + worldSpaceOffset;
        }

        protected override void SetTranslationForNewOrigin(IRenderableNode node, Vec3F originInWorld, Matrix4F worldToParent)
        {
            // Offset of the selected point's snap from position
            Vec3F snapFromOffset = TransformUtils.CalcSnapFromOffset(m_node, SnapFromMode.FromBoundingBox, m_editor.AxisSystem, m_selectedPointPosition);

            // Move the point within world space so that the snap from point is on the intersection
            originInWorld -= snapFromOffset;

            // Transform by the parents inverse world to get this in correct space for translation value
            Vec3F translated;
            worldToParent.Transform(originInWorld, out translated);

            // Set the new translation
            Matrix4F transform = node.Transform;
            Vec3F oldTranslation = transform.Translation;
            // Only the difference is added, which lands the node's translation on the snapped
            // parent-space position.
            Vec3F change = translated - oldTranslation;
            node.Translation += change;
        }

        protected override void ProcessCommand()
        {
            // Passing both the saved and the current translation lets the recorder undo back to
            // where the drag started.
            Command command = new SetPropertyCommand(null, m_node, "Translation", m_oldTranslation, m_node.Translation);
            m_editor.Context.Recorder.RecordAndDo(command);
        }

        protected override void CreateNewTranslatorControl(string pointName, int translatorControlIndex)
        {
            m_translatorControls.Add(pointName, new TranslatorControl(translatorControlIndex));
        }

        #endregion
    }
}
