/*
 * Holds a single-precision 3D point that can be built from numbers, a list or a space-separated
 * string. Points are compared by Euclidean distance with a fixed 0.0001 tolerance.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Home.Dcc.Object
{
    public class Point3D
    {
        public Point3D()
        {
            m_x = 0.0f;
            m_y = 0.0f;
            m_z = 0.0f;
        }

        public Point3D(float x, float y, float z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        /// <summary>
        /// The list must hold at least three boxed floats; a boxed double or int fails the unboxing
        /// cast.
        /// </summary>
        public Point3D(ArrayList floatArrayListXYZ)
        {
            m_x = (float)floatArrayListXYZ[0];
            m_y = (float)floatArrayListXYZ[1];
            m_z = (float)floatArrayListXYZ[2];
        }

        public Point3D(string data)
        {
            // Only the first three space-separated tokens are read, so '1.5 2 -3' gives
            // (1.5,2,-3); fewer tokens or an unparsable one throws.
            string[] arry = data.Split(" ".ToCharArray());

            // Ensure parsing float doesn't have problems when we have commas for comma separated values
            m_x = float.Parse( arry[0], CultureInfo.InvariantCulture);
            m_y = float.Parse( arry[1], CultureInfo.InvariantCulture);
            m_z = float.Parse( arry[2], CultureInfo.InvariantCulture);
        }

        public double Distance(Point3D point3D)
        {
            float dx = m_x - point3D.X;
            float dy = m_y - point3D.Y;
            float dz = m_z - point3D.Z;
            return System.Math.Sqrt(dx*dx + dy*dy + dz*dz);
        }

        /// <summary>
        /// Returns a new array on each call, so changing it leaves the point unchanged.
        /// </summary>
        public float[] GetFloat3()
        {
            float[] vec = new float[3];
            vec[0] = m_x;
            vec[1] = m_y;
            vec[2] = m_z;
            return vec;
        }

        public override string ToString()
        {
            return string.Format("({0},{1},{2})", m_x, m_y, m_z);
        }

        public bool IsEquivalent(Point3D p)
        {
            // The comparison is strict, so points exactly 0.0001 apart are not equivalent.
            return this.Distance(p) < 0.0001f;
        }

        public float X
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public float Y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        public float Z
        {
            get { return m_z; }
            set { m_z = value; }
        }

        private float m_x;
        private float m_y;
        private float m_z;
    }
}
