// Stand-in for the outside Pridaren framework: property descriptors onto DOM attributes and child values, and DomTypeDescriptorInterface that shows a DomObject in a property grid. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// A property of a DomObject: the component given to it is the DomObject or an adapter of it.
    /// </summary>
    public abstract class DomPropertyDescriptor : PropertyDescriptor
    {
        private string m_category;
        private string m_description;
        private bool m_readOnly;
        private object m_editor;
        private TypeConverter m_converter;

        protected DomPropertyDescriptor(string name, string category, string description, bool readOnly, object editor, TypeConverter converter)
            : base(name, null)
        {
            m_category = category;
            m_description = description;
            m_readOnly = readOnly;
            m_editor = editor;
            m_converter = converter;
        }

        public override string Category
        {
            get { return m_category ?? base.Category; }
        }

        public override string Description
        {
            get { return m_description ?? base.Description; }
        }

        public override bool IsReadOnly
        {
            get { return m_readOnly; }
        }

        public override Type ComponentType
        {
            get { return typeof(DomObject); }
        }

        public override TypeConverter Converter
        {
            get { return m_converter ?? base.Converter; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (m_editor != null && editorBaseType.IsInstanceOfType(m_editor))
            {
                return m_editor;
            }
            return base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// The DomObject behind a component of the property grid.
        /// </summary>
        public virtual DomObject GetDomObject(object component)
        {
            if (component is DomObjectDescriptor)
            {
                return ((DomObjectDescriptor)component).InternalObject;
            }
            return DomObject.ToDomObject(component);
        }

        public override bool CanResetValue(object component)
        {
            return !m_readOnly;
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }

    /// <summary>
    /// A property that is an attribute of the object.
    /// </summary>
    public class AttributePropertyDescriptor : DomPropertyDescriptor
    {
        private DomMetaAttribute m_attribute;

        public AttributePropertyDescriptor(string name, DomMetaAttribute attribute, string category, string description, bool readOnly)
            : this(name, attribute, category, description, readOnly, null, null)
        {
        }

        public AttributePropertyDescriptor(string name, DomMetaAttribute attribute, string category, string description, bool readOnly, object editor, TypeConverter converter)
            : base(name, category, description, readOnly, editor, converter)
        {
            m_attribute = attribute;
        }

        public DomMetaAttribute Attribute
        {
            get { return m_attribute; }
        }

        public override Type PropertyType
        {
            get { return m_attribute.Type.ClrType; }
        }

        public override object GetValue(object component)
        {
            DomObject domObject = GetDomObject(component);
            return domObject == null ? null : domObject.GetAttribute(m_attribute);
        }

        public override void SetValue(object component, object value)
        {
            DomObject domObject = GetDomObject(component);
            if (domObject != null)
            {
                domObject.SetAttribute(m_attribute, value);
                OnValueChanged(component, EventArgs.Empty);
            }
        }

        public override void ResetValue(object component)
        {
            SetValue(component, m_attribute.DefaultValue);
        }
    }

    /// <summary>
    /// A property that is the value of the child under an element (made when first set).
    /// </summary>
    public class ChildValuePropertyDescriptor : DomPropertyDescriptor
    {
        private DomMetaElement m_element;

        public ChildValuePropertyDescriptor(string name, DomMetaElement element, string category, string description, bool readOnly, object editor, TypeConverter converter)
            : base(name, category, description, readOnly, editor, converter)
        {
            m_element = element;
        }

        /// <summary>
        /// The child elements from the component down to the value's object.
        /// </summary>
        public IEnumerable<DomMetaElement> Path
        {
            get { return new DomMetaElement[] { Element }; }
        }

        public DomMetaElement Element
        {
            get { return m_element; }
        }

        public override Type PropertyType
        {
            get { return m_element.Type.ValueType != null ? m_element.Type.ValueType.ClrType : typeof(object); }
        }

        public override object GetValue(object component)
        {
            DomObject domObject = GetDomObject(component);
            DomObject child = domObject == null ? null : domObject.GetChild(m_element);
            return child == null ? m_element.DefaultValue : child.Value;
        }

        public override void SetValue(object component, object value)
        {
            DomObject domObject = GetDomObject(component);
            if (domObject != null)
            {
                domObject.GetOrCreateChild(m_element).Value = value;
                OnValueChanged(component, EventArgs.Empty);
            }
        }

        public override void ResetValue(object component)
        {
            SetValue(component, m_element.DefaultValue);
        }
    }

    /// <summary>
    /// An adapter that says which properties of its object a property grid shows.
    /// </summary>
    public abstract class DomTypeDescriptorInterface : DomObjectInterface, ICustomTypeDescriptor
    {
        /// <summary>
        /// The properties shown; every attribute by default.
        /// </summary>
        public virtual IEnumerable<PropertyDescriptor> GetPropertyDescriptors()
        {
            return DomObjectDescriptor.GetAttributeDescriptors(InternalObject);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(new List<PropertyDescriptor>(GetPropertyDescriptors()).ToArray());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public AttributeCollection GetAttributes()
        {
            return AttributeCollection.Empty;
        }

        public string GetClassName()
        {
            return InternalObject.Type.Name.Name;
        }

        public string GetComponentName()
        {
            return InternalObject.Id;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }

    /// <summary>
    /// Shows every attribute of an object that has no DomTypeDescriptorInterface.
    /// </summary>
    public class DomObjectDescriptor : CustomTypeDescriptor
    {
        private DomObject m_domObject;

        public DomObjectDescriptor(DomObject domObject)
        {
            m_domObject = domObject;
        }

        public DomObject InternalObject
        {
            get { return m_domObject; }
        }

        public static IEnumerable<PropertyDescriptor> GetAttributeDescriptors(DomObject domObject)
        {
            List<PropertyDescriptor> result = new List<PropertyDescriptor>();
            foreach (DomMetaAttribute attribute in domObject.Type.Attributes)
            {
                result.Add(new AttributePropertyDescriptor(attribute.Name, attribute, null, null, false));
            }
            return result;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(new List<PropertyDescriptor>(GetAttributeDescriptors(m_domObject)).ToArray());
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }

    /// <summary>
    /// The properties of any object, from its attributes.
    /// </summary>
    public class AnnotationProperties : DomTypeDescriptorInterface
    {
    }

    /// <summary>
    /// The children of any object for the tree listers.
    /// </summary>
    public class AnnotationHierarchical : DomObjectInterface, IHierarchical
    {
    }

    /// <summary>
    /// The label of any object for the listers.
    /// TODO(F/G): the listing interface (with G's item info) comes with G.
    /// </summary>
    public class AnnotationListable : DomObjectInterface
    {
    }
}
