/*
 * Holds one compression group parsed from a "key+value|key+value" string, and orders groups by
 * number. CreateCompData fills a new instance from one ';'-separated group by matching lowercased
 * keys against the GetArgs key constants and converting each value to int or bool.
 * CompareByGroupNum gives the ascending order used to sort the group list before the preset is
 * written.
 */
using System;

namespace NonAvatarAnimCompPreset
{
    public class CompressionData
    {
        private int m_groupNumber;
        public int GroupNumber
        {
            get { return m_groupNumber; }
            set { m_groupNumber = value; }
        }

        private bool m_enable;
        public bool Enable
        {
            get { return m_enable; }
            set { m_enable = value; }
        }

        private bool m_includeDescendants;
        public bool IncludeDescendants
        {
            get { return m_includeDescendants; }
            set { m_includeDescendants = value; }
        }

        private int m_compValue;
        public int CompValue
        { 
            get { return m_compValue; } 
            set { m_compValue = value; }
        }

        private string m_joints;
        public string Joints
        {
            get { return m_joints; }
            set { m_joints = value; }
        }

        /// <summary>
        /// Create Data From CommandLine
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static CompressionData CreateCompData(string input)
        {
            // Spaces are dropped before splitting, so they may appear anywhere, including inside
            // joint names. Keys are lowercased but values keep their case. Unknown keys are
            // ignored, and missing ones leave the defaults (0, false, null).
            input = input.Replace(" ", "");
            string[] inputValues = input.Split('|');
            CompressionData compData = new CompressionData();
            foreach (string msg in inputValues)
            {
                string key = msg.Split('+')[0].ToLower();
                // Only the first two '+' segments are read, so "comp+5+x" yields 5. A part without
                // '+' throws here, which is why callers run IsValidInput first.
                string value = msg.Split('+')[1];
                switch (key)
                {
                    case GetArgs.Key_Num:
                        compData.GroupNumber = Convert.ToInt32(value);
                        break;
                    case GetArgs.Key_Enable:
                        compData.Enable = Convert.ToBoolean(value);
                        break;
                    case GetArgs.Key_Include:
                        compData.IncludeDescendants = Convert.ToBoolean(value);
                        break;
                    case GetArgs.Key_Comp:
                        compData.CompValue = Convert.ToInt32(value);
                        break;
                    case GetArgs.Key_Joints:
                        compData.Joints = value;
                        break;
                    default:
                        break;
                }
            }
            return compData;
        }

        /// <summary>
        /// From GroupNum Minus to Plus
        /// </summary>
        public static int CompareByGroupNum(CompressionData compData_1, CompressionData compData_2)
        {
            // A negative result puts compData_1 first, so group 1 comes before group 2 and
            // negative numbers come before zero.
            if (compData_1.GroupNumber == compData_2.GroupNumber)
                return 0;
            else if(compData_1.GroupNumber > compData_2.GroupNumber)
                return 1;
            else
                return -1;
        }
    }
}
