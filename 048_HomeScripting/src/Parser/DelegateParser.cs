using System;
using System.Collections.Generic;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Validation;
using System.Reflection;
using System.Text;
namespace Home.Scripting.Parser
{
  #region Method Specialisation

  /// <summary>
  /// Callback shape for delegate attributes, matching the handler table below.
  /// </summary>
  public delegate void DelegateAttributeHandler( System.Attribute attribute, DelegateData top );

  #endregion	
  /// <summary>
  /// A delegate parser.
  /// It should be noted that this parser provided a
  /// callback mechanism for attribute handling.
  /// This means it is relatively simple to pluck
  /// the attribute information from a delegate
  /// and apply it to type specific implementation classes.
  /// </summary>
  public class DelegateParser : IValidatable
  {
    #region members

    private Type m_delegateType;
    private Type m_declaringType;
    private List<Type> m_requiredTypes;

    private Dictionary<Type, DelegateAttributeHandler> m_attributeHandlers;

    private Dictionary<Type, bool> m_providedTypes;

    #endregion
    /// <summary>
    /// Construct a delegate parser instance.
    /// </summary>
    /// <param name="type">
    /// The type we are exporting.
    /// </param>
    /// <param name="delegateType">
    /// The delegate's type.
    /// </param>
    public DelegateParser(Type type, Type delegateType)
    {
      m_delegateType = delegateType;
      m_declaringType = type;

      m_attributeHandlers = new Dictionary<Type, DelegateAttributeHandler>();
      m_attributeHandlers[typeof(LanvalioAccessAttribute)] = HandleAccessAttribute;
      m_attributeHandlers[typeof(LanvalioAuthorAttribute)] = HandleAuthorAttribute;
      // LanvalioRemarkAttribute is mapped to a handler taking MethodData, so it fits this table only if
      // DelegateData derives from MethodData.
      m_attributeHandlers[typeof(LanvalioDelegateDocAttribute)] = HandleDocumentAttribute; 
      m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

      // Delegates need access, author and doc attributes; remarks are optional.
      m_requiredTypes = new List<Type>();
      m_requiredTypes.Add(typeof(LanvalioAccessAttribute));
      m_requiredTypes.Add(typeof(LanvalioAuthorAttribute));
      m_requiredTypes.Add(typeof(LanvalioDelegateDocAttribute));
 
      m_providedTypes = new Dictionary<Type, bool>();
    }

    /// <summary>
    /// Parse the given delegate
    /// </summary>
    public DelegateData Parse(DocumentationValidator documentationValidator)
    {


      // A delegate's signature is taken from its compiler-generated Invoke method, whose
      // parameters and return type match the delegate.
      var reflectedMethod = m_delegateType.GetMethod("Invoke");
      //First add self to documentation validator stack,  so that test method is found incorrectly missing

      documentationValidator.Add(this);
      //Load the class data from attributes
      var cd = new DelegateData();

      cd.Name = m_delegateType.Name;
      // Invoke is an instance method on a delegate type, so this is expected to be false and the
      // static prefix below not to be written.
      cd.IsStatic = reflectedMethod.IsStatic;
      // Attributes are read from the delegate type itself, not from Invoke, because that is where
      // they are declared.
      foreach (var attribute in m_delegateType.GetCustomAttributes(typeof(System.Attribute), true))
      {
      
        if (m_attributeHandlers.ContainsKey(attribute.GetType()))
        {
          m_attributeHandlers[attribute.GetType()](attribute as System.Attribute, cd);
        }
      }

      //#####################################################################
      //Parse method

      StringBuilder sb = new StringBuilder();

      //Append return value if there is some.
      ReturnValueParser returnValueParser = new ReturnValueParser(m_declaringType, reflectedMethod, reflectedMethod.ReturnParameter);
		  // The return value is parsed before parameters so the syntax string starts with it.
		  cd.ReturnValue = returnValueParser.Parse(documentationValidator);

      // Only a non-empty return name is written, so a signature with no named return starts at the
      // delegate name.
      if(cd.ReturnValue != null && !string.IsNullOrEmpty(cd.ReturnValue.Name))
      {
			  sb.AppendFormat("{0} ", cd.ReturnValue.Name);
      }
		  if (reflectedMethod.IsStatic)
		  {
			  // Removing the namespace text from Name has an effect only if the namespace occurs
			  // within the short name.
			  sb.AppendFormat("{0}.", m_declaringType.Name.Replace(m_declaringType.Namespace,""));
		  }

      sb.AppendFormat("{0}(", cd.Name);

      var numParam = reflectedMethod.GetParameters().Length;
      var paramCount = 0;
      //Parse parameters.
      foreach (var parameterInfo in reflectedMethod.GetParameters())
      {
        paramCount++;
        var parameterParser = new ParameterParser(m_declaringType, reflectedMethod, parameterInfo);
        var parameterData = parameterParser.Parse(documentationValidator);
        cd.Parameters.Add(parameterData);
			  // Same layout as methods: "Name( a, b )".
			  sb.AppendFormat(" {0}{1}",parameterData.Name, (paramCount != numParam) ? "," : "" );
      }
      sb.Append(" )");
      cd.Syntax = sb.ToString();
		
      
      return cd;
    }


    #region Attribute handlers
    public void HandleRemarkAttribute(System.Attribute attribute, MethodData methodData)
    {
      var remark = attribute as LanvalioRemarkAttribute;
      var severity = Enum.GetName(remark.Severity.GetType(), remark.Severity);

      methodData.Remarks.Add( new Documentation.Data.RemarkData(severity, remark.Remark));

      m_providedTypes[remark.GetType()] = true;

    }
    public void HandleAccessAttribute(System.Attribute attribute, DelegateData delegateData)
    {
      var access = attribute as LanvalioAccessAttribute;
      delegateData.Status = Enum.GetName(typeof(LanvalioAccessType), access.ScriptAccessType);

      m_providedTypes[access.GetType()] = true;
    }
    public void HandleAuthorAttribute(System.Attribute attribute, DelegateData delegateData)
    {
      var author= attribute as LanvalioAuthorAttribute;
      // Replaces any earlier list, so with several author attributes only the last one processed
      // remains.
      delegateData.Authors = new List<string>(author.Email);

      m_providedTypes[author.GetType()] = true;
    }
    public void HandleDocumentAttribute(System.Attribute attribute, DelegateData  delegateData)
    {
      var methodDoc = attribute as LanvalioDelegateDocAttribute;
      delegateData.Details = methodDoc.Description;

      m_providedTypes[methodDoc.GetType()] = true;
    }
    #endregion

    /// <summary>
    /// Get the list of required attributes for the delegate to be valid
    /// </summary>
    public List<Type> RequiredTypes
    {
      get { return m_requiredTypes; }

    }

    /// <summary>
    /// Get the list of provided attributes for the delegate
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
      get { return string.Format("Delegate {0} of type {1}", m_delegateType.Name, m_declaringType.Name); }
    }
  }
}
