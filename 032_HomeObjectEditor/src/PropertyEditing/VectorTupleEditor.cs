using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using Pridaren.Controls.PropertyEditing;
using Pridaren.Controls;

namespace Home.ObjectEditor.PropertyEditing
{
    /// <summary>
    /// Provides Pridaren.Controls.PropertyEditing.NumericTupleEditor functionality for use with ObjectEditor's Vector component.
    /// </summary>
    public class VectorTupleEditor : NumericTupleEditor
    {
        /// <summary>
        /// Defaults to three components.
        /// </summary>
        public VectorTupleEditor()
        {
            m_size = 3;
        }

        public VectorTupleEditor(int size)
        {
            m_size = size;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            float[] array = value as float[];

            // A null value starts out as m_size zeros.
            if (value == null)
            {
                array = new float[m_size];
                for (int i = 0; i < m_size; i++)
                {
                    array[i] = 0;
                }
            }

            // Other collections are copied in full, whatever their length.
            if (array == null)
            {
                ICollection collection = value as System.Collections.ICollection;
                
                IEnumerator enumerator = collection.GetEnumerator();

                array = new float[collection.Count];
                collection.CopyTo(array, 0);
            }

            // Arrays of length m_size are edited as they are. Any other length is cut to the first
            // m_size values or padded with zeros, e.g. [1,2,3,4] with m_size 3 becomes [1,2,3].
            if (array.Length != m_size)
            {
                float[] trimmed = new float[m_size];
                
                for (int i = 0; i < m_size && i < array.Length; i++)
                {
                    trimmed[i] = array[i];
                }

                return base.EditValue(context, provider, trimmed);

            }

            return base.EditValue(context, provider, array);
        }

        private int m_size;
    }
}
