/*
 * Packs a bool array into an int and back, with index i standing for bit i counted from the least
 * significant end, and tests whether every entry of an array is true.
 */
using System;

namespace DynRefEditor.Convert
{
    public class BinaryUtils
    {
        /// <summary>
        /// An empty array counts as all true.
        /// </summary>
        public static bool IsAllTrue(bool[] bitArray)
        {
            foreach (var bit in bitArray)
            {
                if (!bit)
                    { return false; }
            }
            return true;
        }

        public static bool[] Int32ToBoolArray(int value, int arrayLength)
        {
            // Bits past arrayLength are dropped: 5 with length 4 gives "101", padded to "0101",
            // reversed to [true,false,true,false].
            var charArray = System.Convert.ToString(value, 2).PadLeft(arrayLength, '0').ToCharArray();
            Array.Reverse(charArray);
            var boolArray = new bool[arrayLength];
            for (int i = 0; i < arrayLength; i++)
                { boolArray[i] = charArray[i] == '1'; }
            return boolArray;
        }

        public static Int32 BoolArrayToInt32(bool[] boolArray)
        {
            var charArray = new char[boolArray.Length];
            for (int i = 0; i < boolArray.Length; i++)
                { charArray[i] = boolArray[i] ? '1' : '0'; }
            Array.Reverse(charArray);
            // Reversing puts index 0 last, so [true,false,true] reads "101" and yields 5; an empty
            // array returns 0 without parsing.
            return charArray.Length == 0 ? 0 : System.Convert.ToInt32(new string(charArray), 2);
        }
    }
}
