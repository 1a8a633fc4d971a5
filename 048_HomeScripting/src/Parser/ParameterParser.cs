using System;
using System.Reflection;
using System.Collections.Generic;

using Home.Scripting.Attributes;
using Home.Scripting.Validation;
using Home.Scripting.Data;
using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Parser
{
    /// <summary>
    /// Collects the documentation for one method or constructor parameter and registers itself with
    /// a DocumentationValidator, so a missing LanvalioParameterDocAttribute can be reported against the
    /// Identifier below.
    /// </summary>
    public class ParameterParser : IValidatable
    {
        private ParameterInfo m_parameter;

        private MethodInfo m_method;

        private ConstructorInfo m_constructor;

        private Type m_declaringType;

        private List<Type> m_requiredTypes;

        private Dictionary<Type, ParameterAttributeHandler> m_attributeHandlers;

        /// <summary>
        /// Filled only as handlers run, so a required type that never appears has no entry rather
        /// than a false one.
        /// </summary>
        private Dictionary<Type, bool> m_providedTypes;


        /// <summary>
        /// Initialises this object with data from the declaring type and the passed parameter info.
        /// </summary>
        /// <param name="declaringType">The type to which the parameter belongs.  I.e. The type of the object which has a method containing the parameter.</param>
        /// <param name="parameterInfo">A description of the parameter itself.</param>
        private void Initialise(Type declaringType, ParameterInfo parameterInfo)
        {
            m_parameter = parameterInfo;
            m_declaringType = declaringType;

            // Handlers are looked up by the exact runtime attribute type, so a subclass of one of
            // these attributes is ignored.
            m_attributeHandlers = new Dictionary<Type, ParameterAttributeHandler>();
            m_attributeHandlers[typeof(LanvalioParameterDocAttribute)] = HandleFieldAttribute;
            m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

            m_requiredTypes = new List<Type>();
            // Only the parameter description is required; remarks are optional and are recorded as
            // provided but never demanded.
            m_requiredTypes.Add(typeof(LanvalioParameterDocAttribute));

            m_providedTypes = new Dictionary<Type, bool>();
        }


        /// <summary>
        /// Creates a ParameterParser which is able to parse the attributes associated with the passed
        /// parameter of a method.
        /// </summary>
        /// <param name="declaringType">The type to which the parameter belongs.  I.e. The type of the object which has a method containing the parameter.</param>
        /// <param name="methodInfo">The method which has the parameter.</param>
        /// <param name="parameterInfo">A description of the parameter itself.</param>
        public ParameterParser(Type declaringType, MethodInfo methodInfo, ParameterInfo parameterInfo)
        {
            // Both constructors share this setup; exactly one of m_method and m_constructor is
            // left non-null, which Identifier relies on.
            Initialise(declaringType, parameterInfo);
            m_method = methodInfo;
            m_constructor = null;
        }


        /// <summary>
        /// Creates a ParameterParser which is able to parse the attributes associated with the passed
        /// parameter of a constructor.
        /// </summary>
        /// <param name="declaringType">The type to which the parameter belongs.  I.e. The type of the object which has a method containing the parameter.</param>
        /// <param name="constructorInfo">The constructor which has the parameter.</param>
        /// <param name="parameterInfo">A description of the parameter itself.</param>
        public ParameterParser(Type declaringType, ConstructorInfo constructorInfo, ParameterInfo parameterInfo)
        {
            Initialise(declaringType, parameterInfo);
            m_method = null;
            m_constructor = constructorInfo;
        }


        /// <summary>
        /// Takes a passed LanvalioRemarkAttribute and creates a new remark data object based on its values which is added 
        /// to the list of remarks in the corresponding ParameterData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleRemarkAttribute(Attribute attribute, ref ParameterData parameterData)
        {
            LanvalioRemarkAttribute remarkAttribute = attribute as LanvalioRemarkAttribute;
            // The severity is stored by its enum member name; a value with no named member gives
            // null.
            String severity = Enum.GetName(remarkAttribute.Severity.GetType(), remarkAttribute.Severity);
            parameterData.Remarks.Add(new RemarkData(severity, remarkAttribute.Remark));
            // Recording the provided type lets the validator tell documented parameters from
            // undocumented ones.
            m_providedTypes[remarkAttribute.GetType()] = true;
        }


        /// <summary>
        /// Takes a passed LanvalioParameterDocAttribute and extracts the informaton into the corresponding ParameterData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleFieldAttribute(Attribute attribute, ref ParameterData parameterData)
        {
            LanvalioParameterDocAttribute parameterAttribute = attribute as LanvalioParameterDocAttribute;
            parameterData.Description = parameterAttribute.Description;
            m_providedTypes[parameterAttribute.GetType()] = true;
        }


        /// <summary>
        /// Parses the method parameter and the attributes describing it.
        /// </summary>
        /// <returns>A fully initialized ParameterData object.</returns>
        public ParameterData Parse(DocumentationValidator documentationValidator)
        {
            // Registered before parsing, so the validator holds this parser even if no attribute
            // is found; it reads ProvidedTypes once the handlers have run.
            documentationValidator.Add(this);

            // Get the type name first, before anything else has modified it.
            String parameterType = m_parameter.ParameterType.ToString();
            // Strips each generic arity marker, the backtick and the single character after it, so
            // "List`1[System.Int32]" becomes "List[System.Int32]". An arity of ten or more leaves
            // its later digits behind.
            while (parameterType.Contains("`"))
            {
                // This condition holds whenever a backtick is present, so the else branch is never
                // taken; a trailing backtick would make Remove throw.
                if (parameterType.Length >= parameterType.IndexOf("`") + 1)
                    parameterType = parameterType.Remove(parameterType.IndexOf("`"), 2);
                else
                    break;
            }

            ParameterData parameterInfo = new ParameterData();
            parameterInfo.Name = m_parameter.Name;
            parameterInfo.Type = parameterType;
            parameterInfo.Index = m_parameter.Position;

            // Inherited attributes are included, and attributes with no registered handler are
            // skipped.
            foreach (Object attribute in m_parameter.GetCustomAttributes(typeof(Attribute), true))
            {
                if (m_attributeHandlers.ContainsKey(attribute.GetType()))
                {
                    m_attributeHandlers[attribute.GetType()].Invoke(attribute as Attribute, ref parameterInfo);
                }
            }
            return parameterInfo;
        }

        public List<Type> RequiredTypes { get { return m_requiredTypes; } }

        public Dictionary<Type, bool> ProvidedTypes { get { return m_providedTypes; } }



        public string Identifier
        {
            get
            {
                // For a constructor parameter the name is the reflected constructor name, such as
                // ".ctor".
                String method = m_method != null ? m_method.Name : m_constructor.Name;
                return String.Format("Parameter {0} in {1} of type {2}", m_parameter.Name, method, m_declaringType.Name);
            }
        }
    }
}
