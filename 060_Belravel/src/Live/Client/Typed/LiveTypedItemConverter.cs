/*
 * Presents a live typed item to TypeDescriptor-based tools, such as a property grid, as a set of
 * editable properties. GetProperties builds one descriptor for an item of primitive type, or one
 * per field for a composite type. Each descriptor's GetValue and SetValue then read from or send
 * to the live item, converting between the live values and CLR types.
 */
namespace Belravel.Live.Client.Typed
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    public partial class LiveTypedItemConverter : TypeConverter
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            PropertyDescriptor[] propertyDescriptors;

            // context must not be null. An instance that is not a LiveTypedItem gets null instead
            // of a collection.
            LiveTypedItem item = context.Instance as LiveTypedItem;

            if (item != null)
            {
                LivePrimitiveType pt = item.GetLiveType() as LivePrimitiveType;

                propertyDescriptors = null;

                if (pt != null)
                {
                    propertyDescriptors    = new PropertyDescriptor[1];
                    propertyDescriptors[0] = new PropertyDescriptor(pt);
                }
                else
                {
                    // The type must be composite here. Descriptors are matched to item.Fields by
                    // position, so item.Fields needs at least as many entries as ct.Fields.
                    LiveCompositeType ct = item.GetLiveType() as LiveCompositeType;

                    propertyDescriptors = new PropertyDescriptor[ct.Fields.Count];

                    for (Int32 i = 0; i < propertyDescriptors.Length; i++)
                    {
                        propertyDescriptors[i] = new PropertyDescriptor(item.Fields[i]);
                    }
                }

                // The true argument marks the collection as read-only.
                return new PropertyDescriptorCollection(propertyDescriptors, true);
            }
            else
            {
                return null;
            }
        }

        private partial class PropertyDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            public override Object GetValue(Object component)
            {
                LiveTypedItem item = component as LiveTypedItem;

                if (item == null)
                {
                    return null;
                }

                LivePrimitiveType pt = item.GetLiveType() as LivePrimitiveType;

                if (pt != null)
                {
                    // The whole received buffer of a primitive item holds a single value, so it is
                    // decoded from offset 0.
                    return pt.Deserialize(item.Receive(), 0);
                }
                else
                {
                    if (this.m_field.ArrayCount == 1)
                    {
                        // Convert to requested CLR type
                        return Convert.ChangeType(this.m_field.Receive(), this.m_field.Primitive.GetClrType());
                    }
                    else if (this.m_field.Primitive == LivePrimitiveType.Char)
                    {
                        // A Char array comes back as one String, not as an array of characters.
                        return this.m_field.ReceiveString();
                    }
                    else
                    {
                        Object[] rawArray = this.m_field.ReceiveArray();
                        // The result has the field's CLR element type, so a field of three UInt16
                        // entries returns a UInt16[3] instead of an Object[].
                        Array  resArray = Array.CreateInstance(this.m_field.Primitive.GetClrType(), rawArray.Length);

                        for (Int32 i = 0; i < rawArray.Length; i++)
                        {
                            resArray.SetValue(Convert.ChangeType(rawArray[i], this.m_field.Primitive.GetClrType()), i);
                        }

                        return resArray;
                    }
                }
            }

            public override void SetValue(Object component, Object value)
            {
                LiveTypedItem item = component as LiveTypedItem;

                if (item == null)
                {
                    return;
                }

                LivePrimitiveType pt = item.GetLiveType() as LivePrimitiveType;

                if (pt != null)
                {
                    // The buffer is exactly the type's Size, and Serialize requires value to be
                    // boxed as the primitive's CLR type.
                    Byte[] bytes = new Byte[pt.Size];

                    pt.Serialize(value, bytes, 0);

                    item.Send(bytes, true);
                }
                else
                {
                    if (this.m_field.ArrayCount == 1)
                    {
                        this.m_field.Send(value, true);
                    }
                    else if (this.m_field.Primitive == LivePrimitiveType.Char)
                    {
                        this.m_field.SendString((String)value, true);
                    }
                    else
                    {
                        // value must be an Array with at least ArrayCount elements, and only the
                        // first ArrayCount are sent. For example, a count of 4 with a six-element
                        // array sends indices 0 to 3, while a shorter array makes GetValue throw.
                        Object[] objects    = new Object[this.m_field.ArrayCount];

                        for (Int32 i = 0; i < objects.Length; i++)
                        {
                            objects[i] = ((Array)value).GetValue(i);
                        }

                        this.m_field.SendArray(objects, true);
                    }
                }
            }

            public override String Category
            {
                get
                {
                    LivePrimitiveType pt = m_pt;

                    // Groups properties by type name: the primitive's name when m_pt is set, and
                    // otherwise the name of the type of the field's parent item.
                    return (pt != null) ? pt.Name : this.m_field.ParentItem.GetLiveType().Name;
                }
            }

            private LivePrimitiveType m_pt;
            private LiveTypedItemField m_field;
        }
    }
}
