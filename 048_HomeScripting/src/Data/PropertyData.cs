using System.Collections.Generic;
using System.Xml.Serialization;

using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the propertyInfo that .NET reflection provides and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class PropertyData
  {
    #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="PropertyData"/> class.
      /// </summary>
      public PropertyData()
      {
        // Goes through the property setters, so every string starts empty and no member is null
        // after construction.
        Name = string.Empty;
        Status = string.Empty;
        Details = string.Empty;
        Type = string.Empty;
        // Starts empty, not null. Unlike MethodData and TypeData, this class has no HasVersion
        // check.
        Version = string.Empty;
        Syntax = string.Empty;

        // An empty list, not null, so callers can Add remarks without checking first.
        Remarks = new List<RemarkData>();
      }

    #endregion

    #region Public Members

      /// <summary>
      /// Gets or sets the name of property.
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
      /// Gets or sets the Status of property.
      /// </summary>
      public string Status
      {
          get
          {
            return m_status;
          }

          set
          {
            m_status = value;
          }
      }
      
      /// <summary>
      /// Gets or sets the detail of property.
      /// </summary>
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
      /// Gets or sets the Version of property.
      /// </summary>
      public string Version
      {
          get
          {
            return m_version;
          }

          set
          {
            m_version = value;
          }
      }
      
      /// <summary>
      /// Gets or sets whether the property has a setter.
      /// </summary>
      public bool HasSet
      {
          get
          {
            return m_hasSet;
          }

          set
          {
            m_hasSet = value;
          }
      }
      
      /// <summary>
      /// Gets or sets whether the property has a getter.
      /// </summary>
      public bool HasGet
      {
          get
          {
            return m_hasGet;
          }

          set
          {
            m_hasGet = value;
          }
      }

      /// <summary>
      /// Gets or sets property remark data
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

      /// <summary>
      /// Has no XmlAttribute, so it serializes as a child element, while Name is written as an
      /// attribute.
      /// </summary>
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
      public string Syntax
      {
        get
        {
          return m_syntax;
        }

        set
        {
          m_syntax = value;
        }
      }
      #endregion

    #region Private Members

      private string m_name;
      private string m_status;
      private string m_details;
      private string m_type;
      private bool m_hasGet;
      private bool m_hasSet;

    
      private List<RemarkData> m_remarks;
      private string m_version;
      private string m_syntax;
    #endregion
  }
}
