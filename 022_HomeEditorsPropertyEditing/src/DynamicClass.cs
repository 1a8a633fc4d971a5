/*
 * Exposes a set of DynamicProperty descriptors built at runtime to anything that reads components
 * through ICustomTypeDescriptor, such as a property grid. AddProperty creates each descriptor and
 * stores it in a shared collection. It also forwards the descriptor's ValueChanged through this
 * object's own ValueChanged event. The name-based setters look a descriptor up and change its
 * metadata. GetProperties(Attribute[]) returns only browsable descriptors, while most other
 * interface members fall back to TypeDescriptor's default reflection on this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Design;

namespace Home.Editors.PropertyEditing
{
    public class DynamicClass : ICustomTypeDescriptor
    {
        /// <summary>
        /// Holds every added property, browsable or not; the counts and GetProperties filter on
        /// IsBrowsable.
        /// </summary>
        PropertyDescriptorCollection _propertyDescriptorCollection =
          new PropertyDescriptorCollection(new PropertyDescriptor[] { });

        PropertyDescriptor _defaultProperty;

        public delegate void ValueChangedHandler(PropertyDescriptor propertyDescriptor);
        public event ValueChangedHandler ValueChanged;

        /// <summary>
        /// Counts distinct Category strings among browsable properties: categories A, A, B give 2,
        /// and properties with no category set share the empty string and count as one.
        /// </summary>
        public int GetNumDistinctCategories()
        {
            List<String> categories = new List<String>();
            foreach (DynamicProperty prop in _propertyDescriptorCollection)
            {
                if (prop.IsBrowsable && !categories.Contains(prop.Category))
                    categories.Add(prop.Category);
            }
            return categories.Count;
        }

        public int GetNumProperties()
        {
            int count = 0;
            foreach (DynamicProperty prop in _propertyDescriptorCollection)
            {
                if (prop.IsBrowsable)
                    ++count;
            }
            return count;
        }

        public DynamicProperty AddProperty(String name, object value)
        {
            DynamicProperty newProperty = new DynamicProperty(name, value);
            _propertyDescriptorCollection.Add(newProperty);
            // This subscription lets a SetValue on any added property raise this object's
            // ValueChanged with that property's descriptor.
            newProperty.ValueChanged += new DynamicProperty.ValueChangedHandler(prop_ValueChanged);
            return newProperty;
        }

        void prop_ValueChanged(PropertyDescriptor propertyDescriptor)
        {
            // ValueChanged is null while nobody has subscribed, and the check avoids invoking it
            // then.
            if (ValueChanged != null)
                ValueChanged(propertyDescriptor);
        }

        public PropertyDescriptor DefaultProperty
        {
            get { return _defaultProperty; }
            set { _defaultProperty = value; }
        }

        public object GetValue(String name)
        {
            // GetProperty returns null for an unknown name, and this call then throws
            // NullReferenceException.
            return (GetProperty(name).GetValue(this));
        }

        public PropertyDescriptor GetProperty(String name)
        {
            // Passing false for ignoreCase makes the match exact and case-sensitive.
            return _propertyDescriptorCollection.Find(name, false);
        }

        /// <summary>
        /// As in the setters below, an unknown name makes Find return null and the call throw.
        /// </summary>
        public void SetDescription(String name, String description)
        {
            (_propertyDescriptorCollection.Find(name, false) as DynamicProperty).SetDescription(description);
        }

        public void SetEditor(String name, UITypeEditor editor)
        {
            (_propertyDescriptorCollection.Find(name, false) as DynamicProperty).SetEditor(editor);
        }

        public void SetDisplayName(String name, String displayName)
        {
            (_propertyDescriptorCollection.Find(name, false) as DynamicProperty).SetDisplayName(displayName);
        }

        public void SetCategory(String name, String category)
        {
            (_propertyDescriptorCollection.Find(name, false) as DynamicProperty).SetCategory(category);
        }

        public void SetReadOnly(String name, bool readOnly)
        {
            (_propertyDescriptorCollection.Find(name, false) as DynamicProperty).SetReadOnly(readOnly);
        }

        /// <summary>
        /// Callers going through ICustomTypeDescriptor get the DefaultProperty set above. Calls on
        /// the class type reach the public GetDefaultProperty below, which asks TypeDescriptor
        /// instead.
        /// </summary>
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return _defaultProperty;
        }

        public AttributeCollection GetAttributes()
        {
            // The true argument (noCustomTypeDescriptor) makes TypeDescriptor reflect on the class
            // itself instead of calling back into this descriptor, which would recurse.
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attributes filter is ignored; IsBrowsable alone decides which properties are
            // returned.
            List<PropertyDescriptor> visibleProperties = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor prop in _propertyDescriptorCollection)
            {
                if (prop.IsBrowsable)
                    visibleProperties.Add(prop);
            }
            // Copies the list into an array because the PropertyDescriptorCollection constructor
            // takes one.
            PropertyDescriptor[] props = new PropertyDescriptor[visibleProperties.Count];
            for (int i = 0; i < visibleProperties.Count; ++i)
            {
                props[i] = visibleProperties[i];
            }
            return new PropertyDescriptorCollection(props);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Unlike the overload above, this returns the class's reflected public properties,
            // such as DefaultProperty, not the dynamic ones.
            return TypeDescriptor.GetProperties(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Each descriptor keeps its own value, so this object is what gets passed as the
            // component to GetValue and SetValue.
            return this;
        }
    }
}
