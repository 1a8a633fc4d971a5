/*
 * Checks a clothing object, looked up by uuid, and returns every finding as log entries. It first
 * requires the object, a rig ID, a valid component ID and exactly three LOD sources, and returns
 * early if any of these raised an Error; it then requires each LOD file to exist under the working
 * path, returning early again on any Error. Only after both gates does it check generated texture
 * map sources, VRAM usage and mipmaps, per-LOD HOST usage and mesh counts, and anim file sizes
 * when there is a repertoire. Limits come from RigLimits, keyed by rig ID and component ID, and
 * mesh limits come from the component's slot count.
 */
using Home.BAR;
using Home.Core;
using Home.Model.Load;
using Home.Object;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Heap;
using DCC = Home.Dcc.Object;
using DccValidationLib.Limits;
using DccValidationLib.Model;

namespace DccValidationLib.Validations
{
    public class ValidateClothing
    {
        public static LogEntries Validate(Uuid uuid)
        {
            var logEntries = new LogEntries();

            var objectDef = ObjectManager.Instance.GetObject(uuid);
            // A missing object ends the check at once, because every later step reads objectDef.
            if (objectDef == null)
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Object does not exist.", ""));
                return logEntries;
            }

            var rigId = SafeObjectAccess.SafeGetClothingObjectRigId(uuid);
            // A missing rig ID is logged but the method goes on, so the component and LOD problems
            // are still reported before the early return below.
            if (rigId == null)
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Invalid or missing Rig ID.", ""));
            }

            var componentId = SafeObjectAccess.SafeGetClothingObjectComponentId(uuid);
            if (componentId == null)
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Missing Component ID.", ""));
            }
            else if (!HomeIds.IsComponentId(componentId))
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Invalid Component ID.", "'" + componentId + "'"));
            }

            var lodSources = SafeObjectAccess.SafeGetClothingObjectLodSources(uuid);
            // Any count other than three is an Error. With the early return, this keeps the later
            // loops, which index lodSources from 0 to 2, in range.
            if (lodSources.Count != 3)
            {
                logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid, "Does not have 3 LODs.", "Found: " + lodSources.Count));
            }

            // if not three files found, then don't check the scene
            if (logEntries.ContainsSeverity(LogSeverity.Error))
                return logEntries;

            var lodFiles = new List<FileInfo>();

            // Each LOD source is resolved to a file under the working path. A missing file is
            // reported with a one-based number, so index 2 gives "Missing LOD3 reference.".
            for (int i = 0; i < lodSources.Count; ++i)
            {
                var lodFile = SafeObjectAccess.SafeGetResourceFile(objectDef, lodSources[i], null);
                var lodFileWorking = PathUtils.GetWorkingPath(lodFile);
                var fileInfo = new FileInfo(lodFileWorking);
                if (!fileInfo.Exists)
                {
                    var message = "Missing LOD" + (i + 1) + " reference.";
                    // The details stay empty when the resource resolved to null, since there is
                    // then no path to show.
                    var details = lodFile == null ? "" : "Cannot find '" + lodFileWorking + "'";

                    logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid,
                        message, details));
                }
                else
                {
                    lodFiles.Add(fileInfo);
                }
            }

            // if not three files found, then don't check the scene
            if (logEntries.ContainsSeverity(LogSeverity.Error))
                return logEntries;

            // ensure generated materials are valid - texture ids are correct
            var materials = DCC.SceneInfoFromObject.GetMaterials(objectDef);
            foreach (var m in materials)
            {
                foreach (var mp in m.Maps)
                {
                    if (mp.Format == DCC.MapFormat.Generated)
                    {
                        // Only maps in Generated format are checked. The expected source is built
                        // from the rig name (default ""), the shader type, the shading group and
                        // the map name, and it is compared ignoring case, so "Tex_A" matches
                        // "tex_a".
                        var rigName = SafeObjectAccess.SafeGetClothingObjectRigName(objectDef.Uuid, "");
                        var expected = DCC.Handlers.ClothingObjectHandler.GetGeneratedTextureMapId(rigName, m.ShaderType, m.ShadingGroupName, mp.Name);
                        if (!string.Equals(expected, mp.Source, StringComparison.InvariantCultureIgnoreCase))
                        {
                            logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid,
                                string.Format("Generated Texture ({0},{1}) has unexpected Source", m.ShadingGroupName, mp.Name),
                                string.Format("Got '{0}', expected '{1}'", mp.Source, expected)));
                        }
                    }
                }
            }

            // These texture names feed only the mipmap check; the VRAM check below takes its input
            // from GetSourceTexturePairs instead.
            var textureResources = SafeObjectAccess.SafeGetResourceNames(objectDef.Uuid, "texture");

            // Past both early returns, rigId and componentId are non-null and the component ID is
            // valid, so both can key RigLimits here.
            int vramLimit = RigLimits.GetVramLimit(rigId, componentId);
            {
                // The limit is given in bytes (FileSizeUnit.B), and the entries are added whether
                // they are within budget or over it.
                var heapUsageResults = new ResourceValidator_HeapUsage(
                       HeapType.VRAM,
                       vramLimit,
                       FileSizeUnit.B,
                       "VRAM LOD",
                       0).ValidateResources(
                       objectDef,
                       PlaceholderLogicCode.GetSourceTexturePairs(objectDef));

                logEntries.AddRange(heapUsageResults);
            }

            // Mipmaps
            {
                // Mipmap results are added with the others; errors here, as in every later check,
                // do not stop the remaining checks.
                var mipmapResults = new ResourceValidator_Mipmaps("Mipmaps").ValidateResources(
                    objectDef,
                    textureResources);

                logEntries.AddRange(mipmapResults);
            }

            // LOD Heap Usage
            for (int i = 0; i < 3; ++i)
            {
                // The label is one-based while the limit lookup uses the zero-based index, so
                // index 0 gives RigLimits LOD 0 but is reported as "HOST LOD 1".
                var lodString = "" + (i + 1);

                // Each LOD has its own HOST limit for the same rig and component.
                int hostLimit = RigLimits.GetHostLimit(rigId, componentId, i);

                {
                    var heapUsageResults = new ResourceValidator_HeapUsage(
                        HeapType.HOST,
                        hostLimit,
                        FileSizeUnit.B,
                        "HOST LOD " + lodString,
                        0).ValidateResources(
                        objectDef, lodSources[i]);

                    logEntries.AddRange(heapUsageResults);
                }

                // mesh count limit
                {
                    var slots = HomeIds.GetComponentSlots(componentId);
                    int meshCountLimit = 0;

                    // The limit scales with the slot count: a component with 2 slots allows 10
                    // meshes at LOD1 (i == 0) and 6 at LOD2 and LOD3.
                    if (i == 0)
                    {
                        // LOD0 has groups
                        meshCountLimit = slots.Length * 5;
                    }
                    else
                    {
                        // LOD 1/2 have no groups
                        meshCountLimit = slots.Length * 3;
                    }

                    var validator = new ResourceValidator_MeshCount(meshCountLimit, "Mesh count LOD " + lodString);
                    var results = validator.ValidateResources(objectDef, lodSources[i]);

                    logEntries.AddRange(results);
                }
            }

            // Anim memory usage
            {
                // Without a repertoire component no anim check runs at all; with one, only the
                // component ID "FullBodySuit" passes, and any other gets an Error.
                ObjectComponent repertoire = objectDef.GetComponent("repertoire");
                if (repertoire != null)
                {
                    // only FullBodySuit components can have anims
                    if (componentId == "FullBodySuit")
                    {
                        var animResources = SafeObjectAccess.SafeGetResourceNames(uuid, "anim");
                        // The anim files are checked with Error severity in KB units, with the
                        // values 64 and 16 passed to the file size validator.
                        var animValidator = new ResourceValidator_FileSize(
                            LogSeverity.Error,
                            FileSizeUnit.KB,
                            64,
                            16,
                            "Anim memory usage");

                        logEntries.AddRange(animValidator.ValidateResources(objectDef, animResources));
                    }
                    else
                    {
                        logEntries.Add(new LogEntry(LogSeverity.Error, null, uuid,
                            "Non-FullBodySuit Clothing Component cannot have a Repertoire", ""));
                    }
                }
            }

            // From this point the result holds every check's entries, Info included, so callers
            // test it with ContainsSeverity rather than by its count.
            return logEntries;
        }
    }
}
