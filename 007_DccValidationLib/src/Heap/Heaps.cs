/*
 * Keeps running byte totals per heap type, and the normalized file paths added to each, in static
 * dictionaries shared by every caller until Reset clears both. AddFileToHeap records a path once,
 * adds the file's length through AddBytesToHeap and returns Info or Warning log entries.
 * ValidateHeapUsage converts a limit to bytes and compares it with Usage through ValidateCommon.
 * When that check reports an Error, it appends the size of each recorded file.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DccValidationLib.Validations;
using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Limits;

using Home.Core;

namespace DccValidationLib.Heap
{
    public class Heaps
    {
        public static void Reset()
        {
            _perHeapFiles.Clear();
            _heaps.Clear();
        }

        /// <summary>
        /// Creates an empty list the first time a type is asked for, so callers always get a list
        /// back.
        /// </summary>
        static List<string> HeapFiles(HeapType type)
        {
            if ( ! _perHeapFiles.ContainsKey(type))
            {
                _perHeapFiles.Add(type, new List<string>());
            }                  
            return _perHeapFiles[type];
        }

        static void AddBytesToHeap(HeapType type, long bytes)
        {
            if (_heaps.ContainsKey(type))
            {
                _heaps[type] += bytes;
            }
            else
            {
                _heaps[type] = bytes;
            }
        }

        /// <summary>
        /// The message is built after the addition, so its total already includes these bytes.
        /// </summary>
        public static LogEntries AddBytesToHeap(HeapType type, long bytes, string description)
        {
            LogEntries entries = new LogEntries();

            AddBytesToHeap(type, bytes);

            string message = Descriptions.DescribeBytesAddedToHeap(type, Usage(type), bytes, description);
            LogEntry logEntry = new LogEntry(LogSeverity.Info, null, null, "Adding", message);
            entries.Add(logEntry);

            return entries;
        }

        public static LogEntries AddFileToHeap(HeapType type, string path)
        {
            LogEntries entries = new LogEntries();

            // Paths are normalized and lowercased before the duplicate check, so two spellings
            // that normalize and lowercase alike count only once.
            path = PathUtils.GetNormalizedPath(path).ToLower();

            // Make sure its not already there
            if (HeapFiles(type).Contains(path))
            {
                // A repeated path returns no entries and adds no bytes.
                return entries;
            }

            // Add it
            HeapFiles(type).Add(path);

            // Load it
            FileInfo fileInfo = new FileInfo(path);
            // The path is already recorded at this point, so a missing file is not counted later
            // even if it appears; it only yields a Warning.
            if (fileInfo.Exists)
            {
                entries.AddRange(AddBytesToHeap(type, fileInfo.Length, path));
            }
            else
            {
                entries.Add(new LogEntry(LogSeverity.Warning, null, null, "Missing file", path));
            }

            return entries;
        }

        /// <summary>
        /// Returns 0 for a type that has had no bytes added.
        /// </summary>
        public static long Usage(HeapType type)
        {
            if ( ! _heaps.ContainsKey(type))
            {
                return 0;
            }

            return _heaps[type]; 
        }

        public static LogEntries ValidateHeapUsage(HeapType type, double limit, FileSizeUnit unit, string category)
        {
            LogEntries entries = new LogEntries();

            // The double overload allows fractional limits, e.g. 1.5 KB1000 gives 1,536,000 bytes.
            long limitBytes = FileSize.FileSize.ConvertToBytes(limit, unit);
            long usageBytes = Usage(type);

            LogSeverity severity = LogSeverity.Error;
            entries = ValidateCommon.ValidateMemoryUsage(severity, usageBytes, limitBytes, category);

            // Per-file sizes are listed only when the pool is over its limit. Each file is re-read
            // from disk, and a file that no longer exists is skipped.
            if (entries.ContainsSeverity(severity))
            {
                string prefix = "Check file size - ";
                // List the file sizes for the user to inspect
                foreach (var file in HeapFiles(type))
                {
                    FileInfo fileInfo = new FileInfo(file);
                    if ( ! fileInfo.Exists)
                    {
                        continue;
                    }
                    // E.g. "Check file size - c:/x/a.mdl (1.50 MB)" for a 1,572,864-byte file.
                    string message = prefix + file + " (" + FileSize.FileSize.GetFileSizeString(fileInfo.Length) + ")";
                    LogEntry logEntry = new LogEntry(LogSeverity.Warning, null, null, category, message);
                    entries.Add(logEntry);
                }
            }

            return entries;
        }

        // Private: Track bytes per type of heap
        private static Dictionary<HeapType, long> _heaps = new Dictionary<HeapType, long>();

        // Private: Track the actual file names that were encountered
        private static Dictionary<HeapType, List<string>> _perHeapFiles = new Dictionary<HeapType, List<string>>();
    }
}
