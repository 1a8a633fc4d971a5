/*
 * Presents a dictionary to the property grid as one property per entry. Each entry gets an
 * ObjectPropertyDescriptor that shares this adaptor's annotations and parent name for its
 * category, display name, editor and converter lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Home.Object;
using Home.Object.PropertyEditing;
using Pridaren.Controls.PropertyEditing;
using Pridaren.Editors;

namespace Home.ObjectEditor.PropertyEditing
{
    class ObjectDictionaryPropertyGridAdaptor : DictionaryPropertyGridAdapter
    {
        public ObjectDictionaryPropertyGridAdaptor(IDictionary d, ObjectAnnotations annotations, String propertiesParent)
            : base(d)
        {
            m_annotations = annotations;
            m_propertiesParent = propertiesParent;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            ArrayList properties = new ArrayList();

            ObjectPropertyDescriptor pd;
            // One descriptor per entry, in dictionary enumeration order; an empty dictionary
            // yields an empty collection.
            foreach (DictionaryEntry de in m_dictionary)
            {
                pd = new ObjectPropertyDescriptor(m_dictionary, de.Key, m_annotations, m_propertiesParent);

                properties.Add(pd);
            }

            PropertyDescriptor[] propertiesArray =
                (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));
            return new PropertyDescriptorCollection(propertiesArray);
        }

        public int? GetAnnotationMaxLength(string name)
        {
            return m_annotations.MaxLength(name);
        }
        #region Member Variables
        private ObjectAnnotations m_annotations;
        /// <summary>
        /// Parent name handed to every descriptor, which uses it for description lookup and
        /// template lock checks.
        /// </summary>
        private String m_propertiesParent;
        #endregion
    }
}
