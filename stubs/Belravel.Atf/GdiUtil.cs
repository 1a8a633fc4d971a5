// Stand-in for the outside Belravel.Atf framework: GdiUtil's geometry helpers (point/rectangle transforms,
// curve-rectangle intersection). Written from this project's callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Belravel.Atf.VectorMath;

namespace Belravel.Atf
{
    public static class GdiUtil
    {
        public static Point Transform(Matrix matrix, Point p)
        {
            Point[] pts = { p };
            matrix.TransformPoints(pts);
            return pts[0];
        }

        public static PointF Transform(Matrix matrix, PointF p)
        {
            PointF[] pts = { p };
            matrix.TransformPoints(pts);
            return pts[0];
        }

        public static Rectangle Transform(Matrix matrix, Rectangle r)
        {
            return Rectangle.Round(Transform(matrix, (RectangleF)r));
        }

        public static RectangleF Transform(Matrix matrix, RectangleF r)
        {
            PointF[] pts = { new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom) };
            matrix.TransformPoints(pts);
            return MakeRectangle(pts[0], pts[1]);
        }

        public static Point InverseTransform(Matrix matrix, Point p)
        {
            using (Matrix inverse = matrix.Clone())
            {
                inverse.Invert();
                return Transform(inverse, p);
            }
        }

        public static PointF InverseTransform(Matrix matrix, PointF p)
        {
            using (Matrix inverse = matrix.Clone())
            {
                inverse.Invert();
                return Transform(inverse, p);
            }
        }

        public static Rectangle InverseTransform(Matrix matrix, Rectangle r)
        {
            using (Matrix inverse = matrix.Clone())
            {
                inverse.Invert();
                return Transform(inverse, r);
            }
        }

        public static RectangleF InverseTransform(Matrix matrix, RectangleF r)
        {
            using (Matrix inverse = matrix.Clone())
            {
                inverse.Invert();
                return Transform(inverse, r);
            }
        }

        public static RectangleF MakeRectangle(PointF a, PointF b)
        {
            return RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        public static Rectangle MakeRectangle(Point a, Point b)
        {
            return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        /// <summary>True if the curve passes through the rectangle grown by tolerance.</summary>
        public static bool Intersects(BezierCurve2F curve, RectangleF rect, float tolerance)
        {
            RectangleF r = RectangleF.Inflate(rect, tolerance, tolerance);
            Vec2F[] pts = curve.Flatten();
            for (int i = 1; i < pts.Length; i++)
            {
                if (SegmentIntersects(pts[i - 1], pts[i], r))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool SegmentIntersects(Vec2F a, Vec2F b, RectangleF r)
        {
            // Liang-Barsky clipping of segment ab against r.
            float t0 = 0, t1 = 1;
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float[] p = { -dx, dx, -dy, dy };
            float[] q = { a.X - r.Left, r.Right - a.X, a.Y - r.Top, r.Bottom - a.Y };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0)
                    {
                        return false;
                    }
                }
                else
                {
                    float t = q[i] / p[i];
                    if (p[i] < 0)
                    {
                        t0 = Math.Max(t0, t);
                    }
                    else
                    {
                        t1 = Math.Min(t1, t);
                    }
                    if (t0 > t1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
