/*
 * Lets the property grid edit an ObjectResource. The adapter exposes the resource's own
 * properties, each wrapped in a descriptor that works on the resource and reports read-only when a
 * template on any selected object locks that resource property. Other type-descriptor queries fall
 * back to default reflection on the adapter, and its attribute set is empty.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;

using Home.Object;

namespace Home.ObjectEditor
{
    public class ResourcePropertyGridAdapter : ICustomTypeDescriptor
    {

        #region Properties
        public ObjectResource Resource { get { return m_objectResource; } }
        #endregion

        public ResourcePropertyGridAdapter(ObjectResource resource)
        {
            m_objectResource = resource;
        }

        public AttributeCollection GetAttributes()
        {
            // An empty collection created with the adapter, so the grid sees no class-level
            // attributes.
            return m_collection;
        }

        public string GetClassName()
        {
            // Passing true skips custom type descriptors, so this and the following queries use
            // plain reflection on the adapter instead of calling back into it.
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
            // The attribute filter is ignored, so every resource property is returned.
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Descriptors come from the resource's own type description, one wrapper per property,
            // in the order TypeDescriptor returns them.
            PropertyDescriptorCollection d = TypeDescriptor.GetProperties(m_objectResource);
            ArrayList properties = new ArrayList();
            foreach (PropertyDescriptor pd in d)
            {
                ResourcePropertyDescriptor gpd = new ResourcePropertyDescriptor(pd, m_objectResource);
                properties.Add(gpd);
            }
            PropertyDescriptor[] propertiesArray =
                (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));
            return new PropertyDescriptorCollection(propertiesArray);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The descriptors read and write the resource itself; Mono's grid puts the owner in
            // place of the adapter in SelectedObjects.
            return this;
        }

        /// <summary>
        /// Set once in the constructor; every wrapper descriptor holds this same resource.
        /// </summary>
        protected ObjectResource m_objectResource;
        protected AttributeCollection m_collection = new AttributeCollection();
    }

    /// <summary>
    /// Wraps one resource property. Values, conversion and reset are delegated to the inner
    /// descriptor, on the resource whatever component the grid passes.
    /// </summary>
    class ResourcePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// base(descriptor) takes the name and attributes from the inner descriptor.
        /// </summary>
        internal ResourcePropertyDescriptor(PropertyDescriptor descriptor, ObjectResource objectResource)
            : base(descriptor)
        {
            m_descriptor = descriptor;
            m_objectResource = objectResource;
        }

        public override bool IsReadOnly
        {
            get
            {
                // Locked if any selected object's header names a template that locks this property
                // name under this resource's name, e.g. resource "tex" and property "Path"; the
                // loop stops at the first lock, and objects without a header or template are
                // skipped.
                bool bLocked = false;
                foreach (IObjectDef obj in ObjectEditorApplication.Editor.SelectedObjects)
                {
                    ObjectComponent header = obj.GetComponent("header");
                    if (header != null)
                    {
                        object o = header.GetData("template");
                        if (o != null && o.ToString() != string.Empty)
                        {
                            Home.Object.Templates.Template t = Home.Object.Templates.TemplateManager.GetTemplate(o.ToString());

                            if (t != null && t.IsPropertyLocked(Home.Object.Templates.LockedItem.ItemType.ResourceItem, m_objectResource.Name, Name))
                            {
                                bLocked = true;
                                break;
                            }
                        }
                    }
                }

                return bLocked;
            }
        }

        public override Type PropertyType
        {
            get { return m_descriptor.PropertyType; }
        }

        public override void SetValue(object component, object value)
        {
            m_descriptor.SetValue(m_objectResource, value);
        }

        public override object GetValue(object component)
        {
            return m_descriptor.GetValue(m_objectResource);
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (IsReadOnly)
            {
                // Locked properties get a plain UITypeEditor, which offers no edit UI, instead of
                // the inner descriptor's editor.
                return new UITypeEditor();
            }
            return m_descriptor.GetEditor(editorBaseType);
        }

        public override TypeConverter Converter
        {
            get
            {
                return m_descriptor.Converter;
            }
        }

        public override Type ComponentType
        {
            get
            {
                return m_descriptor.ComponentType;
            }
        }

        public override bool CanResetValue(object component)
        {
            return m_descriptor.CanResetValue(m_objectResource);
        }

        public override void ResetValue(object component)
        {
            m_descriptor.ResetValue(m_objectResource);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_descriptor.ShouldSerializeValue(m_objectResource);
        }
        #region Member Variables
        private ObjectResource m_objectResource = null;
        private PropertyDescriptor m_descriptor;
        #endregion
    }
}
