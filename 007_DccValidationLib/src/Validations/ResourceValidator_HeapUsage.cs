/*
 * Sums a set of files into one simulated memory heap and checks the total against a limit. The
 * shared Heaps state is reset, contingency bytes and each file are added, HOST heaps get header
 * and alignment bytes, and ValidateHeapUsage then compares usage with the limit.
 */
using System.Collections.Generic;
using Home.Core;
using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Heap;

namespace DccValidationLib.Validations
{
  public class ResourceValidator_HeapUsage : ResourceValidatorBase
  {
    private HeapType m_heapType;
    private FileSizeUnit m_unit;
    private int m_limit;
    private string m_description;
    private int m_contingencyBytes;

    public ResourceValidator_HeapUsage(HeapType heapType, int limit, FileSizeUnit unit, string description, int contingencyBytes)
    {
      m_heapType = heapType;
      m_unit = unit;
      m_limit = limit;
      m_description = description;
      m_contingencyBytes = contingencyBytes;
    }

    public override LogEntries Validate(IEnumerable<PathAndContext> pacs)
    {
      LogEntries logEntries = new LogEntries();

      // Heaps is static shared state, so it must be reset before each run or totals from earlier
      // runs would be included.
      Heaps.Reset();

      if (m_contingencyBytes > 0)
        logEntries.AddRange(Heaps.AddBytesToHeap(m_heapType, m_contingencyBytes, "Contingency"));
      
      foreach (PathAndContext pac in pacs)
      {
        logEntries.AddRange(Heaps.AddFileToHeap(m_heapType, pac.AbsPath));
      }

      if (m_heapType == HeapType.HOST)
      {
        logEntries.AddRange(Heaps.AddBytesToHeap(HeapType.HOST, 128L, "HOST Header"));
        // For example, usage of 300 after the header gives 300 % 128 = 44, so 84 bytes are added
        // to reach 384.
        long unalignedBytes = Heaps.Usage(HeapType.HOST) % 128;
        long bytesToAlign = 128 - unalignedBytes;
        logEntries.AddRange(Heaps.AddBytesToHeap(HeapType.HOST, bytesToAlign, "HOST alignment to 128 bytes"));
      }

      logEntries.AddRange(Heaps.ValidateHeapUsage(m_heapType, m_limit, m_unit, m_description));
      return logEntries;
    }
  }
}
