/*
 * Checks the combined file size of a set of resources by turning each path into a FileInfo and
 * passing the whole list to ValidateCommon in one call, together with the configured severity,
 * unit, limit, alignment and category.
 */
using System.Collections.Generic;
using Home.Core;
using DccValidationLib.Log;
using Home.Object;
using System.IO;

namespace DccValidationLib.Validations
{
  internal class ResourceValidator_FileSize : ResourceValidatorBase // usable by all 'samples'. ie. file refs, materials etc.
  { 
    private LogSeverity m_severity;
    private DccValidationLib.FileSize.FileSizeUnit m_unit;
    private int m_limit;
    private string m_category;
    /// <summary>
    /// Alignment is passed through unchanged; ValidateCommon decides how it affects the sizes.
    /// </summary>
    private long m_alignment;

    public ResourceValidator_FileSize(LogSeverity severity, FileSize.FileSizeUnit unit, int limit, long alignment, string category)
    {
      m_severity = severity;
      m_unit = unit;
      m_limit = limit;
      m_alignment = alignment;
      m_category = category;
    }

    public override LogEntries Validate(IEnumerable<PathAndContext> pacs)
    {
      LogEntries logEntries = new LogEntries();
      List<FileInfo> fileInfos = new List<FileInfo>();

      foreach (PathAndContext pac in pacs)
        fileInfos.Add(new FileInfo(pac.AbsPath));

      logEntries.AddRange(ValidateCommon.ValidateMultipleFilesize(fileInfos, m_severity, m_unit, m_limit, m_alignment, m_category));
      return logEntries;
    }
  }
}
