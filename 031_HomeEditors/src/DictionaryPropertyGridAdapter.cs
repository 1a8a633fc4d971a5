/*
 * Lets a PropertyGrid show an IDictionary's entries as properties, one per key. Most descriptor
 * members fall back to TypeDescriptor's default metadata for this object. The property list,
 * however, is built from the dictionary on every request, and the dictionary itself is reported as
 * the owner of each property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Home.Editors
{
  public class DictionaryPropertyGridAdapter : ICustomTypeDescriptor
  {
    #region Members

    protected IDictionary m_dictionary;
    /// <summary>
    /// GetAttributes returns this empty set, so no type-level attributes are reported for the
    /// adapter.
    /// </summary>
    protected AttributeCollection m_collection = new AttributeCollection(new Attribute[] { });

    #endregion

    public DictionaryPropertyGridAdapter(IDictionary d)
    {
      this.m_dictionary = d;
    }

    #region ICustomTypeDescriptor Members

    public AttributeCollection GetAttributes()
    {
      return m_collection;
    }

    public string GetClassName()
    {
      // Passing true makes TypeDescriptor read the default metadata instead of calling back into
      // this custom descriptor, which would recurse.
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
      // The attribute filter is ignored, so every entry is listed whatever attributes are asked
      // for.
      return GetProperties();
    }

    public virtual PropertyDescriptorCollection GetProperties()
    {
      ArrayList properties = new ArrayList();
      // Descriptors are rebuilt on each call, so keys added or removed appear at the next refresh;
      // order follows the dictionary's enumeration, and an empty dictionary gives an empty
      // collection.
      foreach (DictionaryEntry e in m_dictionary)
      {
        properties.Add(new DictionaryPropertyDescriptor(m_dictionary, e.Key));
      }

      PropertyDescriptor[] props =
        (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));

      return new PropertyDescriptorCollection(props);
    }

    public object GetPropertyOwner(PropertyDescriptor pd)
    {
      // The grid passes the owner to the descriptors when reading and writing values, so they
      // receive the dictionary rather than this adapter.
      return m_dictionary;
    }

    #endregion
  }
}
