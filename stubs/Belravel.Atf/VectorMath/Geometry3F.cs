// Stand-in for the outside Belravel.Atf framework: VectorMath Plane3F, Ray3F, Box and Frustum. Written from this
// project's callers.
using System;

namespace Belravel.Atf.VectorMath
{
    /// <summary>Plane of points p with Dot(Normal, p) = Distance.</summary>
    public struct Plane3F
    {
        public Vec3F Normal;
        public float Distance;

        public Plane3F(Vec3F normal, float distance)
        {
            Normal = normal;
            Distance = distance;
        }

        public Plane3F(Vec3F normal, Vec3F point)
        {
            Normal = normal;
            Distance = Vec3F.Dot(normal, point);
        }

        public float SignedDistance(Vec3F p)
        {
            return Vec3F.Dot(Normal, p) - Distance;
        }
    }

    public struct Ray3F
    {
        public Vec3F Origin;
        public Vec3F Direction;

        public Ray3F(Vec3F origin, Vec3F direction)
        {
            Origin = origin;
            Direction = direction;
        }

        /// <summary>Moves origin and direction by m.</summary>
        public void Transform(Matrix4F m)
        {
            m.Transform(Origin, out Origin);
            m.TransformVector(Direction, out Direction);
            Direction.Normalize();
        }

        /// <summary>Closest point on the ray's line to p.</summary>
        public Vec3F ProjectPoint(Vec3F p)
        {
            float len2 = Direction.LengthSquared;
            if (len2 == 0)
            {
                return Origin;
            }
            return Origin + Direction * (Vec3F.Dot(p - Origin, Direction) / len2);
        }

        public bool IntersectPlane(Plane3F plane, out Vec3F intersection)
        {
            float denom = Vec3F.Dot(plane.Normal, Direction);
            if (Math.Abs(denom) < 1e-9f)
            {
                intersection = default(Vec3F);
                return false;
            }
            float t = (plane.Distance - Vec3F.Dot(plane.Normal, Origin)) / denom;
            intersection = Origin + Direction * t;
            return true;
        }
    }

    /// <summary>Axis-aligned box; empty until extended.</summary>
    public class Box
    {
        public Vec3F Min;
        public Vec3F Max;
        private bool m_empty;

        public Box()
        {
            m_empty = true;
            Min = new Vec3F(float.MaxValue, float.MaxValue, float.MaxValue);
            Max = new Vec3F(float.MinValue, float.MinValue, float.MinValue);
        }

        public Box(Vec3F min, Vec3F max)
        {
            Min = min;
            Max = max;
        }

        public Box(Box other)
        {
            Set(other);
        }

        public bool IsEmpty
        {
            get { return m_empty; }
        }

        public Vec3F Centroid
        {
            get { return (Min + Max) * 0.5f; }
        }

        public Vec3F Center
        {
            get { return Centroid; }
        }

        public Vec3F Size
        {
            get { return Max - Min; }
        }

        public float Radius
        {
            get { return IsEmpty ? 0 : (Max - Min).Length * 0.5f; }
        }

        public void Set(Box other)
        {
            Min = other.Min;
            Max = other.Max;
            m_empty = other.m_empty;
        }

        public void Init()
        {
            Set(new Box());
        }

        public Box Extend(Vec3F p)
        {
            if (m_empty)
            {
                Min = Max = p;
                m_empty = false;
            }
            else
            {
                Min = new Vec3F(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
                Max = new Vec3F(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
            }
            return this;
        }

        public Box Extend(Box other)
        {
            if (other != null && !other.IsEmpty)
            {
                Extend(other.Min);
                Extend(other.Max);
            }
            return this;
        }

        public Box Extend(float[] points)
        {
            for (int i = 0; i + 2 < points.Length; i += 3)
            {
                Extend(new Vec3F(points[i], points[i + 1], points[i + 2]));
            }
            return this;
        }

        /// <summary>Replaces this box by the box around its eight corners moved by m.</summary>
        public Box Transform(Matrix4F m)
        {
            if (m_empty)
            {
                return this;
            }
            Vec3F a = Min, b = Max;
            Box r = new Box();
            for (int i = 0; i < 8; i++)
            {
                Vec3F c = new Vec3F((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z);
                Vec3F t;
                m.Transform(c, out t);
                r.Extend(t);
            }
            Set(r);
            return this;
        }

        public bool Contains(Vec3F p)
        {
            return !m_empty && p.X >= Min.X && p.Y >= Min.Y && p.Z >= Min.Z && p.X <= Max.X && p.Y <= Max.Y && p.Z <= Max.Z;
        }

        public override string ToString()
        {
            return m_empty ? "empty" : Min + " - " + Max;
        }
    }

    /// <summary>Six planes with inward normals.</summary>
    public class Frustum
    {
        public enum PlaneId
        {
            Left,
            Right,
            Top,
            Bottom,
            Front,
            Back
        }

        private readonly Plane3F[] m_planes = new Plane3F[6];

        public Plane3F GetPlane(PlaneId id)
        {
            return m_planes[(int)id];
        }

        public void SetPlane(PlaneId id, Plane3F plane)
        {
            m_planes[(int)id] = plane;
        }

        public bool Contains(Vec3F p)
        {
            foreach (Plane3F plane in m_planes)
            {
                if (plane.Normal.LengthSquared > 0 && plane.SignedDistance(p) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
