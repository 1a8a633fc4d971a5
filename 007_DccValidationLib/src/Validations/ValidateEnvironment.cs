/*
 * Budgets an environment scene against the memory limits for its scene type. Heaps is reset first,
 * then the collision and probe files are added to MAIN, the model to HOST, the model again through
 * AddModelToVRAM, and each listed file to VRAM. The three ValidateHeapUsage calls come after all
 * the additions, so each one sees the full total. Size recommendations for the probe, the
 * collision file and the textures are only Warnings, as is a missing collision file.
 */
using Home.BAR;
using Home.Core;
using Home.Model.Load;
using Home.Object;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Heap;
using DccValidationLib.Limits;

namespace DccValidationLib.Validations
{
    public class ValidateEnvironment
    {
        public static LogEntries Validate(FileInfo modelFile, FileInfo probeFile,
            FileInfo collisionFile, SceneType envType, List<string> vramFiles)
        {
            var logEntries = new LogEntries();

            // Reset has to come before any AddFileToHeap call, because the heap checks below read
            // Heaps as static state after all the additions.
            Heaps.Reset();

            // Add run-time heap components

            // Collision
            if (collisionFile != null)
                logEntries.AddRange(Heaps.AddFileToHeap(HeapType.MAIN, collisionFile.FullName));

            // Probe
            if (probeFile != null)
                logEntries.AddRange(Heaps.AddFileToHeap(HeapType.MAIN, probeFile.FullName));

            // Model
            if (modelFile != null)
            {
                // NOTE: this heap adding function requires the model's path to be defined.
                // It is this way because model information has to be deserialized.
                logEntries.AddRange(Heaps.AddFileToHeap(DccValidationLib.Heap.HeapType.HOST, modelFile.FullName));
                // Entries from AddModelToVRAM are kept along with the HOST heap entries.
                logEntries.AddRange(ResourceValidator_ModelVram.AddModelToVRAM(modelFile.FullName));
            }

            // Textures
            foreach (var f in vramFiles)
            {
                // vramFiles is iterated without a null check, so a null list throws here; callers
                // pass an empty list instead.
                logEntries.AddRange(Heaps.AddFileToHeap(HeapType.VRAM, f));
            }

            // The probe is measured against 2 in KB1000 units; an oversized probe gives only a
            // Warning.
            if (probeFile != null)
            {
                logEntries.AddRange(
                ValidateCommon.ValidateSingleFilesize(probeFile,
                    LogSeverity.Warning, FileSizeUnit.KB1000, 2, "Recommended Probe File Size"));
            }

            if (collisionFile != null)
            {
                logEntries.AddRange(
                    ValidateCommon.ValidateSingleFilesize(collisionFile,
                        LogSeverity.Warning, FileSizeUnit.KB1000, 1, "Recommended Collision File Size"));
            }
            else
            {
                // A missing collision file is warned about, but a missing probe file adds no
                // entry.
                logEntries.Add(new LogEntry(LogSeverity.Warning, null, null, "Missing file", "No collision file for scene"));
            }

            // modelFile may be null, as the heap step above allows, so the texture size check here
            // and the mesh count below only run when it is given.
            if (modelFile != null)
                logEntries.AddRange(ValidateCommon.ValidateMaximumTextureSize(modelFile.FullName,
                LogSeverity.Warning, FileSizeUnit.KB1000, 40));

            // AssetLimits already returns bytes for the scene type and heap, so the unit passed is
            // B.
            logEntries.AddRange(Heaps.ValidateHeapUsage(HeapType.MAIN,
                AssetLimits.Get().GetMemLimitBytes(envType, HeapType.MAIN),
                FileSizeUnit.B, "MAIN usage"));
            logEntries.AddRange(Heaps.ValidateHeapUsage(HeapType.HOST,
                AssetLimits.Get().GetMemLimitBytes(envType, HeapType.HOST),
                FileSizeUnit.B, "HOST usage"));
            logEntries.AddRange(Heaps.ValidateHeapUsage(HeapType.VRAM,
                AssetLimits.Get().GetMemLimitBytes(envType, HeapType.VRAM),
                FileSizeUnit.B, "VRAM usage"));

            if (modelFile != null)
            {
                // The mesh limit here is a fixed 4096 for the whole model, and the model is given
                // by its absolute path alone.
                var validator = new ResourceValidator_MeshCount(4096, "Mesh count");

                var ctx = new PathAndContext()
                {
                    AbsPath = modelFile.FullName
                };

                logEntries.AddRange(validator.Validate(new[] { ctx }));
            }

            return logEntries;
        }

    }
}
