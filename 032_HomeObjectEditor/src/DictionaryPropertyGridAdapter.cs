/*
 * Presents each key of a dictionary as an editable or read-only property in a property grid
 * through ICustomTypeDescriptor. GetProperties builds one DictionaryPropertyDescriptor per entry,
 * and every descriptor shares the dictionary and the read-only flag. The other descriptor methods
 * defer to TypeDescriptor's default lookup for this instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using Belravel.Atf.Controls.PropertyEditing;
using Home.Editors;

namespace Home.ObjectEditor
{
	/// <summary>
	/// Exposes the entries of a dictionary as properties for a property grid.
	/// </summary>
	public class DictionaryPropertyGridAdapter : ICustomTypeDescriptor 
	{
		protected IDictionary m_dictionary;
		/// <summary>
		/// Passed to every descriptor the adapter builds; the one-argument constructor leaves it
		/// false.
		/// </summary>
		protected bool m_readOnly;

		public DictionaryPropertyGridAdapter(IDictionary d)
		{
			this.m_dictionary=d;
			this.m_readOnly = false;
		}

		public DictionaryPropertyGridAdapter(IDictionary d, bool readOnly)
		{
			this.m_dictionary= d;
			this.m_readOnly = readOnly;
		}
        /// <summary>
        /// Starts empty and is never filled here, so the adapter reports no attributes of its own.
        /// </summary>
        protected AttributeCollection m_collection = new AttributeCollection();


		public AttributeCollection GetAttributes() 
		{
			return m_collection;
		}

		/// <summary>
		/// The true argument makes TypeDescriptor skip this custom descriptor, which keeps these
		/// lookups from calling back into the adapter.
		/// </summary>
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
			// The attribute filter is ignored, so every entry is returned.
			return GetProperties();
		}

		public virtual PropertyDescriptorCollection GetProperties() 
		{
			// The list is rebuilt on each call, so keys added after construction appear at the
			// next query, and an empty dictionary gives an empty collection.
			System.Collections.ArrayList properties = new System.Collections.ArrayList();
			foreach (System.Collections.DictionaryEntry e in m_dictionary)
			{
				properties.Add(new DictionaryPropertyDescriptor(m_dictionary, e.Key, m_readOnly));
			}
			PropertyDescriptor[] props = (PropertyDescriptor[])properties.ToArray(
				typeof(PropertyDescriptor));
			return new PropertyDescriptorCollection(props);
		}

		public object GetPropertyOwner(PropertyDescriptor pd) 
		{
			// The adapter owns its properties: Mono's grid puts the owner in place of the adapter
			// in SelectedObjects, and its Refresh then shows the dictionary's own members.
			return this;
		}
	}

}
