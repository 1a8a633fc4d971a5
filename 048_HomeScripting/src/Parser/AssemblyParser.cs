using System;
using System.Collections.Generic;
using System.Reflection;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Validation;

namespace Home.Scripting.Parser
{
  /// <summary>
  /// Parses one reflected assembly into AssemblyData, running registered handlers for
  /// assembly-level attributes and then parsing each type.
  /// </summary>
  public class AssemblyParser : IValidatable
  {
    public AssemblyParser(Assembly assembly)
    {
      m_assembly = assembly;
      
      m_attributeHandlers = new Dictionary<System.Type, AssemblyAttributeHandler>();
      // Handlers are looked up by the attribute's exact runtime type, so a subclass of
      // LanvalioRemarkAttribute is not handled unless it gets its own entry.
      m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

      // Starts empty and nothing in this class adds to it.
      m_requiredTypes = new List<System.Type>();

      /// Initialize the provided types policy.
      m_providedTypes = new Dictionary<System.Type, bool>();
    }
    
    /// <summary>
    /// Validates and collects assembly data as part of the parsing process.
    /// </summary>
    /// <param name="documentationValidator">The documentation validator.</param>
    /// <returns></returns>
    public AssemblyData Parse(DocumentationValidator documentationValidator)
    {
      /// Create new AssemblyData object to store collected scripting data
      AssemblyData retVal = new AssemblyData();

      /// Collect and store top level attribute information 
      AssemblyName name = m_assembly.GetName();
      // Only the simple name is stored. Version and culture are dropped, so two assemblies with
      // the same name produce the same Name.
      retVal.Name = name.Name;

      /// Execute all registered Assembly attribute handlers
      foreach (object attribute in m_assembly.GetCustomAttributes(typeof(System.Attribute), true))
      {
        // Looks up the exact type; attributes without a handler are skipped without error.
        if (m_attributeHandlers.ContainsKey(attribute.GetType()))
        {
          m_attributeHandlers[attribute.GetType()](attribute as System.Attribute, retVal);
        }
      }

      /// Iterate through each type in an assembly. 
      foreach(Type type in m_assembly.GetTypes())
      {
        /// Create a type object
        TypeParser typeParser = new TypeParser(type);

        /// Validate an collect type-level information
        Data.TypeData doc = typeParser.Parse(documentationValidator);
        // A null result from TypeParser.Parse drops that type from the output, and the parse
        // continues.
        if (doc != null)
        {
          retVal.Types.Add(doc);
        }
      }

      /// Return assembly
      return retVal;
    }

    public void HandleRemarkAttribute(System.Attribute attribute, AssemblyData assemblyData)
    {
      LanvalioRemarkAttribute remark = attribute as LanvalioRemarkAttribute;
      // Uses the enum name, not its number. GetName returns null for a value that is not a defined
      // member, and that null is stored as Severity.
      string severity = System.Enum.GetName(remark.Severity.GetType(), remark.Severity);
      assemblyData.Remarks.Add(new Documentation.Data.RemarkData(severity, remark.Remark));
      // Records that this attribute type was supplied. The key is the actual attribute type, not
      // LanvalioRemarkAttribute.
      m_providedTypes[remark.GetType()] = true;
    }

    #region Public Properties

    public List<System.Type> RequiredTypes 
    {
      get
      {
        return m_requiredTypes;
      }
    }

    public Dictionary<System.Type, bool> ProvidedTypes
    {
      get
      {
        return m_providedTypes;
      }
    }

    public string Identifier
    {
      get
      {
        // Uses the full display name of the assembly, which includes version and culture, unlike
        // the simple name stored in Parse.
        return string.Format("Assembly {0}", m_assembly.FullName);
      }
    }
    #endregion

    #region Private Members

    /// <summary>
    /// Contains pointer to assembly being parsed
    /// </summary>
    private Assembly m_assembly;

    private List<System.Type> m_requiredTypes;

    private Dictionary<System.Type, AssemblyAttributeHandler> m_attributeHandlers;
    private Dictionary<System.Type, bool> m_providedTypes;

    #endregion
  }
}
