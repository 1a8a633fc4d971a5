// Stand-in for the outside Belravel.Atf framework: Rendering's 3D manipulator handle
// (TranslatorControl, with one shape per axis) and what part of a shape a pick hit (HitElement). Plain
// stand-in: the handle draws nothing, picks nothing and drags by nothing; it only holds its state.
// Written from this project's callers.
using System.Collections;
using System.Collections.Generic;
using Belravel.Atf.VectorMath;

namespace Belravel.Atf.Rendering
{
    public enum HitElement
    {
        None,
        XAxis,
        YAxis,
        ZAxis,
        XYPlane,
        YZPlane,
        XZPlane,
        Center,
        Face,
        Edge,
        Vertex
    }

    public class TranslatorControl
    {
        private readonly int m_name;

        public TranslatorControl(int name)
        {
            m_name = name;
        }

        /// <summary>The pick name this handle answers to.</summary>
        public int Name
        {
            get { return m_name; }
        }

        /// <summary>When true, a drag moves freely in the view plane instead of along the hit axis.</summary>
        public bool FreeFormProjection { get; set; }

        public float AxisLength { get; set; } = 1;

        public virtual void Render(IRenderAction action, Camera camera, RenderState state, Matrix4F transform)
        {
            RenderXShape(AxisLength);
            RenderYShape(AxisLength);
            RenderZShape(AxisLength);
        }

        /// <summary>Adds the handle to the traverse list, to be drawn at the action's current matrix.</summary>
        public virtual void Traverse(IEnumerable graphPath, IRenderAction action, ICollection<TraverseNode> traverseList)
        {
            traverseList.Add(new TraverseNode(this, action.TopMatrix, graphPath, action.RenderState));
        }

        public virtual void RenderPick(IRenderAction action, Camera camera, RenderState state, Matrix4F transform)
        {
            Render(action, camera, state, transform);
        }

        protected virtual void RenderXShape(float axisLength)
        {
        }

        protected virtual void RenderYShape(float axisLength)
        {
        }

        protected virtual void RenderZShape(float axisLength)
        {
        }

        public virtual bool IsHit(HitRecord hit)
        {
            return hit != null && hit.RenderObjectData == (uint)m_name;
        }

        public virtual HitElement OnHit(HitRecord hit, float x, float y, IRenderAction action, Camera camera, Matrix4F transform)
        {
            return HitElement.None;
        }

        /// <summary>The world translation the drag has made so far.</summary>
        public virtual Vec3F OnDrag(HitRecord hit, float x, float y, IRenderAction action, Camera camera, Matrix4F transform)
        {
            return default(Vec3F);
        }
    }
}
