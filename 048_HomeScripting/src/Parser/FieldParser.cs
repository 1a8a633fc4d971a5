using System;
using System.Collections.Generic;
using System.Reflection;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Documentation.Data;
using Home.Scripting.Validation;

namespace Home.Scripting.Parser
{
  #region Field Specialisation
  /// <summary>
  /// Field handlers take FieldData by ref so they match the ref call inside Parse.
  /// </summary>
  public delegate void FieldAttributeHandler(System.Attribute attribute, ref FieldData fieldData);

  #endregion

  /// <summary>
  /// A field parser, responsible for converting field information resident on the .NET <see cref="FieldInfo"/>
  /// class into the <see cref="FieldData"/> representation used in documentation contexts.
  /// </summary>
  public class FieldParser : IValidatable
  {
    #region Member variables
    /// <summary>
    /// Store a reference to the field information
    /// </summary>
    private FieldInfo m_fieldInfo;
    /// <summary>
    /// Store the declaring type information
    /// </summary>
    private Type m_declaringType;
    /// <summary>
    /// Store the required attribute types.
    /// </summary>
    private List<Type> m_requiredTypes;
    /// <summary>
    /// Store a reference to attribute handlers, used to populate the FieldData
    /// object.
    /// </summary>
    private Dictionary<Type, FieldAttributeHandler> m_attributeHandlers;
    /// <summary>
    /// Store a list of types used to track the attributes found on a .NET field being parsed.
    /// </summary>
    private Dictionary<Type, bool> m_providedTypes;

    #endregion Member variables
    #region Construction
    /// <summary>
    /// Shared setup for construction: records the field, its owning type and the handler tables.
    /// </summary>
    void Initialise(Type declaringType, FieldInfo fieldInfo)
    {
      m_fieldInfo = fieldInfo;
      m_declaringType = declaringType;

      m_attributeHandlers = new Dictionary<Type, FieldAttributeHandler>();
      m_attributeHandlers[typeof(LanvalioFieldDocAttribute)] = HandleFieldAttribute;
      m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

      m_requiredTypes = new List<Type>();
      // Fields need only the doc attribute; remarks are optional.
      m_requiredTypes.Add(typeof(LanvalioFieldDocAttribute));

      m_providedTypes = new Dictionary<Type, bool>();
    }


    #endregion
    #region Construction
    /// <summary>
    /// Attempt to parse field information and analyse attached
    /// attributes to derive a structured documentation representation.
    /// </summary>
    /// <param name="fieldInfo">A reference to the .NET field information</param>
    public FieldParser(Type declaringType, FieldInfo fieldInfo)
    {
      Initialise(declaringType, fieldInfo);
    }
    #endregion
    #region Attribute handlers

    public void HandleRemarkAttribute(System.Attribute attribute, ref FieldData fieldData)
    {
      var remark = attribute as LanvalioRemarkAttribute;
      var severity = Enum.GetName(remark.Severity.GetType(), remark.Severity);
      fieldData.Remarks.Add(new RemarkData(severity, remark.Remark));

      m_providedTypes[remark.GetType()] = true;

    }

    /// <summary>
    /// Parses the attribute for use as a detailed description.
    /// <para>Injects into the given <see cref="FieldData"/> result.</para>
    /// </summary>
    /// <param name="attribute">A reference to a <see cref="LanvalioFieldDocAttribute"/></param>
    /// <param name="fieldData">The data representation which the attribute output will be injected into.</param>
    public void HandleFieldAttribute(System.Attribute attribute, ref FieldData fieldData)
    {
      var fieldDoc = attribute as LanvalioFieldDocAttribute;
      fieldData.Description = fieldDoc.Description;
      
      m_providedTypes[fieldDoc.GetType()] = true;

    }
    #endregion
    #region Parser


    /// <summary>
    /// Attempt to parse a field data structure using the given .NET field data
    /// object, and checking for attributes to complement the generated reflection info.
    /// </summary>
    public Documentation.Data.FieldData Parse(DocumentationValidator documentationValidator)
    {
      // Fields inherited from a base type, or marked special-name, return null before registering,
      // so they are neither documented nor validated here.
      if (!m_fieldInfo.IsSpecialName && m_fieldInfo.DeclaringType == m_declaringType)
      {

        documentationValidator.Add(this);
        var data = new Documentation.Data.FieldData();

        data.Name = m_fieldInfo.Name;
        // FullName is null for a field whose type is or contains a generic parameter, so Type can
        // be null.
        data.Type = m_fieldInfo.FieldType.FullName;

        foreach (var attribute in m_fieldInfo.GetCustomAttributes(typeof(System.Attribute), true))
        {
          if (m_attributeHandlers.ContainsKey(attribute.GetType()))
          {
            m_attributeHandlers[attribute.GetType()](attribute as System.Attribute, ref data);
          }
        }

        return data;
      }
      return null;
    }
    #endregion

    /// <summary>
    /// Get the list of required attributes for the field to be valid
    /// </summary>
    public List<Type> RequiredTypes
    {
      get { return m_requiredTypes; }
    }

    /// <summary>
    /// Get the list of provided attributes for the field
    /// </summary>
    public Dictionary<Type, bool> ProvidedTypes
    {
      get { return m_providedTypes; }
    }

    /// <summary>
    /// Get the identifier of this validatable resource.  Used for user feedback.
    /// </summary>
    public string Identifier
    {
      // Includes the field's type so two fields of the same name can be told apart in feedback.
      get { return string.Format("Field {0} in {1} of type {2}", m_fieldInfo.Name, m_declaringType.Name, m_fieldInfo.FieldType.Name); }
    }
  }
}
