using System;
using System.Collections.Generic;
using System.Reflection;

using Home.Scripting.Validation;
using Home.Scripting.Attributes;
using Home.Scripting.Documentation.Data;
using Home.Scripting.Data;

namespace Home.Scripting.Parser
{
    /// <summary>
    /// Collects the documentation for a method's return value; void methods produce nothing and are
    /// not validated.
    /// </summary>
    public class ReturnValueParser : IValidatable
    {
        private ParameterInfo m_parameter;

        private MethodInfo m_method;

        private Type m_declaringType;

        private List<Type> m_requiredTypes;

        private Dictionary<Type, ParameterAttributeHandler> m_attributeHandlers;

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

            m_attributeHandlers = new Dictionary<Type, ParameterAttributeHandler>();
            // Handlers are matched on exact attribute type, and the return description is the only
            // required marker.
            m_attributeHandlers[typeof(LanvalioReturnValueDocAttribute)] = HandleReturnAttribute;
            m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

            m_requiredTypes = new List<Type>();
            m_requiredTypes.Add(typeof(LanvalioReturnValueDocAttribute));

            m_providedTypes = new Dictionary<Type, bool>();
        }


        /// <summary>
        /// Creates a ReturnValueParser which is able to parse the attributes associated with the passed
        /// return parameter of a method.
        /// </summary>
        /// <param name="declaringType">The type to which the parameter belongs.  I.e. The type of the object which has a method containing the parameter.</param>
        /// <param name="methodInfo">The method whose return value is described.</param>
        /// <param name="parameterInfo">A description of the parameter itself.</param>
        public ReturnValueParser(Type declaringType, MethodInfo methodInfo, ParameterInfo parameterInfo)
        {
            // Only methods have return values, so unlike ParameterParser there is no constructor
            // overload and m_method is never null.
            Initialise(declaringType, parameterInfo);
            m_method = methodInfo;
        }


        /// <summary>
        /// Takes a passed LanvalioRemarkAttribute and creates a new remark data object based on its values which is added 
        /// to the list of remarks in the corresponding ParameterData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleRemarkAttribute(Attribute attribute, ref ParameterData parameterData)
        {
            LanvalioRemarkAttribute remarkAttribute = attribute as LanvalioRemarkAttribute;
            // Severity is stored by enum member name, or null for an unnamed value.
            String severity = Enum.GetName(remarkAttribute.Severity.GetType(), remarkAttribute.Severity);
            parameterData.Remarks.Add(new RemarkData(severity, remarkAttribute.Remark));
            m_providedTypes[remarkAttribute.GetType()] = true;
        }


        /// <summary>
        /// Takes a passed LanvalioReturnValueDocAttribute and extracts the informaton into the corresponding ParameterData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleReturnAttribute(Attribute attribute, ref ParameterData parameterData)
        {
            LanvalioReturnValueDocAttribute parameterAttribute = attribute as LanvalioReturnValueDocAttribute;
            parameterData.Description = parameterAttribute.Description;
            
            // Marks the required description as supplied, so this return value passes validation.
            m_providedTypes[parameterAttribute.GetType()] = true;
        }


        /// <summary>
        /// Parses the method return value and the attributes describing it.
        /// </summary>
        /// <returns>A fully initialized ParameterData object, or null for a void return.</returns>
        public ParameterData Parse(DocumentationValidator documentationValidator)
        {
            // Checked before registering, so void methods are never reported as missing a return
            // description.
            if (m_parameter.ParameterType.FullName == "System.Void")
                return null;

            documentationValidator.Add(this);

            // Get the type name first, before anything else has modified it.
            String parameterType = m_parameter.ParameterType.ToString();
            // Removes each backtick and the one character after it, so "IList`1[System.String]"
            // becomes "IList[System.String]".
            while (parameterType.Contains("`"))
            {
                // Always true while a backtick is present, so the else branch never runs.
                if (parameterType.Length >= parameterType.IndexOf("`") + 1)
                    parameterType = parameterType.Remove(parameterType.IndexOf("`"), 2);
                else 
                    break;
            }

            ParameterData parameterInfo = new ParameterData();
            parameterInfo.Type = parameterType;
            // Return parameters usually have no name, so Name is often null, and no Index is set
            // here.
            parameterInfo.Name = m_parameter.Name;
           
            // Attributes on the return parameter, including inherited ones, are read; any type
            // without a handler is skipped.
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
                // The return parameter is often unnamed, so the {0} slot may be blank; the method
                // name still tells entries apart.
                String method = m_method.Name;
                return String.Format("Parameter {0} in {1} of type {2}", m_parameter.Name, method, m_declaringType.Name);
            }
        }
    }
}
