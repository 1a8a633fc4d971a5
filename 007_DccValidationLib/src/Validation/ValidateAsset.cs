using System;
using System.Collections.Generic;
using DccValidationLib.Log;
using Home.Core;
using System.IO;
using DccValidationLib.Validations;
using Home.Dcc.Object.Handlers;
using Home.Object;

namespace DccValidationLib.Validation
{
  /// <summary>
  /// Validate an asset, where an asset is defined as the object file, and all of its dependencies.
  /// 
  /// Dependencies can be resource files (eg: artists textures), objects (eg: references) or metadata.
  /// </summary>
  public class ValidateAsset
  {
    public static LogEntries Validate(string objectType, FileInfo fileInfo, SceneType envType)
    {
      LogEntries logEntries = new LogEntries();

      // Both paths are lowercased so that folder matching ignores case.
      string assetFolder = PathUtils.GetRelativeDifference(ObjectManager.BuildFolder.ToLower(), PathUtils.GetNormalizedPath(fileInfo.DirectoryName.ToLower()));
      string assetName   = Path.GetFileNameWithoutExtension(fileInfo.Name);

      switch (objectType.ToLower())
      {
        case "env":
          logEntries.AddRange(ValidateEnvironmentAsset(assetFolder, assetName, envType));
          break;
        case "prop":
          logEntries.AddRange(ValidateFurnitureAsset(assetFolder, assetName));
          break;
        case "char":
          // "_lod1" is 5 characters, so "shirt_lod1" validates as "shirt".
          if (assetName.ToLower().EndsWith("_lod1"))
            assetName = assetName.Substring(0, assetName.Length - 5);

          logEntries.AddRange(ValidateClothingAsset(assetFolder, assetName));
          break;
      }

      // Every entry is tagged with the asset name, including entries from nested validations.
      logEntries.SetAllModels(assetName);
      return logEntries;
    }

    private static LogEntries ValidateEnvironmentAsset(string assetFolder, string assetName, SceneType envType)
    {
      string buildFolder = PathUtils.GetBuildFolder();

      assetFolder = Path.Combine(buildFolder, assetFolder);

      string mdlFileName   = assetName + ".mdl";
      string probeFileName = assetName + ".probe";
      string hkxFileName   = assetName + ".hkx";

      FileInfo modelFileInfo   = new FileInfo(Path.Combine(assetFolder, mdlFileName));
      FileInfo probeFileInfo   = new FileInfo(Path.Combine(assetFolder, probeFileName));
      FileInfo collisionFileInfo = new FileInfo(Path.Combine(assetFolder, hkxFileName));

      // The model, probe and collision files share the asset name and folder, and may not exist;
      // that is left to the environment validator.
      return DccValidationLib.Validations.ValidateEnvironment.Validate(modelFileInfo, probeFileInfo, collisionFileInfo, envType, new List<string>());
    }

    private static LogEntries ValidateFurnitureAsset(string assetFolder, string assetName)
    {
      LogEntries logEntries = new LogEntries();

      List<Uuid> objectUuids = new FurnitureObjectHandler().GetObjects(assetFolder, assetName);

      // An asset with no objects is reported as an error rather than passing silently.
      if (objectUuids.Count == 0)
      {
        logEntries.Add(new LogEntry(LogSeverity.Error, null, null, "No object(s) exist", ""));
      }
      else
      {
        // It is decided that furniture may have >=1 sub object in the furniture object, and each of those is validated, with the caller (3dsmax) encoding this back.

        foreach (Uuid objectUuid in objectUuids)
        {
          LogEntries someLogEntries = DccValidationLib.Validations.ValidateFurniture.Validate(objectUuid);
          // Each entry is tagged with its object's UUID so the caller can map results back to
          // sub-objects.
          someLogEntries.SetAllUuids(objectUuid);
          logEntries.AddRange(someLogEntries);
        }
      }

      return logEntries;
    }

    static LogEntries ValidateClothingAsset(string assetFolder, string assetName)
    {
      LogEntries logEntries = new LogEntries();

      List<Uuid> objectUuids = new ClothingObjectHandler().GetObjects(assetFolder, assetName);

      if (objectUuids.Count == 0)
      {
        logEntries.Add(new LogEntry(LogSeverity.Error, null, null, "No object(s) exist", ""));
      }
      else
      {
        // For shoes, there will only ever be 1 object, whereas for clothing there may be more than 1 due to a sub-objects trait or an object trait.

        foreach (Uuid objectUuid in objectUuids)
        {
          LogEntries someLogEntries = DccValidationLib.Validations.ValidateClothing.Validate(objectUuid);
          // Entries are tagged per object, because one clothing asset can yield several objects.
          someLogEntries.SetAllUuids(objectUuid);
          logEntries.AddRange(someLogEntries);
        }
      }

      return logEntries;
    }
  }
}
