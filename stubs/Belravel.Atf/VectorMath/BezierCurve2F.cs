// Stand-in for the outside Belravel.Atf framework: VectorMath.BezierCurve2F, a cubic 2D Bezier curve with
// evaluation and picking. Written from this project's callers.
using System;
using System.Drawing;

namespace Belravel.Atf.VectorMath
{
    public class BezierCurve2F
    {
        private const int Steps = 64;
        private readonly Vec2F[] m_points = new Vec2F[4];

        public BezierCurve2F(Vec2F p1, Vec2F p2, Vec2F p3, Vec2F p4)
        {
            m_points[0] = p1;
            m_points[1] = p2;
            m_points[2] = p3;
            m_points[3] = p4;
        }

        public BezierCurve2F(PointF p1, PointF p2, PointF p3, PointF p4)
            : this(new Vec2F(p1), new Vec2F(p2), new Vec2F(p3), new Vec2F(p4))
        {
        }

        public Vec2F this[int i]
        {
            get { return m_points[i]; }
        }

        public Vec2F Evaluate(float t)
        {
            float u = 1 - t;
            return m_points[0] * (u * u * u) + m_points[1] * (3 * u * u * t) + m_points[2] * (3 * u * t * t) + m_points[3] * (t * t * t);
        }

        /// <summary>True if p is within tolerance of the curve; closest gets the nearest point found.</summary>
        public static bool Pick(BezierCurve2F curve, Vec2F p, float tolerance, ref Vec2F closest)
        {
            float best = float.MaxValue;
            Vec2F prev = curve.Evaluate(0);
            for (int i = 1; i <= Steps; i++)
            {
                Vec2F next = curve.Evaluate(i / (float)Steps);
                Vec2F c = ClosestOnSegment(prev, next, p);
                float d = Vec2F.Distance(c, p);
                if (d < best)
                {
                    best = d;
                    closest = c;
                }
                prev = next;
            }
            return best <= tolerance;
        }

        internal static Vec2F ClosestOnSegment(Vec2F a, Vec2F b, Vec2F p)
        {
            Vec2F ab = b - a;
            float len2 = ab.LengthSquared;
            if (len2 == 0)
            {
                return a;
            }
            float t = Math.Max(0, Math.Min(1, Vec2F.Dot(p - a, ab) / len2));
            return a + ab * t;
        }

        internal Vec2F[] Flatten()
        {
            Vec2F[] result = new Vec2F[Steps + 1];
            for (int i = 0; i <= Steps; i++)
            {
                result[i] = Evaluate(i / (float)Steps);
            }
            return result;
        }
    }
}
