using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

using Home.Scripting.Documentation.Data;
using Home.Scripting.Documentation.Data.DictionaryProxy;

namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the TypeInfo that .NET reflection provides and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class TypeData
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TypeData"/> class.
    /// </summary>
    public TypeData()
    {
      // Starts every string empty and every collection new, so the Has* checks and the GetMethods
      // and GetDelegates loops never meet a null list on a fresh instance.
      m_name = string.Empty;
      m_nameSpace = string.Empty;
      m_library = string.Empty;
      m_status = string.Empty;
      m_test = string.Empty;
      m_example = string.Empty;
      m_details = string.Empty;
      m_associatedTypes = new List<string>();
      m_author = new List<string>();
      m_isStatic = false;

      m_fields = new List<FieldData>();
      m_constructors = new List<ConstructorData>();
      m_methods = new List<MethodData>();
      m_events = new List<EventData>();
      m_properties = new List<PropertyData>();
      m_delegates = new List<DelegateData>();
      // Starts empty, not null, so HasVersion is already true on a new instance.
      m_version = string.Empty;
      m_inheritHierarchy = new List<string>();
      m_remarks = new List<RemarkData>();
      // Uses a proxy because XmlSerializer does not write dictionary contents. Each entry is
      // written as a KeyValuePair element.
      m_externalData = new DictionaryProxy<string, RawString>();
      // Has no setter and is marked XmlIgnore, so it is never serialized and always starts empty
      // after deserialization.
      m_externalDataTransform = new Dictionary<string, string>();
    }

    #region Methods
      
      /// <summary>
      /// Gets a list of methods with a certain name.
      /// </summary>
      /// <param name="name">The method name. </param>
      /// <returns></returns>
      public List<MethodData> GetMethods(string name)
      {
        // Returns a new list, possibly empty, never null. Adding to it does not change Methods.
        List<MethodData> retVal = new List<MethodData>();
        // Calls IsSetToStatus on every method, so any method whose Status is not empty and not a
        // LanvalioAccessType name throws here before the name comparison runs.
        foreach (MethodData methodCur in m_methods)
        {
          /// Omit unreleased
          if (!methodCur.IsSetToStatus(Attributes.LanvalioAccessType.ReleaseUnDocumented) &&
              string.Compare(methodCur.Name, name, true, CultureInfo.InvariantCulture) == 0)
          {
            retVal.Add(methodCur);
          }
        }

        return retVal;
      }

      /// <summary>
      /// Matches delegate names ignoring case under the invariant culture. Unlike GetMethods, it
      /// applies no status filter, and returns a new list that may be empty.
      /// </summary>
      public List<DelegateData> GetDelegates(string name)
      {
        List<DelegateData> retVal = new List<DelegateData>();
        foreach (DelegateData delegateCur in m_delegates)
        {
          // string.Compare with ignoreCase true treats "Foo" and "foo" as equal. A null name
          // matches only a null name.
          if (string.Compare(delegateCur.Name, name, true, CultureInfo.InvariantCulture) == 0)
          {
            retVal.Add(delegateCur);
          }
        }
        
        return retVal;
      }
    #endregion

    #region Public Properties
      /// <summary>
      /// Gets if there is a status
      /// </summary>
      [XmlIgnore]
      public bool HasStatus
      {
        get
        {
          return !string.IsNullOrEmpty(m_status);
        }
      }

      /// <summary>
      /// Gets if there are authors
      /// </summary>
      [XmlIgnore]
      public bool HasAuthors
      {
        get
        {
          return m_author.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there are details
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
      /// Gets if there are methods
      /// </summary>
      [XmlIgnore]
      public bool HasMethods
      {
        get
        {
          return m_methods.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there are fields
      /// </summary>
      [XmlIgnore]
      public bool HasFields
      {
        get
        {
          return m_fields.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there are events
      /// </summary>
      [XmlIgnore]
      public bool HasEvents
      {
        get
        {
          return m_events.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there are properties
      /// </summary>
      [XmlIgnore]
      public bool HasProperties
      {
        get
        {
          return m_properties.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there are delegates
      /// </summary>
      [XmlIgnore]
      public bool HasDelegates
      {
        get
        {
          return m_delegates.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there is a version
      /// </summary>
      [XmlIgnore]
      public bool HasVersion
      {
        get
        {
          // Only null counts as no version; an empty string reports true, unlike HasStatus and
          // HasDetails, which use IsNullOrEmpty.
          return m_version != null;
        }
      }

      /// <summary>
      /// Gets if there are associated types
      /// </summary>
      [XmlIgnore]
      public bool HasAssociatedTypes
      {
        get
        {
          return m_associatedTypes.Count > 0;
        }
      }

      /// <summary>
      /// Gets if there is test data
      /// </summary>
      [XmlIgnore]
      public bool HasTest
      {
        get
        {
          return !string.IsNullOrEmpty(m_test);
        }
      }

      /// <summary>
      /// Gets if there is example data
      /// </summary>
      [XmlIgnore]
      public bool HasExample
      {
        get
        {
          return !string.IsNullOrEmpty(m_example);
        }
      }

      /// <summary>
      /// Gets if there is a name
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
      /// Gets if there is a namespace
      /// </summary>
      [XmlIgnore]
      public bool HasNamespace
      {
        get
        {
          return !string.IsNullOrEmpty(m_nameSpace);
        }
      }

      /// <summary>
      /// Gets if there are constructors
      /// </summary>
      [XmlIgnore]
      public bool HasConstructors
      {
        get
        {
          return m_constructors.Count > 0;
        }
      }

      /// <summary>
      /// Gets a dictionary of external transforms where key is the name of an external file and 
      /// value is a string which specifies a relative path to timestamp the file at (this normally is a guess)
      /// </summary>
      [XmlIgnore]
      public Dictionary<string, string> ExternalDataTransform
      {
        // A live reference to the dictionary, so callers fill it in place. Keys are names of
        // external files, and values are relative paths used to timestamp those files.
        get
        {
          return m_externalDataTransform;
        }
      }
      #endregion

    #region Public Members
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
      /// Serializes as an Author element holding string items. A null assigned here makes
      /// HasAuthors throw, because it reads Count directly.
      /// </summary>
      public List<string> Author
      {
        get
        {
          return m_author;
        }
        set
        {
          m_author = value;
        }
      }
      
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
      /// Gets or sets fields list.  This makes it available to native .NET serialization.
      /// </summary>
      /// <value>The fields list</value>
      [XmlArrayItem("Field")]
      public List<FieldData> Fields
      {
        get
        {
          return m_fields;
        }
        
        set
        {
          m_fields = value;
        }
      }
      
      /// <summary>
      /// Gets or sets methods list.  This makes it available to native .NET serialization.
      /// </summary>
      /// <value>The methods list</value>
      [XmlArrayItem("Method")]
      public List<MethodData> Methods
      {
        get
        {
          return m_methods;
        }
        
        // Replacing this list changes what GetMethods searches. A null list makes GetMethods and
        // HasMethods throw.
        set
        {
          m_methods = value;
        }
      }
      
      /// <summary>
      /// Gets or sets Events list.  This makes it available to native .NET serialization.
      /// </summary>
      /// <value>The Events list</value>
      [XmlArrayItem("Event")]
      public List<EventData> Events
      {
        get
        {
          return m_events;
        }
        
        set
        {
          m_events = value;
        }
      }
      
      /// <summary>
      /// Gets or sets properties list.  This makes it available to native .NET serialization.
      /// </summary>
      /// <value>The properties list</value>
      [XmlArrayItem("Property")]
      public List<PropertyData> Properties
      {
        get
        {
          return m_properties;
        }
        
        set
        {
          m_properties = value;
        }
      }
      
      /// <summary>
      /// Gets or sets delegates list.  This makes it available to native .NET serialization.
      /// </summary>
      /// <value>The Delegates list</value>
      [XmlArrayItem("Delegate")]
      public List<DelegateData> Delegates
      {
        get
        {
          return m_delegates;
        }
        
        // Replacing this list changes what GetDelegates searches. A null list makes GetDelegates
        // and HasDelegates throw.
        set
        {
          m_delegates = value;
        }
      }
      
      /// <summary>
      /// Gets or sets the version of the command ("Major.Minor") expected format. As an example: 0.8
      /// </summary>
      /// <value>The version.</value>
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
      /// Gets or sets the associated types of the command ("TypeName1,TypeName2,...")
      /// </summary>
      /// <value>The associated types.</value>
      public List<string> AssociatedTypes
      {
        // Stored as a list, one entry per type name, although the summary above describes a
        // comma-separated string.
        get
        {
          return m_associatedTypes;
        }
        
        set
        {
          m_associatedTypes = value;
        }
      }
      
      ///<summary>
      /// Gets or sets the test code (unit test at the C# level to validate this at a level beneath the Scripting API).
      /// </summary>
      /// <value>The test.</value>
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
      /// Gets or sets the example code (IScript Example).
      /// </summary>
      /// <value>The example.</value>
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
      /// The Type Name.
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
      /// Namespace Name.
      /// </summary>
      [XmlAttribute("Namespace")]
      public string Namespace
      {
        get
        {
          return m_nameSpace;
        }

        set
        {
          m_nameSpace = value;
        }
      }

      /// <summary>
      /// Gets or sets constructors list.  This makes it available to native .NET serialization.
      /// </summary>
      /// <value>The constructors list</value>
      [XmlArrayItem("Constructor")]
      public List<ConstructorData> Constructors
      {
        get
        {
          return m_constructors;
        }
        
        set
        {
          m_constructors = value;
        }
      }

      /// <summary>
      /// Gets or sets the documentation DLL source name.
      /// </summary>
      [XmlElement("Library")]
      public string Library
      {
        // Written as a child element, not an attribute, because of XmlElement.
        get
        {
          return m_library;
        }

        set
        {
          m_library = value;
        }
      }

      /// <summary>
      /// Gets or sets the inherit hierarchy list.
      /// </summary>
      /// <value>List of inheritance entries.</value>      
      [XmlArray("InheritHierarchy"), XmlArrayItem("Type")]
      public List<string> InheritHierarchy
      {
        // Serialized as an InheritHierarchy element with one Type element per entry, kept in list
        // order.
        get
        {
          return m_inheritHierarchy;
        }

        set
        {
          m_inheritHierarchy = value;
        }
      }

      /// <summary>
      /// Gets a list of remarks associated with this type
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
      /// Gets or sets if the type is static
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
      /// A dictionary proxy supporting serialization.  If you use an actual dictionary, XmlSerializer 
      /// won't serialize the contents.
      /// </summary>
      /// <example>How to enumerate this object:
      /// <code>
      /// foreach(string key in m_externalData.Data.Keys)
      /// {
      ///   RawString val = m_externalData.Data[key];
      /// }
      /// </code>
      /// </example>
      public DictionaryProxy<string, RawString> ExternalData
      {
        get
        {
          return m_externalData;
        }
        
        // Replacing the proxy replaces the whole external data set. ExternalDataTransform is a
        // separate dictionary and is not changed.
        set
        {
          m_externalData = value;
        }
      }
      #endregion

    #region Private Members
      private string m_status;
      private bool m_isStatic;
      private string m_details;
      private string m_test;
      private string m_example;
      private string m_name;
      private string m_nameSpace;
      private string m_library;
    
      private List<string> m_author;
      private List<string> m_associatedTypes;
      private List<FieldData> m_fields;
      private List<ConstructorData> m_constructors;
      private List<MethodData> m_methods;
      private List<EventData> m_events;
      private List<PropertyData> m_properties;
      private List<DelegateData> m_delegates;
      private List<RemarkData> m_remarks;
      private string m_version;
      private List<string> m_inheritHierarchy;

      private DictionaryProxy<string, RawString> m_externalData;
      private Dictionary<string, string> m_externalDataTransform;
    #endregion
  }
}
