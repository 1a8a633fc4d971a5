using System.Collections.Generic;
using System.Xml.Serialization;

namespace Home.Scripting.Documentation.Data
{
  /// <summary>
  /// Takes the FieldInfo that .NET reflection provides and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class FieldData
  {
    #region Constructors

      /// <summary>
      /// Defaults give empty Type, Name and Description attributes and an empty Remarks list, never
      /// null.
      /// </summary>
      public FieldData()
      {
          m_type = string.Empty;
          m_name = string.Empty;
          m_description = string.Empty;
          // Assigned through the property, which stores the list directly into m_remarks.
          Remarks = new List<RemarkData>();
      }

    #endregion

    #region Public Members

      /// <summary>
      /// Gets or sets the type of field.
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
      /// Gets or sets the name of field.
      /// </summary>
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
      /// Gets or sets the description of field.
      /// </summary>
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
      /// Gets or sets method remark data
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

      private List<RemarkData> m_remarks;
    #endregion
  }
}
