using System.Collections.Generic;
using System.Xml.Serialization;

using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the EventInfo that .NET reflection provides and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class EventData
  {
    #region Constructors

      /// <summary>
      /// Strings start empty and Remarks starts as an empty list, so a new event serializes without
      /// null attributes.
      /// </summary>
      public EventData()
      {
          m_name = string.Empty;
          m_details = string.Empty;
          m_type = string.Empty;
          // Set through the property, which only stores the value in m_remarks.
          Remarks = new List<RemarkData>();
      }

    #endregion

    #region Public Members

      /// <summary>
      /// Gets or sets the event name.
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
      /// Gets or sets the details.
      /// </summary>
      [XmlAttribute("Details")]
      public string Details
      {
        get
        {
          return m_details;
        }

        set
        {
          m_details = value;
        }
      }
        
      /// <summary>
      /// Gets or sets the type.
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
      /// Gets or sets event remark data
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
      private string m_name;
      private string m_type;
      private string m_details;

      private List<RemarkData> m_remarks;
    #endregion
  }
}
