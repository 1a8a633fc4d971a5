using System;
using System.Collections.Generic;
using System.ComponentModel;

using Belravel.Atf.Controls.PropertyEditing;
using System.Globalization;

namespace Home.ObjectEditor.PropertyEditing
{
    /// <summary>
    /// Converts vector values for the property grid, trimmed to a fixed number of components.
    /// </summary>
    public class VectorFloatConverter : FloatArrayConverter
    {
        /// <summary>
        /// size is the number of components shown. Extra components are dropped for display only.
        /// </summary>
        public VectorFloatConverter(int size)
        {
            m_size = size;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            float[] array = value as float[];
            if (array == null)
            {
                // Other collections are copied into at least m_size elements, e.g. a three-value
                // list with size 3; longer ones are trimmed below like arrays.
                System.Collections.ICollection collection = value as System.Collections.ICollection;
                array = new float[Math.Max(m_size, collection.Count)];
                collection.CopyTo(array, 0);
            }

            // Shorter arrays pass through unchanged. Longer ones keep their first m_size values,
            // e.g. [1,2,3,4] with size 3 shows [1,2,3].
            if (array.Length > m_size)
            {
                float[] trimmed = new float[m_size];
                
                for (int i = 0; i < m_size; i++)
                {
                    trimmed[i] = array[i];
                }

                return base.ConvertTo(context, culture, trimmed, destinationType);

            }

            return base.ConvertTo(context, culture, array, destinationType);
      
        }

        /// <summary>
        /// Parsing is left to the base class, so entered text is not cut to m_size.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {

            return base.ConvertFrom(context, culture, value);
        }
        private int m_size;
    }
}
