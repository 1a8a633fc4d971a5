using System;

using Belravel.Atf.VectorMath;

namespace Home.Scene
{
    /// <summary>
    /// Helpers for the corner points of screens and other four-cornered scene shapes.
    /// </summary>
    public class PointUtils
    {
        /// <summary>
        /// How far from zero the cosine of a corner may be and still count as a right angle.
        /// </summary>
        private const float kRightAngleTolerance = 0.001f;

        /// <summary>
        /// True when the four points, given in winding order, form a rectangle: at every corner
        /// both edges have length and meet at a right angle.
        /// </summary>
        public static bool PointsFormQuad(Vec3F point0, Vec3F point1, Vec3F point2, Vec3F point3)
        {
            Vec3F[] points = new Vec3F[] { point0, point1, point2, point3 };
            for (int i = 0; i < points.Length; ++i)
            {
                Vec3F toPrevious = points[(i + points.Length - 1) % points.Length] - points[i];
                Vec3F toNext = points[(i + 1) % points.Length] - points[i];
                if (toPrevious.Length == 0.0f || toNext.Length == 0.0f)
                {
                    return false;
                }

                float cosine = Vec3F.Dot(toPrevious, toNext) / (toPrevious.Length * toNext.Length);
                if (Math.Abs(cosine) > kRightAngleTolerance)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rounds each coordinate to the given number of decimal places.
        /// </summary>
        public static Vec3F RoundPoint(Vec3F point, int decimals)
        {
            return new Vec3F((float)Math.Round(point.X, decimals), (float)Math.Round(point.Y, decimals), (float)Math.Round(point.Z, decimals));
        }
    }
}
