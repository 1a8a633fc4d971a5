/*
 * Estimates video memory for a set of models and textures and checks the VRAM total against a
 * limit. It resets the shared heap, adds contingency bytes, then adds each resource by its
 * context. Models, and references with no context, go through AddModelToVRAM, which adds realtime
 * reflection map memory plus the size of each texture file referenced by the model's materials.
 * DDS files are added directly by file size, and other contexts add nothing.
 */
using System.Collections.Generic;
using Home.Core;
using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Heap;
using DccValidationLib.Model;
using System.IO;
using Home.Model.Load;

namespace DccValidationLib.Validations
{
  internal class ResourceValidator_ModelVram : ResourceValidatorBase
  {
    private FileSizeUnit m_unit;
    private int m_limit;
    private string m_description;
    private int m_contingencyBytes;

    public ResourceValidator_ModelVram(int limit, FileSizeUnit unit, string description, int contingencyBytes)
    {
      m_unit = unit;
      m_limit = limit;
      m_description = description;
      m_contingencyBytes = contingencyBytes;
    }

    public override LogEntries Validate(IEnumerable<PathAndContext> pacs)
    {
      LogEntries logEntries = new LogEntries();

      Heaps.Reset();
      // Contingency is added here even when it is zero.
      logEntries.AddRange(Heaps.AddBytesToHeap(HeapType.VRAM, m_contingencyBytes, "Contingency"));

      foreach (PathAndContext pac in pacs)
      {
        ResourceType resourceType = pac.Context;

        // NULL is the context that the string-only ValidateResources overload assigns, so plain
        // references are treated as models.
        if (resourceType == ResourceType.NULL)
          logEntries.AddRange(AddModelToVRAM(pac.AbsPath));
        else
          switch (resourceType)
          {
            case ResourceType.Model:
              logEntries.AddRange(AddModelToVRAM(pac.AbsPath));
              break;

            case ResourceType.DDS:
              {   // Evaluate the mipmaps rule first
                  ResourceValidator_Mipmaps.TextureHasFullMipmapSet(pac.AbsPath);
                  logEntries.AddRange(Heaps.AddFileToHeap(HeapType.VRAM, pac.AbsPath));
              }
              break;
          }
      }

      logEntries.AddRange(Heaps.ValidateHeapUsage(HeapType.VRAM, m_limit, m_unit, m_description));
      return logEntries;
    }

    public static LogEntries AddModelToVRAM(string modelFilePath)
    {
      LogEntries logEntries = new LogEntries();

      ModelData modelData = null;
      logEntries.AddRange(GetModelData(modelFilePath, out modelData));
      // A model that fails to load contributes only its load errors.
      if (modelData == null)
        return logEntries;

      // This is computed from the model data itself, so it is charged once per model whether or
      // not any texture files are found.
      uint rtReflectMapMem = ModelDataUtils.CalcRTReflectMapMem(modelData);
      logEntries.AddRange(Heaps.AddBytesToHeap(HeapType.VRAM, rtReflectMapMem, "Realtime reflection map memory usage"));

      // count textures in the model (use same algo as model builder)
      foreach (ModelData.MaterialData material in modelData.materials)
      {
        Hashes.MatType matType = MatIds.Lut.Get(material.materialHash).MatType;
        for (int i = 0, c = material.textures.Length; i < c; ++i)
        {
          ModelData.TextureData td = material.textures[i];
          uint textureHash = material.textureHashes[i];
          Hashes.TexType texType = TexIds.Lut.Get(textureHash).TexType;

          // transform to absolute paths
          string pathName = PathUtils.GetWorkingPath(td.filename);
          // Texture files that do not exist at the resolved working path are skipped without a log
          // entry.
          FileInfo fileInfo = new FileInfo(pathName);
          if (fileInfo.Exists)
            logEntries.AddRange(Heaps.AddFileToHeap(HeapType.VRAM, pathName));
        }
      }

      return logEntries;
    }
  }
}
