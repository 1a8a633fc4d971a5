/*
 * Builds the message text that log entries use for heap additions, for memory usage against a
 * budget and for count limits.
 */
using System;
using Home.Core;
using Home.Object;
using DccValidationLib.Heap;
using DccValidationLib.Limits;
using DccValidationLib.FileSize;

namespace DccValidationLib.Log
{
    public class Descriptions
    {
        public static string DescribeBytesAddedToHeap(HeapType heap, Int64 numBytes, Int64 bytesAdded, string whatAdded)
        {
            string description = string.Format("{0,-6}\t- Adding {1,-15}  \tTotal is now {2,-15}  \tDescription: {3}",
                heap.ToString(),
                FileSize.FileSize.GetFileSizeString(bytesAdded),
                FileSize.FileSize.GetFileSizeString(numBytes),
                whatAdded);

            return description;
        }

        /// <summary>
        /// E.g. a budget of 1,048,576 and usage of 1,572,864 give "Uses 150% of memory (1.50
        /// MB/1.00 MB). This is 512.00 KB too much."; at or under budget the excess sentence is
        /// empty. A zero budget yields an infinite or undefined percentage rather than an
        /// exception.
        /// </summary>
        public static string DescribeMemoryUsage(Int64 byteBudget, Int64 byteUsage)
        {
            Int64 byteExcess = byteUsage - byteBudget;
            string byteExcessString = string.Format("This is {0} too much.", FileSize.FileSize.GetFileSizeString(byteExcess));
            string description = string.Format("Uses {0:0%} of memory ({1}/{2}). {3}",
                (double)byteUsage / (double)byteBudget,
                FileSize.FileSize.GetFileSizeString(byteUsage), FileSize.FileSize.GetFileSizeString(byteBudget),
                byteExcess > 0 ? byteExcessString : "");

            return description;
        }

        internal static string DescribeLimitUsage( int numUsage, int numLimit )
        {
            return string.Format("Uses {0}, limit is {1}.", numUsage, numLimit);
        }
    }
}
