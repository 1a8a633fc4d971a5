/*
 * Exposes one named parameter child of a DOM object as an editable property. GetDomObject finds
 * the child whose param_name attribute equals the descriptor's Name. GetValue converts that
 * child's string value according to the declared type, and SetValue writes back the string form of
 * the new value. Equality adds a Name check to the base comparison.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace SceneEditor
{
    public class ListValuePropertyDescriptor : ChildValuePropertyDescriptor
    {
        /// <summary>
        /// Declared parameter type; only "bool" and "numeric" change how values are read, and any
        /// other text leaves the value as stored.
        /// </summary>
        string m_type;
        public ListValuePropertyDescriptor(string name, DomMetaElement metaElement, string category, string description, bool isReadOnly, string type)
            : this(name, metaElement, category, description, isReadOnly, type, null, null)
        {
        }

        public ListValuePropertyDescriptor(string name, DomMetaElement metaElement, string category, string description, bool isReadOnly, string type, object editor)
            : this(name, metaElement, category, description, isReadOnly, type, editor, null)
        {
        }

        public ListValuePropertyDescriptor(string name, DomMetaElement metaElement, string category, string description, bool isReadOnly, string type, object editor, TypeConverter typeConverter)
            : base(name, metaElement, category, description, isReadOnly, editor, typeConverter)
        {
           
            m_type = type;
        }

        /// <summary>
        /// Returns null when no matching child exists; otherwise it returns the child's value
        /// converted by ConvertToType.
        /// </summary>
        public override object GetValue(object component)
        {
            object value = null;

            DomObject child = GetDomObject(component);
            if (child != null)
            {
                value = ConvertToType(child.Value);
            }

            return value;
        }

        public override void SetValue(object component, object value)
        {
            DomObject child = GetDomObject(component);
            if (child != null)
            {
                // Stores ToString(), so a bool true becomes "True", which bool.Parse in GetValue
                // reads back.
                child.Value = value.ToString();
            }
        }

        public override bool Equals(object obj)
        {
            ChildValuePropertyDescriptor other = obj as ChildValuePropertyDescriptor;

            if (base.Equals(other) == false)
            {
                return false;
            }

            // Descriptors that the base treats as equal but that name different parameters are
            // kept distinct here.
            if (other.Name != this.Name)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override DomObject GetDomObject(object component)
        {

            DomObject parameterObject = null;

            parameterObject = component as DomObject;

            if (parameterObject != null)
            {
                // Searches each element of Path in turn and returns the first child, across all of
                // them, whose param_name matches Name; null if none does.
                foreach (DomMetaElement child in this.Path)
                {

                    IList<DomObject> parameters = parameterObject.GetChildren(child);
                    foreach (DomObject parameter in parameters)
                    {

                        string thisParameterName = ((object)parameter.GetAttribute("param_name")).ToString();
                        if (thisParameterName == this.Name)
                        {
                            return parameter;
                        }

                    }
                }
            }


            return null;

           
        }

        private object ConvertToType(object valueAsString)
        {
            // float.Parse uses the current culture, so numeric text is read with that culture's
            // decimal separator.
            if (m_type == "bool")
                return bool.Parse(valueAsString.ToString());
            else if (m_type == "numeric")
                return float.Parse(valueAsString.ToString());
            else
                return valueAsString;
        }
    }
}
