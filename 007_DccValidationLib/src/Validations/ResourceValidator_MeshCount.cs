/*
 * Counts mesh elements across every model in the set and logs one entry that compares the total
 * with a limit.
 */
using System.Collections.Generic;
using DccValidationLib.Log;
using Home.Core;
using Home.BAR;
using Home.Model.Load;
using Home.Object;

namespace DccValidationLib.Validations
{
  internal class ResourceValidator_MeshCount : ResourceValidatorBase
  {
    private int m_meshCountLimit;
    private string m_category;

    public ResourceValidator_MeshCount(int meshCountLimit, string category)
    {
      m_meshCountLimit = meshCountLimit;
      m_category = category;
    }

    public override LogEntries Validate(IEnumerable<PathAndContext> pacs)
    {
      LogEntries logEntries = new LogEntries();
      int totalMeshCount = 0;

      foreach (PathAndContext pac in pacs)
      {
        ModelData modelData = null;
        logEntries.AddRange(GetModelData(pac.AbsPath, out modelData));
        
        // A model that fails to load adds its load errors but nothing to the count.
        if(modelData != null)
        {
          totalMeshCount += modelData.elements.Length;
        }
      }

      // Only a total strictly greater than the limit is an error. With a limit of 10, models of 6
      // and 4 elements total 10 and log Info.
      LogSeverity logSeverity = totalMeshCount > m_meshCountLimit ? LogSeverity.Error : LogSeverity.Info;
      string logMessage = Log.Descriptions.DescribeLimitUsage(totalMeshCount, m_meshCountLimit);

      logEntries.Add(new LogEntry(logSeverity, null, null, m_category, logMessage, user:null));
         
      return logEntries;
    }
  }
}
