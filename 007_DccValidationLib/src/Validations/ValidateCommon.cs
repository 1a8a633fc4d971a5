/*
 * Compares file sizes and memory use against byte limits and reports each result as log entries.
 * ValidateMemoryUsage builds the closing pair of entries that the file checks end with.
 * ValidateSingleFilesize wraps ValidateMultipleFilesize with alignment 1, which sums the aligned
 * sizes of the existing files. ValidateMaximumTextureSize loads a model and sends each oversized
 * texture through the single-file check.
 */
using Home.BAR;
using Home.Core;
using Home.Model.Load;
using Home.Object;
using System.Collections.Generic;
using System.IO;

using DccValidationLib.FileSize;
using DccValidationLib.Heap;
using DccValidationLib.Limits;
using DccValidationLib.Log;
using DccValidationLib.Model;

namespace DccValidationLib.Validations
{
    public class ValidateCommon
    {
        /// <summary>
        /// Alignment 1 leaves every size unchanged, because any size modulo 1 is 0.
        /// </summary>
        public const int NoAlignment = 1;
        public static LogEntries ValidateMemoryUsage(LogSeverity overBudgetSeverity, long byteUsage, long byteLimit, string category)
        {
            var logEntries = new LogEntries();

            // Usage equal to the limit counts as within budget and logs Info; only usage strictly
            // greater than the limit takes overBudgetSeverity.
            LogSeverity logLevel = (byteUsage > byteLimit) ? overBudgetSeverity : LogSeverity.Info;

            var description = Descriptions.DescribeMemoryUsage(byteLimit, byteUsage);
            // The description entry carries the judged severity, while the second entry, with the
            // raw numbers, is always Info.
            logEntries.Add(new LogEntry(logLevel, null, null, category, description, null));
            logEntries.Add(new LogEntry(LogSeverity.Info, null, null, category, string.Format("Usage/Limit = {0}/{1}", byteUsage, byteLimit), null));

            return logEntries;
        }

        public static LogEntries ValidateSingleFilesize(FileInfo fileInfo, LogSeverity severity, FileSizeUnit unit, int limit, string category)
        {
            return ValidateMultipleFilesize(new List<FileInfo> { fileInfo }, severity, unit, limit, 1, category);
        }

        /// <summary>
        /// Rounds up to the next multiple: 1000 bytes with alignment 256 leaves remainder 232,
        /// giving 1000 + 256 - 232 = 1024. A zero alignment returns bytes unchanged, which also
        /// avoids the modulo by zero.
        /// </summary>
        private static long GetAligned(long bytes, long alignment)
        {
            if (alignment == 0)
                return bytes;

            long remainder = bytes % alignment;
            if (remainder == 0)
                return bytes;

            return (bytes + alignment) - remainder;
        }

        public static LogEntries ValidateMultipleFilesize(List<FileInfo> fileInfos, LogSeverity severity, FileSizeUnit unit, int limit, long alignment, string category)
        {
            // The limit is converted to bytes once, and the summed usage is compared against it
            // only after all files are added.
            int bytesLimit = FileSize.FileSize.ConvertToBytes(limit, unit);

            var logEntries = new LogEntries();

            long byteUsage = 0;

            foreach (var fi in fileInfos)
            {
                // Files that don't exist are skipped without an entry and add nothing to the
                // usage.
                if (fi.Exists)
                {
                    long sizeBefore = fi.Length;
                    long sizeAfter = GetAligned(sizeBefore, alignment);
                    byteUsage += sizeAfter;
                    // The entry shows the aligned size first, then the alignment, then the
                    // original size.
                    string info = string.Format("Added {0} ({1}). Size before {2} alignment: {3}.",
                        fi.Name,
                        FileSize.FileSize.GetFileSizeString(sizeAfter, FileSizeUnit.B),
                        FileSize.FileSize.GetFileSizeString(alignment, FileSizeUnit.B),
                        FileSize.FileSize.GetFileSizeString(sizeBefore, FileSizeUnit.B),
                        "");

                    logEntries.Add(new LogEntry(LogSeverity.Info, null, null, category, info));
                }
            }

            // The limit applies to the total of all aligned files, not to each file.
            logEntries.AddRange(ValidateMemoryUsage(severity, byteUsage, bytesLimit, category));

            return logEntries;
        }

        public static LogEntries ValidateMaximumTextureSize(string modelFilePath, LogSeverity severity, FileSizeUnit unit, int limit)
        {
            var logEntries = new LogEntries();
            ModelData modeldata = null;

            // Entries from loading the model are kept even when loading fails; a null modeldata
            // then returns them with no texture checks.
            logEntries.AddRange(ResourceValidatorBase.GetModelData(modelFilePath, out modeldata));

            if (modeldata == null)
                return logEntries;

            foreach (var mat in modeldata.materials)
            {
                foreach (var t in mat.textures)
                {
                    var source = PathUtils.GetWorkingPath(t.filename);
                    var fileInfo = new FileInfo(source);

                    var textureLimit = FileSize.FileSize.ConvertToBytes(limit, unit);

                    // A missing texture is reported at the given severity with its full path.
                    // Textures at or under the limit add nothing, and larger ones go through
                    // ValidateSingleFilesize, which always flags them because their size exceeds
                    // that same limit.
                    if (!fileInfo.Exists)
                    {
                        logEntries.Add(new LogEntry(severity, null, null,
                            "Referenced file is missing.", fileInfo.FullName));
                    }
                    else if (fileInfo.Length > textureLimit)
                    {
                        logEntries.AddRange(ValidateSingleFilesize(fileInfo, severity,
                            unit, limit, "Maximum Texture Size"));
                    }
                }
            }

            return logEntries;
        }
    }
}
