/*
 * Base for type descriptors over a DomObject that expose only the properties whose attribute
 * conditions hold. A subclass fills m_dependencies and m_propertyDescriptors in SetUpDependencies,
 * which the base constructor calls before the subclass constructor body runs. CanAttach clears the
 * enabled list. DetermineEnabledProperties then adds each key whose conditions all match, and
 * GetPropertyDescriptors turns those names into descriptors.
 */
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Home.Editors.PropertyEditing
{
    public abstract class CustomProperties : DomTypeDescriptorInterface
    {
        protected abstract void SetUpDependencies();

        private List<string> m_enabledProperties = new List<string>();
        /// <summary>
        /// Maps a property name to conditions that must all hold for it to be shown; an empty list
        /// leaves the property always enabled.
        /// </summary>
        protected Dictionary<string, List<AttributeDependency>> m_dependencies = new Dictionary<string, List<AttributeDependency>>();
        protected Dictionary<string, DomPropertyDescriptor> m_propertyDescriptors = new Dictionary<string, DomPropertyDescriptor>();

        public CustomProperties()
        {
            SetUpDependencies();
        }

        public override IEnumerable<PropertyDescriptor> GetPropertyDescriptors()
        {
            List<PropertyDescriptor> enabledPropertyDescriptors = new List<PropertyDescriptor>();
            foreach (string property in m_enabledProperties)
            {
                // Indexing throws KeyNotFoundException for an enabled name with no descriptor, so
                // each key of m_dependencies needs an entry here.
                enabledPropertyDescriptors.Add(m_propertyDescriptors[property]);
            }
            return enabledPropertyDescriptors.ToArray();
        }

        protected void DetermineEnabledProperties(DomObject domObject)
        {
            // Appends without clearing, so it relies on CanAttach having emptied the list; a
            // second call would list names twice.
            foreach (string dependantAttribute in m_dependencies.Keys)
            {
                if (IsAttributeEnabled(domObject, dependantAttribute))
                {
                    m_enabledProperties.Add(dependantAttribute);
                }
            }
        }

        protected bool IsAttributeEnabled(DomObject domObject, string dependentAttribute)
        {
            List<AttributeDependency> dependenciesOfAttribute = m_dependencies[dependentAttribute];
            foreach (AttributeDependency dependency in dependenciesOfAttribute)
            {
                object value = domObject.GetAttribute(dependency.AttributeDependentOn);
                // Equals on boxed values is type-sensitive: an attribute holding int 1 does not
                // match an expected long 1, which disables the property.
                if (!value.Equals(dependency.ExpectedValue))
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool CanAttach(DomObject domObject)
        {
            m_enabledProperties.Clear();
            return true;
        }
    }
}
