// Stand-in for the outside Belravel.Atf framework: Rendering (render modes and states, transformation kinds,
// render actions, traverse nodes, the camera, picking and intersecting). Plain stand-in: a renderer can't be
// rebuilt; these hold the state the code sets and reads back and draw nothing. The render objects and scene
// nodes the actions carry belong to the calling framework, so they are held as objects here. Written from this
// project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf.VectorMath;

namespace Belravel.Atf.Rendering
{
    [Flags]
    public enum RenderMode
    {
        None = 0,
        Solid = 1 << 0,
        Wireframe = 1 << 1,
        WireFrame = Wireframe,
        Textured = 1 << 2,
        Texture = Textured,
        Lit = 1 << 3,
        Smooth = 1 << 4,
        Shaded = 1 << 5,
        FlatShaded = 1 << 6,
        Alpha = 1 << 7,
        Transparent = 1 << 8,
        TwoSided = 1 << 9,
        CullBackFace = 1 << 10,
        DisableDepthWrite = 1 << 11,
        DisableZBuffer = 1 << 12,
        LineSmoothPolygon = 1 << 13,
        SolidColor = 1 << 14,
        WireframeColor = 1 << 15,
        UserClip = 1 << 16,
        ObjectID = 1 << 17,
        Selected = 1 << 18,
        Wireframe_Overlay = 1 << 19
    }

    [Flags]
    public enum TransformationTypes
    {
        None = 0,
        Translation = 1 << 0,
        Rotation = 1 << 1,
        Scale = 1 << 2,
        UniformScale = 1 << 3,
        NonUniformScale = 1 << 4,
        Pivot = 1 << 5,
        RotatePivot = 1 << 6,
        ScalePivot = 1 << 7,
        RotatePivotTranslation = 1 << 8,
        Transform = 1 << 9,
        Absolute = 1 << 10,
        LockDesire = 1 << 11,
        TransformScaleX = 1 << 12,
        TransformScaleZ = 1 << 13,
        ZeroScale = 1 << 14,
        Scale2D = 1 << 15,
        Rigid = Translation | Rotation,
        All = Translation | Rotation | Scale | Pivot | RotatePivot | ScalePivot | RotatePivotTranslation | Transform
    }

    public enum TraverseState
    {
        Continue,
        Deny,
        Stop,
        Done
    }

    /// <summary>How an object is drawn; a copy made from another starts with its values.</summary>
    public class RenderState
    {
        public RenderState()
        {
            SolidColor = new Vec4F(1, 1, 1, 1);
            WireframeColor = new Vec4F(0, 0, 0, 1);
            LineThickness = 1;
        }

        public RenderState(RenderState other)
        {
            Init(other);
        }

        public void Init(RenderState other)
        {
            RenderMode = other.RenderMode;
            SolidColor = other.SolidColor;
            WireframeColor = other.WireframeColor;
            TextureName = other.TextureName;
            LineThickness = other.LineThickness;
            OverrideChildState = other.OverrideChildState;
            InheritState = other.InheritState;
        }

        public RenderMode RenderMode { get; set; }

        public Vec4F SolidColor { get; set; }

        public Vec4F WireframeColor { get; set; }

        public int TextureName { get; set; }

        public float LineThickness { get; set; }

        /// <summary>Modes this state forces on its children.</summary>
        public RenderMode OverrideChildState { get; set; }

        /// <summary>Modes this state takes from its parent.</summary>
        public RenderMode InheritState { get; set; }
    }

    /// <summary>One object to draw: its render object, world matrix, path in the scene graph and render state.</summary>
    public class TraverseNode
    {
        public TraverseNode(object renderObject, Matrix4F transformation, IEnumerable graphPath, RenderState renderState)
        {
            RenderObject = renderObject;
            Transformation = transformation == null ? new Matrix4F() : new Matrix4F(transformation);
            GraphPath = graphPath == null ? new object[0] : graphPath.Cast<object>().ToArray();
            RenderState = renderState;
        }

        public object RenderObject { get; private set; }

        public Matrix4F Transformation { get; private set; }

        public object[] GraphPath { get; private set; }

        public RenderState RenderState { get; private set; }

        /// <summary>Bounds of the object in world space, as its render object sets them.</summary>
        public Box WorldSpaceBoundingBox { get; set; }
    }

    /// <summary>A pass over the scene graph: matrix stack, current object and state, result of the last step.</summary>
    public interface IRenderAction
    {
        Matrix4F TopMatrix { get; }

        Matrix4F GetMatrixAt(int index);

        object RenderObject { get; }

        RenderState RenderState { get; }

        TraverseState TraverseState { get; }

        ICollection<TraverseNode> BuildTraverseList(Camera camera, object root);
    }

    /// <summary>What a pick hit: the render object, where, its world matrix and its path in the scene graph (root last).</summary>
    public class HitRecord
    {
        public HitRecord(object renderObject, Vec3F worldIntersection, object[] graphPath, Matrix4F transform)
        {
            RenderObject = renderObject;
            WorldIntersection = worldIntersection;
            GraphPath = graphPath;
            Transform = transform;
        }

        /// <summary>World matrix of the object hit.</summary>
        public Matrix4F Transform { get; private set; }

        public object RenderObject { get; private set; }

        public Vec3F WorldIntersection { get; private set; }

        public object[] GraphPath { get; private set; }

        public uint RenderObjectData { get; set; }
    }

    /// <summary>Intersects a ray with the objects of a traverse list. Plain: no geometry is held, so nothing is hit.</summary>
    public class IntersectAction
    {
        public bool Do(ICollection<TraverseNode> traverseList, Ray3F ray, out Vec3F position, out Vec3F normal)
        {
            position = ray.Origin;
            normal = default(Vec3F);
            return false;
        }
    }

    public enum ProjectionType
    {
        Perspective,
        Orthographic
    }

    /// <summary>Eye, look-at point and up vector, with the view matrix and frustum they make.</summary>
    public class Camera
    {
        private Vec3F m_eye = new Vec3F(0, 0, 10);
        private Vec3F m_lookAt;
        private Vec3F m_up = Vec3F.YAxis;
        private Matrix4F m_axisSystem = new Matrix4F();
        private readonly Frustum m_frustum = new Frustum();

        public event EventHandler CameraChanged;

        public Camera()
        {
            YFov = (float)(Math.PI / 4);
            Aspect = 1;
            NearZ = 0.1f;
            FarZ = 10000;
        }

        public void Init(Camera other)
        {
            m_eye = other.m_eye;
            m_lookAt = other.m_lookAt;
            m_up = other.m_up;
            m_axisSystem = new Matrix4F(other.m_axisSystem);
            YFov = other.YFov;
            Aspect = other.Aspect;
            NearZ = other.NearZ;
            FarZ = other.FarZ;
            ProjectionType = other.ProjectionType;
            OnChanged();
        }

        public ProjectionType ProjectionType { get; set; }

        public float YFov { get; set; }

        public float Aspect { get; set; }

        public float NearZ { get; set; }

        public float FarZ { get; set; }

        /// <summary>Extra transform from the camera's axes to the world's (identity by default).</summary>
        public Matrix4F AxisSystem
        {
            get { return m_axisSystem; }
            set
            {
                m_axisSystem = value;
                OnChanged();
            }
        }

        public Vec3F WorldEye
        {
            get { return m_eye; }
        }

        public Vec3F LookAtPoint
        {
            get { return m_lookAt; }
        }

        public Vec3F WorldUp
        {
            get { return m_up; }
        }

        public Vec3F WorldLookAt
        {
            get { return Vec3F.Normalize(m_lookAt - m_eye); }
        }

        public float DistanceFromLookAt
        {
            get { return Vec3F.Distance(m_eye, m_lookAt); }
        }

        public Frustum Frustum
        {
            get { return m_frustum; }
        }

        /// <summary>Moves the eye, keeping the look-at point and up vector.</summary>
        public void Set(Vec3F eye)
        {
            Set(eye, m_lookAt, m_up);
        }

        public void Set(Vec3F eye, Vec3F lookAt, Vec3F up)
        {
            m_eye = eye;
            m_lookAt = lookAt;
            m_up = up;
            OnChanged();
        }

        /// <summary>World to camera space: right-handed, looking down -Z.</summary>
        public Matrix4F ViewMatrix
        {
            get
            {
                Vec3F z = Vec3F.Normalize(m_eye - m_lookAt);
                Vec3F x = Vec3F.Normalize(Vec3F.Cross(m_up, z));
                Vec3F y = Vec3F.Cross(z, x);
                Matrix4F m = new Matrix4F();
                m.M11 = x.X; m.M12 = y.X; m.M13 = z.X;
                m.M21 = x.Y; m.M22 = y.Y; m.M23 = z.Y;
                m.M31 = x.Z; m.M32 = y.Z; m.M33 = z.Z;
                m.M41 = -Vec3F.Dot(x, m_eye);
                m.M42 = -Vec3F.Dot(y, m_eye);
                m.M43 = -Vec3F.Dot(z, m_eye);
                return m;
            }
        }

        /// <summary>A camera-space ray through a point given in normalised viewport coordinates (-1..1).</summary>
        public Ray3F CreateRay(float x, float y)
        {
            if (ProjectionType == ProjectionType.Orthographic)
            {
                float h = DistanceFromLookAt * (float)Math.Tan(YFov / 2);
                return new Ray3F(new Vec3F(x * h * Aspect, y * h, 0), new Vec3F(0, 0, -1));
            }
            float t = (float)Math.Tan(YFov / 2);
            return new Ray3F(new Vec3F(0, 0, 0), Vec3F.Normalize(new Vec3F(x * t * Aspect, y * t, -1)));
        }

        private void OnChanged()
        {
            // The back plane, in camera space, is the far plane facing the eye.
            m_frustum.SetPlane(Frustum.PlaneId.Back, new Plane3F(new Vec3F(0, 0, 1), -FarZ));
            m_frustum.SetPlane(Frustum.PlaneId.Front, new Plane3F(new Vec3F(0, 0, -1), NearZ));
            CameraChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
