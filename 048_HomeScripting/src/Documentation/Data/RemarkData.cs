using System.Xml.Serialization;

namespace Home.Scripting.Documentation.Data
{
  /// <summary>
  /// Defines a <see cref="Remark"/> <see cref="Home.Scripting.Attributes.LanvalioSeverityLevel"/> pair.
  /// </summary>
  public class RemarkData
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RemarkData"/> class.
    /// </summary>
    public RemarkData()
    {
      // Both start empty, so a default-built remark serializes with empty Remark and Severity
      // attributes.
      Remark = string.Empty;
      Severity = string.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RemarkData"/> class.
    /// </summary>
    public RemarkData(string severity, string remark)
    {
      Remark = remark;
      Severity = severity;
    }

    #region Public Members
      /// <summary>
      /// Gets or sets the remark.
      /// </summary>
      [XmlAttribute()]
      public string Remark
      {
        get
        {
          return m_remark;
        }
        set
        {
          m_remark = value;
        }
      }

      /// <summary>
      /// Gets or sets the severity.
      /// </summary>
      [XmlAttribute()]
      public string Severity
      {
        get
        {
          return m_severity;
        }
        set
        {
          m_severity = value;
        }
      }
      #endregion

    #region Private Members
    private string m_remark;
    private string m_severity;
    #endregion
  }
}
