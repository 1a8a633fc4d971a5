/*
 * Turns one reflected method into a MethodData record for documentation, and registers itself with
 * a DocumentationValidator so the attributes it lists as required can be compared with those it
 * records as provided. The constructor builds a table from attribute type to handler. Parse walks
 * the method's custom attributes and passes each exact type match to its handler, which copies
 * details onto the MethodData and marks that type in m_providedTypes. Parse then hands the return
 * value to ReturnValueParser and each parameter to ParameterParser, and builds a one-line syntax
 * string. ProvidedTypes is filled only while Parse runs.
 */
using System;
using System.Collections.Generic;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Validation;
using System.Reflection;
using System.Text;
using Home.Core.Embedded;
namespace Home.Scripting.Parser
{
  #region Method Specialisation

  /// <summary>
  /// Each handler gets the attribute as a plain System.Attribute and the MethodData being built,
  /// and copies what it needs from one into the other.
  /// </summary>
  public delegate void MethodAttributeHandler( System.Attribute attribute, MethodData top );

  #endregion	
  /// <summary>
  /// A method parser.
  /// It should be noted that this parser provided a
  /// callback mechanism for attribute handling.
  /// This means it is relatively simple to pluck
  /// the attribute information from a method
  /// and apply it to type specific implementation classes.
  /// </summary>
  public class MethodParser : IValidatable
  {
    #region members

    private MethodInfo m_method;
    private Type m_declaringType;
    /// <summary>
    /// Only the attribute types the validator may report as missing; version, test, example,
    /// exception and remark attributes stay optional.
    /// </summary>
    private List<Type> m_requiredTypes;

    /// <summary>
    /// Keyed by exact attribute type, because Parse looks up attribute.GetType(); a subclass of a
    /// registered attribute finds no handler and is ignored.
    /// </summary>
    private Dictionary<Type, MethodAttributeHandler> m_attributeHandlers;

    /// <summary>
    /// Starts empty and is set only by handlers during Parse, so before Parse runs nothing counts
    /// as provided.
    /// </summary>
    private Dictionary<Type, bool> m_providedTypes;

    #endregion
    /// <summary>
    /// Construct a method parser instance.
    /// </summary>
    /// <param name="type">
    /// The type we are exporting.
    /// </param>
    /// <param name="methodInfo">
    /// The methods reflection data.
    /// </param>
    public MethodParser(Type type, MethodInfo methodInfo)
    {
      m_method = methodInfo;
      m_declaringType = type;

      m_attributeHandlers = new Dictionary<Type, MethodAttributeHandler>();
      m_attributeHandlers[typeof(LanvalioVersionAttribute)] = HandleVersionAttribute;
      m_attributeHandlers[typeof(LanvalioAccessAttribute)] = HandleAccessAttribute;
      m_attributeHandlers[typeof(LanvalioAuthorAttribute)] = HandleAuthorAttribute;
      m_attributeHandlers[typeof(LanvalioTestAttribute)] = HandleTestAttribute;
      m_attributeHandlers[typeof(LanvalioExampleAttribute)] = HandleExampleAttribute;
      m_attributeHandlers[typeof(LanvalioMethodDocAttribute)] = HandleDocumentAttribute;
      m_attributeHandlers[typeof(LanvalioExceptionAttribute)] = HandleExceptionAttribute;
      m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;


      m_requiredTypes = new List<Type>();
      m_requiredTypes.Add(typeof(LanvalioAccessAttribute));
      m_requiredTypes.Add(typeof(LanvalioAuthorAttribute));
      m_requiredTypes.Add(typeof(LanvalioMethodDocAttribute));
      m_providedTypes = new Dictionary<Type, bool>();
    }

    /// <summary>
    /// Special names cover property and event accessors and operators; the declaring-type checks
    /// drop members that come from Object or Exception.
    /// </summary>
    static bool IsMethodFromSystemType(MethodInfo methodInfo)
    {
      return methodInfo.IsSpecialName || methodInfo.DeclaringType == typeof(System.Object) || methodInfo.DeclaringType == typeof(System.Exception);
    } 

    /// <summary>
    /// Parse the given method
    /// </summary>
    public MethodData Parse(DocumentationValidator documentationValidator)
    {

      // Checking the base definition as well also skips overrides, e.g. a ToString override whose
      // base definition is Object.ToString. A skipped method returns null and never reaches the
      // validator.
      if ( IsMethodFromSystemType(m_method) || IsMethodFromSystemType(m_method.GetBaseDefinition()))
      {
        return null;
      }
      //First add self to documentation validator stack,  so that test method is found incorrectly missing

      documentationValidator.Add(this);
      //Load the class data from attributes
      var md = new MethodData();

      md.Name = m_method.Name;
      md.IsStatic = m_method.IsStatic;
      // Passing true also returns inherited attributes. If one attribute type appears more than
      // once, its handler runs once per instance: remarks and exceptions accumulate, while later
      // ones replace version, details, authors, test and example.
      foreach (var attribute in m_method.GetCustomAttributes(typeof(System.Attribute), true))
      {
      
        if (m_attributeHandlers.ContainsKey(attribute.GetType()))
        {
          // The handler's as-cast always matches here, since the lookup used the attribute's exact
          // type.
          m_attributeHandlers[attribute.GetType()](attribute as System.Attribute, md);
        }
      }

      //#####################################################################
      //Parse method

      StringBuilder sb = new StringBuilder();

      //Append return value if there is some.
      ReturnValueParser returnValueParser = new ReturnValueParser(m_declaringType, m_method, m_method.ReturnParameter);
      md.ReturnValue = returnValueParser.Parse(documentationValidator);
      // The return value's type leads the syntax string, but only when ReturnValueParser gives
      // back a non-null result.
      if(md.ReturnValue != null)
      {
      sb.AppendFormat("{0} ",md.ReturnValue.Type);
      }
		  if (m_method.IsStatic)
		  {
			  // string.Replace throws on a null or empty search string, so a type without a
			  // namespace uses its plain Name.
			  sb.AppendFormat("{0}.", string.IsNullOrEmpty(m_declaringType.Namespace) ? m_declaringType.Name : m_declaringType.Name.Replace(m_declaringType.Namespace,""));
		  }

      sb.AppendFormat("{0}(", m_method.Name);

      var numParam = m_method.GetParameters().Length;
      var paramCount = 0;
      //Parse parameters.
      foreach (var parameterInfo in m_method.GetParameters())
      {
        paramCount++;
        var parameterParser = new ParameterParser(m_declaringType, m_method, parameterInfo);
        var parameterData = parameterParser.Parse(documentationValidator);
        md.Parameters.Add(parameterData);
			  // Every parameter but the last gets a trailing comma: for a static Add on type Calc
			  // with parameters a and b, this gives "R Calc.Add( a, b )", where R is the return
			  // type text. A method with no parameters gives "Name( )".
			  sb.AppendFormat(" {0}{1}",parameterData.Name, (paramCount != numParam) ? "," : "" );
      }
      sb.Append(" )");
      md.Syntax = sb.ToString();
		
      
      return md;
    }


    #region Attribute handlers
    public void HandleVersionAttribute(System.Attribute attribute, MethodData methodData)
    {
      var version = attribute as LanvalioVersionAttribute;
      methodData.Version = version.Version.ToString();
      m_providedTypes[version.GetType()] = true;
    }
    public void HandleRemarkAttribute(System.Attribute attribute, MethodData methodData)
    {
      var remark = attribute as LanvalioRemarkAttribute;
      var severity = Enum.GetName(remark.Severity.GetType(), remark.Severity);

      methodData.Remarks.Add( new Documentation.Data.RemarkData(severity, remark.Remark));

      m_providedTypes[remark.GetType()] = true;

    }
    public void HandleExceptionAttribute(System.Attribute attribute, MethodData methodData)
    {
      var exception = attribute as LanvalioExceptionAttribute;

      // Stores the exception type's full name with its description. The list grows with each
      // exception attribute.
      methodData.Exceptions.Add( new Documentation.Data.ExceptionData(exception.ExceptionType.FullName, exception.Description));

      m_providedTypes[exception.GetType()] = true;
    }
    public void HandleAccessAttribute(System.Attribute attribute, MethodData methodData)
    {
      var access = attribute as LanvalioAccessAttribute;
      methodData.Status = Enum.GetName(typeof(LanvalioAccessType), access.ScriptAccessType);
      
      m_providedTypes[access.GetType()] = true;
    }
    public void HandleAuthorAttribute(System.Attribute attribute, MethodData methodData)
    {
      var author = attribute as LanvalioAuthorAttribute;
      // Replaces the authors list with a new copy of Email, so only the last author attribute seen
      // is kept.
      methodData.Authors = new List<string>(author.Email);

      m_providedTypes[author.GetType()] = true;
    }
    public void HandleTestAttribute(System.Attribute attribute, MethodData methodData)
    {
      var test = attribute as LanvalioTestAttribute;
	    // Slashes in the file path become dots so the path matches the dotted form of embedded
	    // resource names. The lookup uses the declaring type's assembly.
	    string resourceName = Home.Core.Embedded.EmbeddedHelper.ResolveResourceOfName( m_declaringType.Assembly,
	                                                                                   test.Filepath.Replace("/", ".") );

      methodData.Test = EmbeddedHelper.ReadEmbeddedContents( m_declaringType.Assembly, resourceName );

      m_providedTypes[test.GetType()] = true;
    }
    public void HandleExampleAttribute(System.Attribute attribute, MethodData methodData)
    {
      var example = attribute as LanvalioExampleAttribute;

	    string resourceName = EmbeddedHelper.ResolveResourceOfName( m_declaringType.Assembly,
	                                                                example.Filepath.Replace("/", ".") );

      // The example text is read from the same kind of embedded resource as the test above.
      methodData.Example = EmbeddedHelper.ReadEmbeddedContents( m_declaringType.Assembly, resourceName );
      m_providedTypes[example.GetType()] = true;
    }
    public void HandleDocumentAttribute(System.Attribute attribute, MethodData methodData)
    {
      var methodDoc = attribute as LanvalioMethodDocAttribute;
      methodData.Details = methodDoc.Description;

      m_providedTypes[methodDoc.GetType()] = true;
    }
    #endregion

    /// <summary>
    /// Get the list of required attributes for the method to be valid
    /// </summary>
    public List<Type> RequiredTypes
    {
      get { return m_requiredTypes; }

    }

    /// <summary>
    /// Get the list of provided attributes for the method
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
      // Built from the method name and the exported type's name; two overloads of one method
      // produce the same identifier.
      get { return string.Format("Method {0} of type {1}", m_method.Name, m_declaringType.Name); }
    }
  }
}
