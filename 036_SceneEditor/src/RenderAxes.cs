/*
 * Draws a node as three lines of length 0.5 from its origin, red along X, green along Y and blue
 * along Z, under the action's top matrix. Attach succeeds only for an IRenderableNode, and its
 * transformation flags are changed to add scale and drop rotate pivot translation. Traverse queues
 * one node with the render state taken from the action. Bounds, binding calls and visibility are
 * forwarded to the game object's IBoundable and IVisible views, so CanAttach must run before any
 * of them.
 */
using System.Collections.Generic;
using Belravel.Atf.Rendering;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Tao.OpenGl;

namespace SceneEditor
{
    /// <summary>
    /// Draws red, green and blue lines along the local X, Y and Z axes
    /// </summary>
    public class RenderAxes : RenderObject, IBoundable, IVisible
    {
        private IRenderableNode m_node;
        private IBoundable m_boundable;

        protected override bool CanAttach(DomObject domObj)
        {
            m_node = As<IRenderableNode>();
            // Every bounding box, binding and visibility member below forwards to this object, so
            // it is captured here during attach.
            m_boundable = As<IGameObject>() as IBoundable;
            if (m_node == null)
                return false;
            // The flags are changed with bitwise OR and AND-NOT, so all other transformation flags
            // keep their values.
            m_node.TransformationType |= TransformationTypes.Scale;
            m_node.TransformationType &= ~TransformationTypes.RotatePivotTranslation;
            return m_node != null;
        }

        public override TraverseState Traverse(Stack<SceneNode> graphPath, IRenderAction renderAction, Camera camera, ICollection<TraverseNode> traverseList)
        {
            RenderState renderState = renderAction.RenderState;
            // The action's render state is used unchanged, so the axes are drawn in whatever mode
            // the scene is using.
            TraverseNode node = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, renderState);
            // The queued node gets the game object's stored box from BoundingBox, not the box from
            // CalculateBoundingBox.
            node.WorldSpaceBoundingBox = BoundingBox;
            traverseList.Add(node);
            return renderAction.TraverseState;
        }

        protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera)
        {
            if (!Visible)
                return;

            Matrix4F matrix = action.TopMatrix;
            // The push and pop around the multiply keep this object's matrix from affecting later
            // GL drawing.
            Gl.glPushMatrix();
            Gl.glMultMatrixf(matrix.ToArray());

            Gl.glColor3f(1f, 0f, 0f);
            Gl.glBegin(Gl.GL_LINES);
            Gl.glVertex3f(0f, 0f, 0f);
            Gl.glVertex3f(0.5f, 0f, 0f);
            Gl.glEnd();

            Gl.glColor3f(0f, 1f, 0f);
            Gl.glBegin(Gl.GL_LINES);
            Gl.glVertex3f(0f, 0f, 0f);
            Gl.glVertex3f(0f, 0.5f, 0f);
            Gl.glEnd();

            Gl.glColor3f(0f, 0f, 1f);
            Gl.glBegin(Gl.GL_LINES);
            Gl.glVertex3f(0f, 0f, 0f);
            Gl.glVertex3f(0f, 0f, 0.5f);
            Gl.glEnd();

            Gl.glPopMatrix();
        }

        public Box CalculateBoundingBox()
        {
            // The box spans 2 by 1 by 2 around the origin before the node's transform moves it,
            // which is larger than the 0.5 axis lines.
            Box box = new Box(new Vec3F(-1f, -0.5f, -1f), new Vec3F(1f, 0.5f, 1f));
            box.Transform(m_node.Transform);
            return box;
        }

        public Box BoundingBox
        {
            get { return m_boundable.BoundingBox; }
            set { m_boundable.BoundingBox = value; }
        }

        public void BindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.BindBoundingBox(constraint);
        }

        public void UnbindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }

        public void BindInputDataSet(IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        public bool Visible
        {
            get { return ((IVisible)m_boundable).Visible; }
            set { ((IVisible)m_boundable).Visible = value; }
        }
    }
}
