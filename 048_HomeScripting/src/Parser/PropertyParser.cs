using System;
using System.Collections.Generic;
using System.Reflection;

using Home.Scripting.Documentation.Data;
using Home.Scripting.Attributes;
using Home.Scripting.Validation;
using Home.Scripting.Data;

namespace Home.Scripting.Parser
{
    /// <summary>
    /// Collects the documentation for one property and reports to the validator whether access,
    /// version and description markers were all supplied.
    /// </summary>
    public class PropertyParser : IValidatable
    {
        private PropertyInfo m_property;

        private Type m_declaringType;

        private List<Type> m_requiredTypes;

        private Dictionary<Type, PropertyAttributeHandler> m_attributeHandlers;

        private Dictionary<Type, bool> m_providedTypes;




        /// <summary>
        /// Initialises the PropertyParser instance with the property info and declaring type (type
        /// on which the property is called).
        /// </summary>
        /// <param name="type">The type declaring the property.</param>
        /// <param name="propertyInfo">A description of the property itself.</param>
        public PropertyParser(Type type, PropertyInfo propertyInfo)
        {
            m_property = propertyInfo;
            m_declaringType = type;

            // Handlers are keyed by exact runtime attribute type; the handler signatures take
            // PropertyData without ref, since the object is changed in place.
            m_attributeHandlers = new Dictionary<Type, PropertyAttributeHandler>();
            m_attributeHandlers[typeof(LanvalioAccessAttribute)] = HandleAccessAttribute;
            m_attributeHandlers[typeof(LanvalioVersionAttribute)] = HandleVersionAttribute;
            m_attributeHandlers[typeof(LanvalioPropertyDocAttribute)] = HandlePropertyAttribute;
            m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;

            // Access, version and description are all required; remarks stay optional.
            m_requiredTypes = new List<Type>();
            m_requiredTypes.Add(typeof(LanvalioAccessAttribute));
            m_requiredTypes.Add(typeof(LanvalioVersionAttribute));
            m_requiredTypes.Add(typeof(LanvalioPropertyDocAttribute));

            m_providedTypes = new Dictionary<Type, bool>();
        }


        /// <summary>
        /// Takes a passed LanvalioRemarkAttribute and creates a new remark data object based on its values which is added 
        /// to the list of remarks in the corresponding PropertyData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleRemarkAttribute(Attribute attribute, PropertyData propertyData)
        {
            LanvalioRemarkAttribute remarkAttribute = attribute as LanvalioRemarkAttribute;
            String severity = Enum.GetName(remarkAttribute.Severity.GetType(), remarkAttribute.Severity);
            propertyData.Remarks.Add(new RemarkData(severity, remarkAttribute.Remark));
            m_providedTypes[remarkAttribute.GetType()] = true;
        }


        /// <summary>
        /// Takes a passed LanvalioAccessAttribute and extracts the informaton into the corresponding PropertyData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleAccessAttribute(Attribute attribute, PropertyData propertyData)
        {
            LanvalioAccessAttribute ownedAttribute = attribute as LanvalioAccessAttribute;
            // Status is the enum member name of the access type, or null when the value has no
            // named member.
            String ownedHandling = Enum.GetName(typeof(LanvalioAccessType), ownedAttribute.ScriptAccessType);
            propertyData.Status = ownedHandling;
            m_providedTypes[ownedAttribute.GetType()] = true;
        }


        /// <summary>
        /// Takes a passed LanvalioVersionAttribute and extracts the information into the corresponding PropertyData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandleVersionAttribute(Attribute attribute, PropertyData propertyData)
        {
            LanvalioVersionAttribute versionAttribute = attribute as LanvalioVersionAttribute;
            propertyData.Version = versionAttribute.Version.ToString();
            m_providedTypes[versionAttribute.GetType()] = true;   
        }


        /// <summary>
        /// Takes a passed LanvalioPropertyDocAttribute and extracts the information into the corresponding PropertyData instance.
        /// </summary>
        /// <param name="attribute">The attribute to inspect.</param>
        public void HandlePropertyAttribute(Attribute attribute, PropertyData propertyData)
        {
            LanvalioPropertyDocAttribute propertyAttribute = attribute as LanvalioPropertyDocAttribute;
            propertyData.Details = propertyAttribute.Description;
            m_providedTypes[propertyAttribute.GetType()] = true;
        }


        /// <summary>
        /// Special-name properties and those declared on Object or Exception are left out of the
        /// documentation.
        /// </summary>
        private static bool IsPropertyFromSystemType(PropertyInfo propertyInfo)
        {
            return propertyInfo.IsSpecialName || 
                   propertyInfo.DeclaringType == typeof(System.Object) || 
                   propertyInfo.DeclaringType == typeof(System.Exception);
        }



        /// <summary>
        /// Parses the property and the attributes describing it.
        /// </summary>
        /// <returns>A fully initialized PropertyData object.</returns>
        public PropertyData Parse(DocumentationValidator documentationValidator)
        {
            // Do not process properties from Exception and Object
            if (IsPropertyFromSystemType(m_property))
                return null;

            // Extract the type name here, before the 'T' has been replaced if the script is generic!
            // Generic arity markers ('`' and the following digit) are stripped from the name.
            string propertyType = m_property.PropertyType.ToString();
            // Removes each backtick and the one character after it, so "Dictionary`2[...]" becomes
            // "Dictionary[...]"; an arity of ten or more keeps its later digits.
            while (propertyType.Contains("`"))
            {
                // Always true while a backtick remains, so the loop exits only through the while
                // condition.
                if (propertyType.Length >= propertyType.IndexOf("`") + 1)
                    propertyType = propertyType.Remove(propertyType.IndexOf("`"), 2);
                else
                    break;
            }
            

            // Like the other parsers, it adds itself to the validator, so missing required
            // attributes are reported.
            documentationValidator.Add(this);
            PropertyData propertyInfo = new PropertyData();

            string propertyName = m_property.Name;
            string propertySignature = m_property.Name;

            // This is an indexer property.
            if (propertyName == "Item")
            {
                propertyName = "[key]";
                propertySignature = "[T1]";
            }

            propertyInfo.Name = propertyName;
            propertyInfo.HasGet = m_property.CanRead;
            propertyInfo.HasSet = m_property.CanWrite;
            propertyInfo.Type = propertyType;
            // The braces are passed in as arguments because literal braces would clash with the
            // format placeholders; for a read-write int this yields "public System.Int32 Name
            // {get;set;}".
            propertyInfo.Syntax = String.Format("public {0} {1} {4}{2}{3}{5}", propertyType, propertySignature,
                m_property.CanRead ? "get;" : string.Empty,
                m_property.CanWrite ? "set;" : string.Empty,
                "{", "}");
            
            // Inherited attributes are included; with no LanvalioPropertyDocAttribute, Details stays
            // unset.
            foreach (Object attribute in m_property.GetCustomAttributes(typeof(Attribute), true))
            {
                if (m_attributeHandlers.ContainsKey(attribute.GetType()))
                {
                    m_attributeHandlers[attribute.GetType()].Invoke(attribute as Attribute, propertyInfo);
                }
            }

            return propertyInfo;
        }


        public List<Type> RequiredTypes { get { return m_requiredTypes; } }

        public Dictionary<Type, bool> ProvidedTypes { get { return m_providedTypes; } }

        public string Identifier { get { return String.Format("Property {0} of type {1}", m_property.Name, m_declaringType.Name); } }
    }
}
