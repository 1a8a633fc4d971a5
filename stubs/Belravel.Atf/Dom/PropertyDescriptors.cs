// Stand-in for the outside Belravel.Atf framework: DOM property descriptors (attribute and child values edited
// in a property grid) and CustomTypeDescriptorNodeAdapter, which gives a node the descriptors its type carries.
// Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;

namespace Belravel.Atf.Dom
{
    public abstract class PropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private readonly Type m_propertyType;
        private readonly bool m_isReadOnly;
        private readonly object m_editor;
        private readonly TypeConverter m_typeConverter;

        protected PropertyDescriptor(string name, Type propertyType, string category, string description, bool isReadOnly, object editor, TypeConverter typeConverter)
            : base(name, MakeAttributes(category, description))
        {
            m_propertyType = propertyType;
            m_isReadOnly = isReadOnly;
            m_editor = editor;
            m_typeConverter = typeConverter;
        }

        private static Attribute[] MakeAttributes(string category, string description)
        {
            List<Attribute> attributes = new List<Attribute>();
            if (category != null)
            {
                attributes.Add(new CategoryAttribute(category));
            }
            if (description != null)
            {
                attributes.Add(new DescriptionAttribute(description));
            }
            return attributes.ToArray();
        }

        /// <summary>The node a component stands for.</summary>
        public virtual DomNode GetNode(object component)
        {
            return Adapters.As<DomNode>(component);
        }

        public override Type ComponentType
        {
            get { return typeof(DomNode); }
        }

        public override bool IsReadOnly
        {
            get { return m_isReadOnly; }
        }

        public override Type PropertyType
        {
            get { return m_propertyType; }
        }

        public override TypeConverter Converter
        {
            get { return m_typeConverter ?? base.Converter; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (m_editor != null && editorBaseType.IsInstanceOfType(m_editor))
            {
                return m_editor;
            }
            return base.GetEditor(editorBaseType);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>Makes an edit in a transaction of the nearest context above the node that keeps them, if any.</summary>
        protected void DoTransaction(DomNode node, Action edit)
        {
            ITransactionContext context = node.Lineage.Select(n => n.As<ITransactionContext>()).FirstOrDefault(c => c != null);
            if (context != null)
            {
                context.DoTransaction(edit, DisplayName);
            }
            else
            {
                edit();
            }
        }
    }

    public class AttributePropertyDescriptor : PropertyDescriptor
    {
        private readonly AttributeInfo m_attributeInfo;

        public AttributePropertyDescriptor(string name, AttributeInfo attribute, string category, string description, bool isReadOnly)
            : this(name, attribute, category, description, isReadOnly, null, null)
        {
        }

        public AttributePropertyDescriptor(string name, AttributeInfo attribute, string category, string description, bool isReadOnly, object editor)
            : this(name, attribute, category, description, isReadOnly, editor, null)
        {
        }

        public AttributePropertyDescriptor(string name, AttributeInfo attribute, string category, string description, bool isReadOnly, object editor, TypeConverter typeConverter)
            : base(name, attribute.Type.ClrType, category, description, isReadOnly, editor, typeConverter)
        {
            m_attributeInfo = attribute;
        }

        public AttributeInfo AttributeInfo
        {
            get { return m_attributeInfo; }
        }

        public override object GetValue(object component)
        {
            DomNode node = GetNode(component);
            return node == null ? null : node.GetAttribute(m_attributeInfo);
        }

        public override void SetValue(object component, object value)
        {
            DomNode node = GetNode(component);
            if (node != null)
            {
                DoTransaction(node, () => node.SetAttribute(m_attributeInfo, value));
                OnValueChanged(component, EventArgs.Empty);
            }
        }

        public override bool CanResetValue(object component)
        {
            DomNode node = GetNode(component);
            return !IsReadOnly && node != null && !node.IsAttributeDefault(m_attributeInfo);
        }

        public override void ResetValue(object component)
        {
            DomNode node = GetNode(component);
            if (node != null)
            {
                DoTransaction(node, () => node.SetAttribute(m_attributeInfo, null));
            }
        }
    }

    /// <summary>An attribute of a child node, edited as if it were the parent's.</summary>
    public class ChildAttributePropertyDescriptor : AttributePropertyDescriptor
    {
        private readonly ChildInfo m_childInfo;

        public ChildAttributePropertyDescriptor(string name, AttributeInfo attribute, ChildInfo childInfo, string category, string description, bool isReadOnly)
            : this(name, attribute, childInfo, category, description, isReadOnly, null, null)
        {
        }

        public ChildAttributePropertyDescriptor(string name, AttributeInfo attribute, ChildInfo childInfo, string category, string description, bool isReadOnly, object editor, TypeConverter typeConverter)
            : base(name, attribute, category, description, isReadOnly, editor, typeConverter)
        {
            m_childInfo = childInfo;
        }

        public override DomNode GetNode(object component)
        {
            DomNode node = base.GetNode(component);
            return node == null ? null : node.GetChild(m_childInfo);
        }
    }

    /// <summary>A child node as a property value.</summary>
    public class ChildPropertyDescriptor : PropertyDescriptor
    {
        private readonly ChildInfo m_childInfo;

        public ChildPropertyDescriptor(string name, ChildInfo childInfo, string category, string description, bool isReadOnly)
            : this(name, childInfo, category, description, isReadOnly, null, null)
        {
        }

        public ChildPropertyDescriptor(string name, ChildInfo childInfo, string category, string description, bool isReadOnly, object editor, TypeConverter typeConverter)
            : base(name, childInfo.IsList ? typeof(IList<DomNode>) : typeof(DomNode), category, description, isReadOnly, editor, typeConverter)
        {
            m_childInfo = childInfo;
        }

        public ChildInfo ChildInfo
        {
            get { return m_childInfo; }
        }

        public override object GetValue(object component)
        {
            DomNode node = GetNode(component);
            if (node == null)
            {
                return null;
            }
            return m_childInfo.IsList ? (object)node.GetChildList(m_childInfo) : node.GetChild(m_childInfo);
        }

        public override void SetValue(object component, object value)
        {
            DomNode node = GetNode(component);
            if (node == null)
            {
                return;
            }
            DoTransaction(node, () =>
            {
                if (m_childInfo.IsList)
                {
                    IList<DomNode> list = node.GetChildList(m_childInfo);
                    IEnumerable<DomNode> items = Adapters.AsIEnumerable<DomNode>(value as System.Collections.IEnumerable).ToArray();
                    list.Clear();
                    foreach (DomNode item in items)
                    {
                        list.Add(item);
                    }
                }
                else
                {
                    node.SetChild(m_childInfo, Adapters.As<DomNode>(value));
                }
            });
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }
    }

    /// <summary>
    /// Gives a node the property descriptors tagged on its type (a PropertyDescriptorCollection), or one per
    /// attribute when there is no tag.
    /// </summary>
    public class CustomTypeDescriptorNodeAdapter : DomNodeAdapter, ICustomTypeDescriptor
    {
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection tagged = DomNode.Type.GetTag<PropertyDescriptorCollection>();
            if (tagged != null)
            {
                return tagged;
            }
            List<System.ComponentModel.PropertyDescriptor> result = new List<System.ComponentModel.PropertyDescriptor>();
            foreach (AttributeInfo info in DomNode.Type.Attributes)
            {
                if (info.Name.Length > 0)
                {
                    result.Add(new AttributePropertyDescriptor(info.Name, info, null, info.Description, false));
                }
            }
            return new PropertyDescriptorCollection(result.ToArray());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public AttributeCollection GetAttributes() { return AttributeCollection.Empty; }
        public string GetClassName() { return DomNode.Type.Name; }
        public string GetComponentName() { return DomNode.GetId(); }
        public TypeConverter GetConverter() { return null; }
        public EventDescriptor GetDefaultEvent() { return null; }
        public System.ComponentModel.PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return null; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd) { return this; }
    }

    /// <summary>Makes adapters for nodes that their type's extensions don't cover.</summary>
    public interface IAdapterCreator
    {
        bool CanAdapt(object adaptee, Type type);

        object GetAdapter(object adaptee, Type type);
    }

    public class AdapterCreator<T> : IAdapterCreator
        where T : DomNodeAdapter, new()
    {
        public bool CanAdapt(object adaptee, Type type)
        {
            return adaptee is DomNode && type.IsAssignableFrom(typeof(T));
        }

        public object GetAdapter(object adaptee, Type type)
        {
            if (!CanAdapt(adaptee, type))
            {
                return null;
            }
            T adapter = new T();
            adapter.SetDomNode((DomNode)adaptee);
            adapter.NodeSet();
            return adapter;
        }
    }
}
