using System.Xml.Serialization;

namespace Home.Scripting.Documentation.Data
{
  /// <summary>
  /// Defines a four tuple.  Assembly, Namespace, and Type with a Description.
  /// </summary>
  [XmlType(TypeName = "Summary")]
  public class SummaryData
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryData"/> class.
    /// </summary>
    public SummaryData()
    {
      // Every field starts empty, so all four XML attributes are written even when unset.
      m_assembly = string.Empty;
      m_namespace = string.Empty;
      m_type = string.Empty;
      m_description = string.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryData"/> class.
    /// </summary>
    /// <param name="assembly">The assembly name. </param>
    /// <param name="namespaceName">The namespace name. </param>
    /// <param name="typeName">The type name. </param>
    /// <param name="description">The description. </param>
    public SummaryData(
      string assembly,
      string namespaceName,
      string typeName,
      string description)
    {
      m_assembly = assembly;
      m_namespace = namespaceName;
      m_type = typeName;
      m_description = description;
    }

    #endregion

    #region Public Members

    /// <summary>
    /// Gets or sets the assembly.
    /// </summary>
    [XmlAttribute()]
    public string Assembly
    {
      get
      {
        return m_assembly;
      }
      set
      {
        m_assembly = value;
      }
    }

    /// <summary>
    /// Gets or sets the namespace.
    /// </summary>
    [XmlAttribute()]
    public string Namespace
    {
      get
      {
        return m_namespace;
      }
      set
      {
        m_namespace = value;
      }
    }

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    [XmlAttribute()]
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
    /// Gets or sets the description.
    /// </summary>
    [XmlAttribute()]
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
    #endregion

    #region Private Members
    private string m_assembly;
    private string m_namespace;
    private string m_type;
    private string m_description;
    #endregion
  }
}
