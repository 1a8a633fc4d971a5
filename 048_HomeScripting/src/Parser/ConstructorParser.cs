using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Validation;

namespace Home.Scripting.Parser
{
	#region Method Specialisation
	
	/// <summary>
	/// Callback shape for constructor attributes; the parser's own handler table uses
	/// MethodAttributeHandler instead, which accepts ConstructorData only where it derives from
	/// MethodData.
	/// </summary>
	public delegate void ConstructorAttributeHandler(System.Attribute attribute, ConstructorData top);

	#endregion	
	/// <summary>
	/// A constructor parser.
	/// It should be noted that this parser provided a
	/// callback mechanism for attribute handling.
	/// This means it is relatively simple to pluck
	/// the attribute information from a constructor
	/// and apply it to type specific implementation classes.
	/// </summary>
	public class ConstructorParser : IValidatable
	{
		#region members

		private Type m_declaringType;
		private ConstructorInfo m_constructor;

		private List<Type> m_requiredTypes;
		private Dictionary<Type, bool> m_providedTypes; 
		/// <summary>
		/// Keyed by the exact runtime attribute type, so a subclass of a listed attribute finds no
		/// handler and is ignored.
		/// </summary>
		private Dictionary<Type, MethodAttributeHandler> m_attributeHandlers;

		#endregion
		/// <summary>
		/// Construct a constructor parser instance.
		/// </summary>
		/// <param name="type">
		/// The type we are exporting.
		/// </param>
		/// <param name="constructorInfo">
		/// The constructor's reflection data.
		/// </param>
		public ConstructorParser(Type type, ConstructorInfo constructorInfo)
		{
			m_declaringType = type;
			m_constructor = constructorInfo;

			m_attributeHandlers = new Dictionary<Type, MethodAttributeHandler>();
			// Each handler writes into the data object and marks its attribute type in
			// m_providedTypes, which the validator compares against m_requiredTypes.
			m_attributeHandlers[typeof(LanvalioAccessAttribute)] = HandleAccessAttribute;
			m_attributeHandlers[typeof(LanvalioAuthorAttribute)] = HandleAuthorAttribute;
			m_attributeHandlers[typeof(LanvalioConstructorDocAttribute)] = HandleDocumentAttribute;
			m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

			// Constructors need access, author and doc attributes; a remark is optional and never
			// counted as missing.
			m_requiredTypes = new List<Type>();
			m_requiredTypes.Add(typeof(LanvalioAccessAttribute));
			m_requiredTypes.Add(typeof(LanvalioAuthorAttribute));
			m_requiredTypes.Add(typeof(LanvalioConstructorDocAttribute));

			m_providedTypes = new Dictionary<Type, bool>();
		}

		#region Attribute handlers

		public void HandleAccessAttribute(System.Attribute attribute, MethodData methodData)
		{
			var access = attribute as LanvalioAccessAttribute;
			methodData.Status = Enum.GetName(typeof(LanvalioAccessType), access.ScriptAccessType);
			
			// Recording the type here, not on lookup, means a required attribute only counts once
			// its handler has run without throwing.
			m_providedTypes[access.GetType()] = true;
		}

		public void HandleRemarkAttribute(System.Attribute attribute, MethodData methodData)
		{
			var remark = attribute as LanvalioRemarkAttribute;
			var severity = Enum.GetName(remark.Severity.GetType(), remark.Severity);

			methodData.Remarks.Add(new Documentation.Data.RemarkData(severity, remark.Remark));

			m_providedTypes[remark.GetType()] = true;
		}
		public void HandleAuthorAttribute(System.Attribute attribute, MethodData methodData)
		{
			var author = attribute as LanvalioAuthorAttribute;
			// Authors are appended, so several author attributes on one constructor accumulate
			// rather than replace.
			methodData.Authors.AddRange(author.Email);

			m_providedTypes[author.GetType()] = true;
		}
		public void HandleDocumentAttribute(System.Attribute attribute, MethodData methodData)
		{
			var constructorDoc = attribute as LanvalioConstructorDocAttribute;
			methodData.Details = constructorDoc.Description;

			m_providedTypes[constructorDoc.GetType()] = true;
		}
		#endregion



		/// <summary>
		/// Parse the given constructor
		/// </summary>
		public ConstructorData Parse(DocumentationValidator documentationValidator)
		{

			// Non-public constructors are skipped before registering with the validator, so they
			// are never reported as undocumented.
			if (!m_constructor.IsPublic)
			{
				return null;
			}

			//First add self to documentation validator stack,  so that test method is found incorrectly missing

			documentationValidator.Add(this);
			//Load the class data from attributes
			var cd = new ConstructorData();

			// The declaring type's reflection name is used, which for a generic type carries a
			// backtick arity suffix, e.g. "List`1".
			cd.Name = m_constructor.DeclaringType.Name;


			if (m_constructor.DeclaringType.ContainsGenericParameters)
			{

				var numParams = m_constructor.DeclaringType.GetGenericArguments().Length;
				// For two type parameters the suffix is "`2", so "Pair`2" becomes "Pair".
				var genericSuffix = "`"+numParams;
				if (cd.Name.EndsWith(genericSuffix))
				{
					cd.Name = cd.Name.Substring(0, cd.Name.Length - genericSuffix.Length);
				}

			}

			// Inherited attributes are included; any type without a handler is silently skipped.
			foreach (var attribute in m_constructor.GetCustomAttributes(typeof(System.Attribute), true))
			{
				if (m_attributeHandlers.ContainsKey(attribute.GetType()))
				{
					m_attributeHandlers[attribute.GetType()](attribute as System.Attribute, cd);
				}
			}

			//#####################################################################
			//Parse constructor

			StringBuilder sb = new StringBuilder();
			// Syntax reads e.g. "Pair( a, b )": each name gets a leading space and all but the
			// last a trailing comma.
			sb.AppendFormat("{0}(", cd.Name);

			var numParam = m_constructor.GetParameters().Length;
			var paramCount = 0;
			//Parse parameters.
			foreach (var parameterInfo in m_constructor.GetParameters())
			{
				paramCount++;
				var parameterParser = new ParameterParser(m_declaringType, m_constructor, parameterInfo);
				var parameterData = parameterParser.Parse(documentationValidator);
				cd.Parameters.Add(parameterData);
				sb.AppendFormat(" {0}{1}", parameterData.Name, (paramCount != numParam) ? "," : "");
			}
			sb.Append(" )");
			cd.Syntax = sb.ToString();
			return cd;
		}

		/// <summary>
		/// Get the list of required attributes for the constructor to be valid
		/// </summary>
		public List<Type> RequiredTypes
		{
			get { return m_requiredTypes; }
		}

		/// <summary>
		/// Get the list of provided attributes for the constructor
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
			// m_constructor.Name is the reflection name of a constructor (".ctor" or ".cctor"), so
			// the type name gives the useful part.
			get { return string.Format("Constructor {0} of type {1}", m_constructor.Name, m_declaringType.Name); }
		}
	}
}
