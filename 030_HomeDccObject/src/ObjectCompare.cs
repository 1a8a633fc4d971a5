/*
 * Provides equivalence checks and change counting for object lists, plus the matrix and light
 * types that scene data carries. ObjectCompare delegates to IObjectComparable, and Light
 * implements it by comparing location within a small tolerance together with the mask string.
 * Lists are compared position by position, so a reorder or an insertion shows up as changes rather
 * than as a move.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Home.Dcc.Object
{
    public class ObjectCompare<T>
    {
        public static bool IsEquivalent(T a, T b)
        {
            // Anything not implementing IObjectComparable, null included, makes the pair
            // non-equivalent, even when both are null.
            var objA = a as IObjectComparable;
            var objB = b as IObjectComparable;
            
            if (objA == null || objB == null) { return false; }

            return objA.IsEquivalent(objB);
        }

        public static bool IsEquivalent(List<T> alist, List<T> blist)
        {
            // Lists of different length are never equivalent; otherwise the elements at each index
            // must match.
            if (alist.Count != blist.Count) { return false; }

            for (int i = 0; i < alist.Count; i++)
            {
                if (!ObjectCompare<T>.IsEquivalent(alist[i], blist[i])) { return false;}
            }

            return true;
        }

        public static string GetChangeDescription(List<T> before, List<T> after, string type)
        {
            // Count up the number of added, changed, or removed objects in the lists

            int numChanged = 0;
            int numDeleted = 0;
            int numAdded = 0;

            // Pairs items by index: with 3 before and 5 after, indices 0 to 2 are compared and may
            // count as changed, while indices 3 and 4 count as added.
            int maxCount = Math.Max(before.Count, after.Count);
            for (int index = 0; index < maxCount; index++)
            { 
                // Figure out if we have a before and after object

                bool hasBefore = index < before.Count; 
                bool hasAfter = index < after.Count; 

                // Compare the before and after objects to see if anything has changed

                if( hasBefore && hasAfter)
                {
                    if (!IsEquivalent(before[index], after[index])) { numChanged++; }
                }
                else
                {
                    if (hasBefore && !hasAfter) { numDeleted++; }
                    if (!hasBefore && hasAfter) { numAdded++; }
                }
            }

            // Returns an empty string when nothing differs; one change and two deletions of type
            // 'lights' give 'Changed 1 lights... Deleted 2 lights... '.
            string description = string.Empty;
            if (numChanged > 0) { description += string.Format("Changed {0} {1}... ", numChanged, type); }
            if (numDeleted > 0) { description += string.Format("Deleted {0} {1}... ", numDeleted, type); }
            if (numAdded > 0) { description += string.Format("Added {0} {1}... ", numAdded, type); }

            return description;
        }
    }

    public class Matrix44
    {
        public Matrix44()
        {
        }

        public Matrix44(string data)
        {
            // Splits on single spaces and fills entries in order; a token that fails to parse
            // leaves its entry at 0, and fewer than 16 tokens leave the remaining entries at 0.
            string[] arry = data.Split(" ".ToCharArray());

            for (int i = 0; i < arry.Length; i++)
            {
                if (i >= data.Length) { break; }
                try
                {
                    m_data[i] = (float)Convert.ToDouble(arry[i], CultureInfo.InvariantCulture);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sums the absolute differences of all 16 entries, so identical matrices give 0 and one
        /// entry off by 0.5 gives 0.5; the sum is kept as a float and widened to double on return.
        /// </summary>
        public double Distance(Matrix44 matrix44)
        {
            float distance = 0.0f;
            for (int i = 0; i < 16; i++)
            {
                distance += Math.Abs(m_data[i] - matrix44.Data[i]);
            }

            return distance;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            bool firstEntry = true;
            foreach (float fl in m_data)
            {
                if (!firstEntry)
                {
                    sb.Append(" ");
                }
                sb.Append(fl);
                firstEntry = false;
            }

            return sb.ToString();
        }

        public float[] Data
        {
            get { return m_data; }

        }
        private float[] m_data = new float[16];
    }

    public class Light : IObjectComparable
    {
        public Light()
        {
        }

        /// <summary>
        /// Two lights match when their locations lie within 0.0001 of each other and their Mask
        /// strings are equal; Transform takes no part in the comparison.
        /// </summary>
        public static bool IsEquivalent(Light a, Light b)
        {
            float tolerance = 0.0001f;

            double dist = a.Location.Distance(b.Location);
            if (dist > tolerance)
            {
                return false;
            }

            if (a.Mask != b.Mask)
            {
                return false;
            }

            return true;
        }

        public static bool IsEquivalent(List<Light> alist, List<Light> blist)
        {
            if (alist.Count != blist.Count) { return false; }

            for (int i = 0; i < alist.Count; i++)
            {
                if (!Light.IsEquivalent(alist[i], blist[i])) { return false; }
            }

            return true;
        }

        public override string ToString()
        {
            return string.Format("{0}", m_location.ToString());
        }

        public Point3D Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

        public Matrix44 Transform
        {
            get { return m_transform; }
            set { m_transform = value; }
        }

        public string Mask
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public bool IsEquivalent(object a)
        {
            // Any argument that is not a Light, including null, is not equivalent.
            return (a is Light) ? IsEquivalent(this, (a as Light)) : false;
        }

        /// <summary>
        /// Fields start non-null, so a new Light can be compared and printed before anything is
        /// assigned.
        /// </summary>
        private Point3D m_location = new Point3D();
        private Matrix44 m_transform = new Matrix44();
        private string m_mask = "";
    }
}
