/*
 * Accumulates an axis-aligned box from points or other boxes and derives its center, half-sizes
 * and an enclosing sphere. A box is started with Reset, grown with either Extend overload, then
 * queried; the Calc methods only read the six fields.
 */
using System;

namespace MdlViewer
{
    public struct BoxBound
    {
        public float MinX;
        public float MinY;

        public float MinZ;
        public float MaxX;
        public float MaxY;

        public float MaxZ;

        /// <summary>
        /// Sets each minimum to the largest float and each maximum to the most negative one, so the
        /// first Extend call replaces all six values.
        /// </summary>
        public void Reset()
        {
            MinX = Single.MaxValue;
            MinY = Single.MaxValue;
            MinZ = Single.MaxValue;
            MaxX = Single.MinValue;
            MaxY = Single.MinValue;
            MaxZ = Single.MinValue;
        }

        public void Extend(float x, float y, float z)
        {
            // The min and max tests are separate ifs, not else-if, because right after Reset a
            // single point must set both bounds of each axis.
            if (x < MinX)
            {
                MinX = x;
            }
            if (x > MaxX)
            {
                MaxX = x;
            }

            if (y < MinY)
            {
                MinY = y;
            }
            if (y > MaxY)
            {
                MaxY = y;
            }

            if (z < MinZ)
            {
                MinZ = z;
            }
            if (z > MaxZ)
            {
                MaxZ = z;
            }
        }

        /// <summary>
        /// Merges another box into this one, giving the smallest box that holds both; merging a
        /// freshly reset box changes nothing.
        /// </summary>
        public void Extend(BoxBound bound)
        {
            if (bound.MinX < MinX)
            {
                MinX = bound.MinX;
            }
            if (bound.MinY < MinY)
            {
                MinY = bound.MinY;
            }
            if (bound.MinZ < MinZ)
            {
                MinZ = bound.MinZ;
            }
            if (bound.MaxX > MaxX)
            {
                MaxX = bound.MaxX;
            }
            if (bound.MaxY > MaxY)
            {
                MaxY = bound.MaxY;
            }
            if (bound.MaxZ > MaxZ)
            {
                MaxZ = bound.MaxZ;
            }
        }

        public void CalcCenter(out float x, out float y, out float z)
        {
            x = (MinX + MaxX) * 0.5f;
            y = (MinY + MaxY) * 0.5f;
            z = (MinZ + MaxZ) * 0.5f;
        }

        public void CalcExtents(out float x, out float y, out float z)
        {
            x = (MaxX - MinX) * 0.5f;
            y = (MaxY - MinY) * 0.5f;
            z = (MaxZ - MinZ) * 0.5f;
        }

        public void CalcBoundSphere(out float x, out float y, out float z, out float r)
        {
            float xr, yr, zr;
            this.CalcExtents(out xr, out yr, out zr);
            this.CalcCenter(out x, out y, out z);
            // The radius is the half-diagonal, so the sphere passes through the box corners: for a
            // box from 0 to 2 on every axis the extents are 1 and r is sqrt(3), about 1.73.
            r = (float)Math.Sqrt(xr * xr + yr * yr + zr * zr);
        }
    }
}
