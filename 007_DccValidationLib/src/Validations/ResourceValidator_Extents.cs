using System;
using System.Collections.Generic;
using DccValidationLib.Log;
using Home.Core;
using Home.BAR;
using Home.Object;
using Home.Model.Load;
using System.Diagnostics.CodeAnalysis;

namespace DccValidationLib.Validations
{
  /// <summary>
  /// Extents validation considers each model in isolation, so for example 2 models of 0.66m merged by an object trait
  /// are each checked against the permitted limit rather than as one combined 1.33m extent.
  /// </summary>
  public class ResourceValidator_Extents : ResourceValidatorBase
  {
    private string m_description;
    /// <summary>
    /// The limit holds X, Y and Z in metres and is indexed 0 to 2 as such.
    /// </summary>
    private float[] m_limit = new float[3];

    public ResourceValidator_Extents(float[] limit, string description)
    {
      m_limit = limit;
      m_description = description;
    }

    public override LogEntries Validate(IEnumerable<PathAndContext> pacs)
    {
      LogEntries logEntries = new LogEntries();

      foreach (PathAndContext pac in pacs)
        logEntries.AddRange(ValidateSingleModelExtents(pac.AbsPath, m_limit));

      return logEntries;
    }

    private static LogEntries ValidateSingleModelExtents(string file, float[] limit)
    {
      LogEntries logEntries = new LogEntries();

      ModelData modelData = null;
      // A model that fails to load only reports the load errors and skips the extent check.
      logEntries.AddRange(GetModelData(file, out modelData));
      if (modelData == null)
        return logEntries;

      float[] extents;
      extents = GetExtents(modelData);
      if (extents == null)
      {
        logEntries.Add(new LogEntry(LogSeverity.Error, "", null, "Model extents could not be measured: an element has no position stream", file));
        return logEntries;
      }

      // Example: extents (0.66, 1.2, 0.4) display as "(0.66,1.20,0.40)".
      string extentsDisplay    = String.Format("({0:,0.00},{1:,0.00},{2:,0.00})", extents[0], extents[1], extents[2]);
      string permittedDisplay  = String.Format("({0},{1},{2})", limit[0], limit[1], limit[2]);
      string errorMessage = String.Format("Model extents {0}m exceed limit of {1}m (where Y is the vertical axis)", extentsDisplay, permittedDisplay);

      // The measured extent is always logged as Info, even when it is within the limit.
      logEntries.Add(new LogEntry(LogSeverity.Info, "", null, "Extent: " + extentsDisplay, file));

      for (int i = 0; i < 3; i++)
      {
        float epsilon = .0001f; // 'Allowance is made' for data imprecision, such that 0.66 isn't considered an error compared to limit 0.66.
        if (extents[i] > (limit[i] + epsilon))
        {
          logEntries.Add(new LogEntry(LogSeverity.Error, "", null, errorMessage, file));
          // One error per model, even when several axes exceed the limit.
          break;
        }
      }

      return logEntries;
    }

    /// <summary>
    /// Returns the per-axis size of the bounding box spanning all elements, or null if any element
    /// lacks a position stream.
    /// </summary>
    public static float[] GetExtents(ModelData modelData)
    {
      float[] rangeMin = new float[3];
      float[] rangeMax = new float[3];
      bool firstPositionFound = false;

      // The MDL loader exposes an API for pulling out extents but it only operates per model file.
      // It doesn't support an overriden older but spanning the build, so we do it manually.
      foreach (ModelData.ElementData elementData in modelData.elements)
      {        
        ModelData.VertexStreamData vertexStreamData = GetVertexStreamFromElement(elementData, 3493018823u /* position */);
        if (vertexStreamData == null)
          return null;

        // Steps by the stream stride and reads its first three floats as X, Y and Z.
        for (uint dataIndex = 0; dataIndex < vertexStreamData.data.Length; dataIndex += vertexStreamData.size)
        { 
          for (int i = 0; i < 3; i++)
          {
            float value = vertexStreamData.data[dataIndex + i];

            // The first vertex seeds both min and max, so negative coordinates are handled
            // correctly.
            if (!firstPositionFound)
            {
              rangeMin[i] = value;
              rangeMax[i] = value;
            }
            else
            {
              if (value < rangeMin[i])
                rangeMin[i] = value; 

              if (value > rangeMax[i])
                rangeMax[i] = value;
            }
          }

          firstPositionFound = true;
        }
      }

      // With no elements, all extents stay zero.
      float[] extents = new float[3];

      for (int i = 0; i < 3; i++)
      {
        extents[i] = Math.Abs(rangeMax[i] - rangeMin[i]);
      }

      return extents;
    }

    /// <summary>
    /// The nameHash parameter is not used; the position hash is always matched.
    /// </summary>
    static ModelData.VertexStreamData GetVertexStreamFromElement(ModelData.ElementData elementData, uint nameHash)
    {
      foreach (ModelData.VertexStreamData vertexStream in elementData.vertexStreams)
        if (vertexStream.nameHash == 3493018823u /* position */)
          return vertexStream;

      return null;
    }
  }
}
