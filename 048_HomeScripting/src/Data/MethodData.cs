using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Home.Scripting.Attributes;
using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the MethodInfo that .NET reflection provides and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class MethodData
  {     
    #region Constructors
        
      /// <summary>
      /// Sets every string to empty and every list to a new instance, so the Has* checks and list
      /// reads never meet null on a freshly built object.
      /// </summary>
      public MethodData()
      {
          m_name = string.Empty;
          m_status = string.Empty;
          m_test = string.Empty;
          m_example = string.Empty;
          m_details = string.Empty;
          m_syntax = string.Empty;
          m_authors = new List<string>();
          m_exceptions = new List<ExceptionData>();
          m_parameters = new List<ParameterData>();
          // Goes through the Remarks property rather than the field; the setter only stores the
          // list, so the effect is the same.
          Remarks = new List<RemarkData>();
          // A null return value means HasReturnValue is false, which is how a method with no
          // return is told apart.
          m_returnValue = null;
          // Starts as empty, not null, so HasVersion is already true on a new instance.
          m_version = string.Empty;
      }

    #endregion
    #region Public Methods

      /// <summary>
      /// Checks if a method build status level matches another
      /// </summary>
      /// <param name="status">Status level to check against Status</param>
      /// <returns>True if Status equals status</returns>
      public bool IsSetToStatus(LanvalioAccessType status)
      {
        // An empty or null Status returns false. Enum.Parse throws ArgumentException when Status
        // is not a member name. The name match is case sensitive.
        if (!HasStatus)
        {
          return false;
        }

        object parsedStatus = Enum.Parse(typeof(LanvalioAccessType), m_status);
        // Enum.Parse either returns a value or throws, so the null test never decides the result.
        return (parsedStatus != null && (LanvalioAccessType)parsedStatus == status);
      }

    #endregion

    #region Public Properties

      /// <summary>
      /// Gets whether MethodData has a version
      /// </summary>
      [XmlIgnore]
      public bool HasVersion
      {
          get
          {
              // Only null counts as no version here; an empty string still reports true, unlike
              // the other Has* checks that use IsNullOrEmpty.
              return m_version != null;
          }
      }

      /// <summary>
      /// Gets whether or not MethodData has a status.
      /// </summary>
      [XmlIgnore]
      public bool HasStatus
      {
          get
          {
              return (!string.IsNullOrEmpty(m_status));
          }
      }

      /// <summary>
      /// Gets if there is test code
      /// </summary>
      [XmlIgnore]
      public bool HasTest
      {
          get
          {
              return (!string.IsNullOrEmpty(m_test));
          }
      }

      /// <summary>
      /// Gets if there is example code
      /// </summary>
      [XmlIgnore]
      public bool HasExample
      {
          get
          {
              return (!string.IsNullOrEmpty(m_example));
          }
      }

      /// <summary>
      /// Gets if there is author data
      /// </summary>
      [XmlIgnore]
      public bool HasAuthors
      {
        get
        {
          return m_authors.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there is parameter data
      /// </summary>
      [XmlIgnore]
      public bool HasParameters
      {
        get
        {
          return m_parameters.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there is details data
      /// </summary>
      [XmlIgnore]
      public bool HasDetails
      {
        get
        {
          return !string.IsNullOrEmpty(m_details);
        }
      }

      /// <summary>
      /// Gets if there is name data
      /// </summary>
      [XmlIgnore]
      public bool HasName
      {
        get
        {
          return !string.IsNullOrEmpty(m_name);
        }
      }

      /// <summary>
      /// Gets if there is a return value
      /// </summary>
      [XmlIgnore]
      public bool HasReturnValue
      {
        get
        {
          bool retVal = false;
          if (m_returnValue != null)
          {
            // A return value object whose Name is null counts as no return value. An empty name
            // still counts as one.
            retVal = (m_returnValue.Name != null);
          }

          return retVal;
        }
      }

      /// <summary>
      /// Gets if there is syntax data
      /// </summary>
      [XmlIgnore]
      public bool HasSyntax
      {
        get
        {
          return (!string.IsNullOrEmpty(m_syntax));
        }
      }

      /// <summary>
      /// Gets if there is exception data
      /// </summary>
      [XmlIgnore]
      public bool HasExceptions
      {
        get
        {
          // Reads through the property; a null list set from outside makes this throw instead of
          // returning false.
          return Exceptions.Count > 0;
        }
      }
        
    #endregion
    
    #region Public Members

      /// <summary>
      /// Gets or sets the version of the command ("Major.Minor") expected format. As an example: 0.8
      /// </summary>
      public string Version
      {
          get
          {
              return m_version;
          }

          // Expected as "Major.Minor", for example "0.8". Nothing here checks the format.
          set
          {
              m_version = value;
          }
      }

      /// <summary>
      /// Gets or sets whether a method is available for use in the application
      /// </summary>
      public string Status
      {
        get
        {
          return m_status;
        }

        // Must be a LanvalioAccessType member name, or be left empty, for IsSetToStatus to work.
        set
        {
          m_status = value;
        }
      }

      /// <summary>
      /// Gets or sets test code
      /// </summary>
      public string Test
      {
        get
        {
          return m_test;
        }

        set
        {
          m_test = value;
        }
      }

      /// <summary>
      /// Gets or sets example code
      /// </summary>
      public string Example
      {
        get
        {
          return m_example;
        }

        set
        {
          m_example = value;
        }
      }

      /// <summary>
      /// Gets or sets detail code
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
      /// Gets or sets author data
      /// </summary>
      [XmlArrayItem("Author")]
      public List<string> Authors
      {
        get
        {
          return m_authors;
        }

        // A null assigned here makes HasAuthors throw NullReferenceException, because it reads
        // Count without a null check.
        set
        {
          m_authors = value;
        }
      }

      /// <summary>
      /// Gets or sets parameter data
      /// </summary>
      [XmlArrayItem("Parameter")]
      public List<ParameterData> Parameters
      {
        get
        {
          return m_parameters;
        }

        // As with Authors, a null list makes HasParameters throw.
        set
        {
          m_parameters = value;
        }
      }

      /// <summary>
      /// Gets or sets name data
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
      /// Gets or sets return value data
      /// </summary>
      public ParameterData ReturnValue
      {
        get
        {
          return m_returnValue;
        }

        set
        {
          m_returnValue = value;
        }
      }

      /// <summary>
      /// Gets or sets syntax data
      /// </summary>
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

      /// <summary>
      /// Gets or sets if method is static
      /// </summary>
      public bool IsStatic
      {
        get
        {
          return m_isStatic;
        }

        set
        {
          m_isStatic = value;
        }
      }

      /// <summary>
      /// Gets or sets exception data
      /// </summary>
      [XmlArrayItem("Exception")]
      public List<ExceptionData> Exceptions
      {
        get
        {
          return m_exceptions;
        }

        set
        {
          m_exceptions = value;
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

    private string m_version;
    private string m_name;
    private string m_details;
    private string m_status;
    private string m_example;
    private string m_test;
    private string m_syntax;
    private bool m_isStatic;

    private List<string> m_authors;
    private List<ExceptionData> m_exceptions;
    private List<ParameterData> m_parameters;
    private List<RemarkData> m_remarks;
    private ParameterData m_returnValue;

    #endregion
  }
}
