/*
 * Converts sizes between bytes and the B, KB and KB1000 units and formats byte counts as text.
 * GetFileSizeString(long) picks a display unit by threshold and then scales the value by that
 * unit's divisor.
 */
using System;

namespace DccValidationLib.FileSize
{
    public class FileSize
    {        
        /// <summary>
        /// KB1000 is 1000 KB of 1024 bytes, so 2 KB1000 gives 2 * 1,024,000 = 2,048,000 bytes;
        /// unlisted units return size unchanged.
        /// </summary>
        public static int ConvertToBytes(int size, FileSizeUnit unit)
        {
            switch(unit)
            {
                case FileSizeUnit.B:
                    return size;

                case FileSizeUnit.KB:
                    return size * kb;

                case FileSizeUnit.KB1000:
                    return size * kb1000;

                default:
                    return size;
            }
        }

        public static int ConvertToBytes(double size, FileSizeUnit unit)
        {
            // Scales by the byte count of one unit and rounds to the nearest int, so 1.5 KB
            // becomes 1536.
            size = size * ConvertToBytes(1, unit);
            return Convert.ToInt32(size);
        }

        private static FileSizeUnit GetAppropriateDisplayUnit(long number)
        {
            if (number >= kb1000)
            {
                return FileSizeUnit.KB1000;
            }
            if (number >= kb)
            {
                return FileSizeUnit.KB;
            }
            return FileSizeUnit.B;
        }

        public static string GetFileSizeString(long sizeLong, FileSizeUnit unit)
        {
            string format = "{0:,0.00}";

            double size = sizeLong;

            switch (unit)
            {
                case FileSizeUnit.B:
                    return string.Format(format + " B", size);

                case FileSizeUnit.KB:
                    return string.Format(format + " KB", size / kb);

                case FileSizeUnit.KB1000:
                    // KB1000 text divides by mb (1,048,576), not kb1000, so 2,048,000 bytes shows
                    // as 1.95 MB.
                    return string.Format(format + " MB", size / mb);
            }

            return size + "?";
        }

        public static string GetFileSizeString(long size)
        {
            FileSizeUnit unit = GetAppropriateDisplayUnit(size);
            return GetFileSizeString(size, unit);
        }

        public const int kb = 1024;
        public const int kb1000 = 1000 * kb;
        public const int mb = 1024 * kb;
    }
}
