using Home.BAR;
using Home.Core;
using Home.Model.Load;
using Home.Object;
using System;

using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Heap;
using DCC = Home.Dcc.Object;
using DccValidationLib.Limits;
using DccValidationLib.Model;

namespace DccValidationLib.Validations
{
    /// <summary>
    /// Validates a furniture object by its uuid against the Furniture limits of PostValidate.xml:
    /// its model files on the HOST heap and their textures in VRAM. Content problems are reported
    /// as log entries, nothing is thrown for them.
    /// </summary>
    public class ValidateFurniture
    {
        public static LogEntries Validate(Uuid uuid)
        {
            var logEntries = new LogEntries();

            var objectDef = ObjectManager.Instance.GetObject(uuid);
            if (objectDef == null)
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Object does not exist.", ""));
                return logEntries;
            }

            var modelResources = SafeObjectAccess.SafeGetResourceNames(uuid, "model");
            if (modelResources.Count == 0)
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Has no model resource.", ""));
                return logEntries;
            }

            // HOST holds the model files themselves.
            {
                long hostLimit = AssetLimits.Get().GetMemLimitBytes(AssetType.Furniture, HeapType.HOST);
                var heapUsageResults = new ResourceValidator_HeapUsage(
                    HeapType.HOST,
                    (int)hostLimit,
                    FileSizeUnit.B,
                    "HOST usage",
                    0).ValidateResources(objectDef, modelResources);

                logEntries.AddRange(heapUsageResults);
            }

            // VRAM holds the textures the models use.
            {
                long vramLimit = AssetLimits.Get().GetMemLimitBytes(AssetType.Furniture, HeapType.VRAM);
                var vramResults = new ResourceValidator_ModelVram(
                    (int)vramLimit,
                    FileSizeUnit.B,
                    "VRAM usage",
                    0).ValidateResources(objectDef, modelResources);

                logEntries.AddRange(vramResults);
            }

            return logEntries;
        }
    }
}
