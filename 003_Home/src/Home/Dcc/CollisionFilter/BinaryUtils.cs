using System;

namespace Home.Dcc.CollisionFilter
{
    public class BinaryUtils
    {
        /// <summary>
        /// "0011" gives {'1','1','0','0'}, so index 0 is the string's last character.
        /// </summary>
        public static char[] GetReverseCharArray(string value)
        {
            char[] chars = value.ToCharArray();
            Array.Reverse(chars);
            return chars;
        }

        /// <summary>
        /// '1' is true; every other character is false.
        /// </summary>
        public static bool[] GetBoolArray(char[] chars)
        {
            bool[] bits = new bool[chars.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                bits[i] = chars[i] == '1';
            }
            return bits;
        }
    }
}
