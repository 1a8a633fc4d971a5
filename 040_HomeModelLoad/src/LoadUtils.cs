/*
 * Shared helpers for the loaders: splitting space-separated text into typed arrays, rounding
 * offsets up to an alignment, reading a whole file, and reinterpreting a uint's bits as a float.
 */
using System;
using System.Globalization;
using System.IO;

namespace Home.Model.Load {
    public static class LoadUtils {
        private delegate void ParseDelegate<T>(string s, out T t);

        /// <summary>
        /// Splits on spaces and parses each token into dataOut in order, so "1.5 2 3" gives 1.5, 2
        /// and 3. The end of the string always closes a token, so empty text or a trailing space
        /// yields an empty token that the parsers reject. More tokens than slots throws
        /// IndexOutOfRangeException, and fewer tokens leave later slots untouched.
        /// </summary>
        private static unsafe void Parse<T>(string dataIn, T[] dataOut, ParseDelegate<T> parseDelegate) {
            int tokenBegin = 0;
            int dataOutIndex = 0;
            for (int i = 0; i <= dataIn.Length; ++i) {
                // chars are delimited with ' '
                if ((i == dataIn.Length) || (dataIn[i] == ' ' && i > tokenBegin)) {
                    string token = dataIn.Substring(tokenBegin, i - tokenBegin);
                    parseDelegate.Invoke(token, out dataOut[dataOutIndex++]);
                    tokenBegin = i + 1;
                }
            }
        }

        public static void ParseFloat(string s, out float v) {
            // The invariant culture keeps a dot as the decimal point whatever the machine's
            // locale.
            v = float.Parse(s, CultureInfo.InvariantCulture);
        }

        public static void ParseUShort(string s, out ushort v) {
            v = ushort.Parse(s);
        }

        public static void ParseUInt(string s, out uint v) {
            v = uint.Parse(s);
        }

        public static void ParseHexUInt(string s, out uint v) {
            v = uint.Parse(s, NumberStyles.AllowHexSpecifier);
        }

        public static void Parse(string dataIn, float[] dataOut) {
            Parse(dataIn, dataOut, ParseFloat);
        }

        public static void Parse(string dataIn, ushort[] dataOut) {
            Parse(dataIn, dataOut, ParseUShort);
        }

        public static void Parse(string dataIn, uint[] dataOut) {
            Parse(dataIn, dataOut, ParseUInt);
        }

        public static void ParseHex(string dataIn, uint[] dataOut) {
            Parse(dataIn, dataOut, ParseHexUInt);
        }

        /// <summary>
        /// Rounds up to a multiple of a power-of-two alignment: Align(184, 128) = 256, and
        /// Align(256, 128) stays 256.
        /// </summary>
        public static uint Align(uint val, uint alignment) {
            return (val + alignment - 1) & ~(alignment - 1);
        }

        public static void Swap<T>(ref T t1, ref T t2) {
            T tmp = t1;
            t1 = t2;
            t2 = tmp;
        }

        /// <summary>
        /// Opens a binary file, reads the contents of the file into a byte array, and then closes the file.
        /// </summary>
        /// <param name="path">The file to open for reading.</param>
        /// <returns>A byte array containing the contents of the file.</returns>
        public static byte[] ReadAllBytes(string path) {
            byte[] bytes;
            // FileShare.ReadWrite lets the file be opened while another process has it open for
            // writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                int index = 0;
                long fileLength = fs.Length;
                if (fileLength > int.MaxValue)
                    throw new IOException("File too long");
                int count = (int)fileLength;
                bytes = new byte[count];
                // Read may return fewer bytes than requested, so this loops until the whole length
                // is in; a return of 0 means the file ended early.
                while (count > 0) {
                    int n = fs.Read(bytes, index, count);
                    if (n == 0)
                        throw new InvalidOperationException("End of file reached before expected");
                    index += n;
                    count -= n;
                }
            }
            return bytes;
        }

        public static unsafe float UIntToFloat(uint i) {
            // Keeps the bit pattern rather than converting the value: 0x3F800000 becomes 1.0f.
            return *(float*)&i;
        }

        public static bool IsAPow2(int value) {
            // A power of two has one set bit, so clearing it with value - 1 leaves 0: 128 & 127 =
            // 0.
            return value != 0 && (value & (value - 1)) == 0;
        }
    }
}
