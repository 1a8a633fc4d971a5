using System.Collections.Generic;
using System.Xml.Serialization;
using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the ParameterInfo that .NET reflection provides and pulls out pertinent data.  Makes it easier
  /// to collect additional data for the Documentation Tool.
  /// </summary>
  [XmlRoot("Parameter")]
  public class ParameterData
  {
    #region Constructors

      /// <summary>
      /// Index starts at -1, which marks a parameter with no position assigned yet. Strings start
      /// empty.
      /// </summary>
      public ParameterData()
      {
          m_type = string.Empty;
          m_name = string.Empty;
          m_description = string.Empty;
          // Stays -1 unless a caller sets a real position; with zero-based positions, the first
          // parameter is 0.
          m_index = -1;
          Remarks = new List<RemarkData>();
      }

    #endregion

    #region Public Members

      /// <summary>
      /// Gets or sets the type of parameter.
      /// </summary>
      [XmlAttribute("Type")]
      public string Type
      {
        get
        {
          return m_type;
        }
        
        set
        {
          m_type = value;
        }
      }
      
      /// <summary>
      /// Gets or sets the index of parameter.
      /// </summary>
      /// <value>The index of parameter.</value>
      [XmlAttribute("Index")]
      public int Index
      {
        get
        {
          return m_index;
        }
        set
        {
          m_index = value;
        }
      }
      
      /// <summary>
      /// Gets or sets the name of parameter.
      /// </summary>
      /// <value>The name of parameter.</value>
      [XmlAttribute("Name")]
      public string Name
      {
        get
        {
          return m_name;
        }
        
        set
        {
          m_name = value;
        }
      }
      
      /// <summary>
      /// Gets or sets the description of parameter.
      /// </summary>
      /// <value>The description of parameter.</value>
      [XmlAttribute("Description")]
      public string Description
      {
        get
        {
          return m_description;
        }
        
        set
        {
          m_description = value;
        }
      }

      /// <summary>
      /// Each entry is written as a Remark element inside a Remarks array element.
      /// </summary>
      [XmlArrayItem("Remark")]
      public List<RemarkData> Remarks
      {
        get
        {
          return m_remarks;
        }

        set
        {
          m_remarks = value;
        }
      }

    #endregion

    #region Private Members

    private string m_type;
    private string m_name;
    private string m_description;
    private int m_index;

    private List<RemarkData> m_remarks;
    #endregion
  }
}
