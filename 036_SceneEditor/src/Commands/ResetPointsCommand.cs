using System.Collections.Generic;
using Belravel.Atf.VectorMath;
using Pridaren.Editors.Commands;
using Pridaren.Games.Viewers;
using Home.Scene.Interfaces;

namespace SceneEditor.Commands
{
    /// <summary>
    /// Command to reset a manipulatable node, that implements IPointManipulatable, it to its default position as specified by its designer
    /// </summary>
    public class ResetPointsCommand : Command
    {

        #region Fields

        private Dictionary<string, Vec3F> m_originalPoints = new Dictionary<string, Vec3F>();
        private IPointManipulatable m_node;
        private Vec3F m_originalTranslation;
        private IRenderableNode m_renderableNode;

        #endregion

        #region C'tors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="renderableNode">The renderable node.</param>
        /// <param name="name">The name.</param>
        public ResetPointsCommand(IPointManipulatable node, IRenderableNode renderableNode, string name) : base(name)
        {
            m_node = node;
            m_renderableNode = renderableNode;

            // Captured at construction, so the command must be created before anything moves the
            // node.
            m_originalTranslation = m_renderableNode.Translation;

            foreach (string point in m_node.ManipulatablePoints)
            {
                Vec3F pointPosition = m_node.GetPointPosition(point);
                // Point names must be unique, because Dictionary.Add throws on a duplicate.
                m_originalPoints.Add(point, pointPosition);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Do the command and update the node to look and act properly
        /// </summary>
        public override void Do()
        {
            // The points are reset first, so the centre that UpdatePivot computes reflects the new
            // shape.
            m_node.ResetToValidShape();
            UpdatePivot();
        }

        /// <summary>
        /// Undo the command by resetting the node back to its old location
        /// </summary>
        public override void Undo()
        {
            // The pivot is restored before the points, because the stored points are relative to
            // the original pivot.
            m_renderableNode.Translation = m_originalTranslation;
            foreach (string point in m_originalPoints.Keys)
            {
                m_node.PointUpdated(point, m_originalPoints[point]);
            }
        }

        #endregion

        /// <summary>
        /// Moves the pivot to the shape's centre and re-bases each point as an offset from that
        /// centre, for example centre (2,0,0) and point (3,0,0) gives (1,0,0).
        /// </summary>
        private void UpdatePivot()
        {
            // get world pos of object centre
            Vec3F c = GameObject.GetCentre(m_renderableNode);

            // transform centre to local coords
            Matrix4F toLocal = new Matrix4F(c);
            Matrix4F mtx = toLocal * m_renderableNode.Transform;

            // new pivot is location of translation component
            m_renderableNode.Translation = mtx.Translation;

            // offset all points by amount needed to make them measure from centre in local
            Vec3F worldPos, localPos;
            foreach (string point in m_node.ManipulatablePoints)
            {
                worldPos = m_node.GetPointPosition(point);
                localPos = worldPos - c;
                m_node.PointUpdated(point, localPos);
            }
        }
    }
}
