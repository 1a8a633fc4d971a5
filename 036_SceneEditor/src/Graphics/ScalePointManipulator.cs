/*
 * Moves a single point of the bound object in the object's local space while its handle is
 * dragged. Every point's starting position is saved by handle order. When the drag ends, the saved
 * and current positions go into an undoable command. Running that command also re-centres the
 * node: its translation moves to the points' centre, and the points are shifted back by that
 * centre so they keep their place in the world.
 */
using System.Collections.Generic;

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
    public class ScalePointManipulator : PointManipulator
    {
        public ScalePointManipulator() : base()
        {
        }


        /// <summary>
        /// The selected name stays null until a handle is hit, so m_oldTranslation is left alone
        /// when this runs from Bind.
        /// </summary>
        protected override void SavePositions()
        {
            m_oldTranslations.Clear();
            if (m_selectedPointName != null)
                m_oldTranslation = m_boundObject.GetPointPosition(m_selectedPointName);

            // The list is filled in the dictionary's key order, and ProcessCommand pairs it back
            // up by index. That pairing holds only while the set of controls stays unchanged
            // between the two calls.
            foreach(string pointName in m_translatorControls.Keys)
            {
                Vec3F position = m_boundObject.GetPointPosition(pointName);
                m_oldTranslations.Add(position);
            }
        }

        protected override void TranslateNode(Vec3F worldTranslation)
        {
            Path<DomObject> pathToRoot = new Path<DomObject>(((IDomObjectInterface)m_node).InternalObject.GetPath());
            Matrix4F world = new Matrix4F();
            // Brings the world-space drag into the node's local space, where the points are
            // stored, through the parents' transforms as well as the node's own.
            world.Invert(TransformUtils.CalcPathTransform(pathToRoot, pathToRoot.Count - 1));

            Vec3F worldSpaceOffset;
            // TransformVector ignores translation, so only the direction and length of the drag
            // are carried into local space.
            world.TransformVector(worldTranslation, out worldSpaceOffset);
            Vec3F newOffset;
            Matrix4F m = new Matrix4F(worldSpaceOffset);
            // The drag is the total offset since the hit, so it is added to the saved start
            // position rather than the current one. For example, a start of (1,0,0) with a local
            // offset of (0,2,0) gives (1,2,0).
            m.Transform(m_oldTranslation, out newOffset);
            m_boundObject.PointUpdated(m_selectedPointName, newOffset);
        }

        protected override void SetTranslationForNewOrigin(IRenderableNode node, Vec3F originInWorld, Matrix4F worldToParent)
        {
            Matrix4F world = new Matrix4F();
            world.Invert(m_node.Transform);
            // Combines the world-to-parent matrix with the inverse of the node's own transform.
            // This way the snapped world point ends up in the node's local space, where the points
            // are stored.
            world = worldToParent * world;
            Vec3F translated;
            world.Transform(originInWorld, out translated);
            m_boundObject.PointUpdated(m_selectedPointName, translated);
        }

        protected override void ProcessCommand()
        {
            Dictionary<string, Vec3F> originalPoints = new Dictionary<string, Vec3F>();
            Dictionary<string, Vec3F> newPoints = new Dictionary<string, Vec3F>();

            int index = 0;
            // Current positions become the new values, and the positions saved at the start of the
            // drag become the originals.
            foreach (string pointName in m_translatorControls.Keys)
            {
                Vec3F position = m_boundObject.GetPointPosition(pointName);
                newPoints.Add(pointName, position);
                originalPoints.Add(pointName, m_oldTranslations[index]);
                index++;
            }

            Command command = new ScalePointCommand(m_boundObject, originalPoints, newPoints, m_node, "ScalePoints");
            // RecordAndDo runs Do at once, so the pivot is re-centred as soon as the drag ends.
            m_editor.Context.Recorder.RecordAndDo(command);
        }

        protected override void CreateNewTranslatorControl(string pointName, int translatorControlIndex)
        {
            m_translatorControls.Add(pointName, new ScalePointControl(translatorControlIndex));
        }

        #region Command during manipulation (Do,Undo)
        class ScalePointCommand : Command
        {
            public ScalePointCommand(
                IPointManipulatable node,
                Dictionary<string,Vec3F> originalPoints,
                Dictionary<string, Vec3F> newPoints, IRenderableNode renderableNode,
                string name) : base(name)
            {
                m_node = node;
                m_originalPoints = originalPoints;
                m_newPoints = newPoints;
                m_renderableNode = renderableNode;
                // The translation is read before Do moves the pivot, so Undo can put the node back
                // where it was.
                m_originalTranslation = m_renderableNode.Translation;
            }

            public override void Do()
            {
                foreach (string pointName in m_newPoints.Keys)
                    m_node.PointUpdated(pointName, m_newPoints[pointName]);

                UpdatePivot();
            }

            public override void Undo()
            {
                // The translation is restored together with the original local points, which
                // undoes both halves of UpdatePivot.
                m_renderableNode.Translation = m_originalTranslation;

                foreach (string pointName in m_originalPoints.Keys)
                    m_node.PointUpdated(pointName, m_originalPoints[pointName]);
            }

            private void UpdatePivot()
            {
                // The centre is read after Do has written the new points, so it reflects the
                // dragged shape.
                Vec3F centre = Home.Scene.Interfaces.GameObject.GetCentre(m_renderableNode);
                Matrix4F res = new Matrix4F(centre);
                // The centre is taken through the node's current transform to get the new
                // translation. Shifting each point by minus the centre then cancels this out. For
                // example, a centre of (1,0,0) turns a point at (3,0,0) into (2,0,0).
                Matrix4F t = res * m_renderableNode.Transform;

                // Set the new translation
                m_renderableNode.Translation = t.Translation;

                // Reset points
                List<string> points = new List<string>(m_newPoints.Keys);
                foreach (string point in points)
                {
                    // The values come from m_newPoints and not from the object, so a redo after an
                    // undo gives the same result.
                    Vec3F oldL = m_newPoints[point];
                    Vec3F newL = oldL - centre;
                    m_node.PointUpdated(point, newL);
                }
            }

            IPointManipulatable m_node;
            Dictionary<string,Vec3F> m_originalPoints;
            Dictionary<string, Vec3F> m_newPoints;

            IRenderableNode m_renderableNode;
            Vec3F m_originalTranslation;
        }
        #endregion

        /// <summary>
        /// Holds the start-of-drag positions of all points in key order, so ProcessCommand can
        /// build the originals.
        /// </summary>
        private List<Vec3F> m_oldTranslations = new List<Vec3F>();
    }
}
