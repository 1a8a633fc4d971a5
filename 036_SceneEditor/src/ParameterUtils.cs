/*
 * Helpers for named parameters stored both as DOM children and as definitions in an object
 * template. A static table maps the four parameter types (string, bool, numeric and enum) to the
 * template list that holds their definitions, for example "bool" to "boolean_parameters". The
 * lookups match the param_name attribute of DOM parameters and the "name" entry of ObjectBag
 * definitions, and return the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

using Belravel.Atf;
using Belravel.Atf.Controls.PropertyEditing;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Home.Object;

namespace SceneEditor
{
    class ParameterUtils
    {
        static ParameterUtils()
        {
            m_parameterTypeToListType = new Dictionary<string, string>();
            m_parameterTypeToListType.Add("string", "string_parameters");
            m_parameterTypeToListType.Add("bool", "boolean_parameters");
            m_parameterTypeToListType.Add("numeric", "numeric_parameters");
            m_parameterTypeToListType.Add("enum", "enum_parameters");
        }

        /// <summary>
        /// Linear scan that returns true as soon as a parameter's param_name equals parameterName,
        /// and false for an empty list.
        /// </summary>
        public static bool ParameterExistsInList(string parameterName, IList<DomObject> parameters)
        {
            
            foreach (DomObject parameter in parameters)
            {

                string thisParameterName = ((object)parameter.GetAttribute("param_name")).ToString();
                if (parameterName == thisParameterName)
                {
                    return true;
                }

            }
            
            return false;
        }

        /// <summary>
        /// Definitions without a "name" entry are skipped rather than matched.
        /// </summary>
        public static bool ParameterExistsInObjectTemplate(string parameterName, ObjectList parameterDefinitions)
        {
            foreach (ObjectBag parameterDefinition in parameterDefinitions)
            {
                object parameterDefinitionName = null;
                parameterDefinition.TryGetValue("name", out parameterDefinitionName);

                if (parameterDefinitionName != null && parameterName == parameterDefinitionName.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public static ObjectBag GetParameterDefinition(DomObject parameter, Home.Object.ObjectComponent embeddedObjectComponent)
        {
            ObjectBag parameterDefinition = null;
            string parameterName = ((object)parameter.GetAttribute("param_name")).ToString();
            string parameterType = ((object)parameter.GetAttribute("type")).ToString();


            // Convert to the parameter's template ( "boolean_parameters", etc.','type(meta data name)' --> '(data name)'
            string mapping = m_parameterTypeToListType[parameterType];

            // The component data under the mapped name, such as "numeric_parameters", is read as
            // an ObjectList; the loop returns the first definition whose name matches, or null if
            // none does.
            ObjectList parameterDefinitions = embeddedObjectComponent.GetData(mapping) as ObjectList;


            foreach (ObjectBag def in parameterDefinitions)
            {
                object defname = null;
                def.TryGetValue("name", out defname);
                if (defname != null && parameterName == defname.ToString())
                {
                    parameterDefinition = def;
                    break;
                }

            }

            return parameterDefinition;

        }

        public static ICollection<string> GetParameterTypes()
        {
            // Returns the dictionary's live key collection rather than a copy.
            return m_parameterTypeToListType.Keys;
        }

        public static string GetParameterListTypeFromType(string parameterType)
        {
            if (m_parameterTypeToListType.ContainsKey(parameterType))
                return m_parameterTypeToListType[parameterType];
            else
                return null;

        }

        static Dictionary<string, string> m_parameterTypeToListType;
        
    }
}
