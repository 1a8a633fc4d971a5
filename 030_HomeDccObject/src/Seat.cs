/*
 * Holds a seat's location, angle, height and recline, and compares seats loosely: recline and
 * height must match exactly, while location distance and angle difference may each be at most
 * 0.0001.
 */
using System;

namespace Home.Dcc.Object
{
    public class Seat : IObjectComparable
    {
        #region Members

        private Point3D m_location = new Point3D();
        private float m_angle = 0.0f;
        private float m_height = 0.0f;
        private int m_recline = 0;

        #endregion

        #region Public Properties

        public Point3D Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

        public float Angle
        {
            get { return m_angle; }
            set { m_angle = value; }
        }

        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public int Recline
        {
            get { return m_recline; }
            set { m_recline = value; }
        }

        #endregion

        #region Private Functions

		private static bool IsEquivalent(Seat a, Seat b)
        {
            const float epsilon = 0.0001f;
            double distance = a.Location.Distance(b.Location);
            // Angles are compared by raw difference, so 0 and 360 count as different seats.
            double angleDifference = Math.Abs(b.Angle - a.Angle);

            if (a.Recline != b.Recline)
                return false;
            if (a.Height != b.Height)
                return false;
            // A difference of exactly epsilon still passes, because the test is strictly
            // greater-than.
            if (distance > epsilon)
                return false;
            if (angleDifference > epsilon)
                return false;

            return true;
        }

        #endregion

        #region IObjectComparable Members

        /// <summary>
        /// Leaves out height and recline, so seats differing only there print alike.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1}", m_location.ToString(), m_angle);
        }

        public bool IsEquivalent(object a)
        {
            // Null or non-Seat arguments give false, because the is test fails before the static
            // overload runs.
            return (a is Seat && Seat.IsEquivalent(this, a as Seat));
        }

        #endregion
    }
}
