/*
 * Numeric tuple editor that shows only the leading components of an array property and derives the
 * hidden ones by copying visible ones. RestrictComponents records hidden-index to source-index
 * pairs, and GetEditingControl passes that same dictionary object to each control, so later calls
 * also affect controls already created. On refresh the control trims the stored array down to its
 * visible part. On edit it rebuilds the full array and commits it as one "Edit Property" command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;

using System.Windows.Forms;

using Pridaren.Controls.PropertyEditing;
using System.Windows;
using Belravel.Atf;
using Belravel.Atf.Controls;

namespace Home.Object.PropertyEditing
{
    /// <summary>
    /// Editor control for tuples of numbers where you don't want the user to be able to 
    /// enter all the components
    /// </summary>
    public class RestrictedArrayEditor<T> : NumericEditor
    {
        string[] m_names;
        /// <summary>
        /// Keyed by hidden component index, valued by the visible index it copies; setting a key
        /// again replaces its earlier source.
        /// </summary>
        Dictionary<int, int> m_restricted = new Dictionary<int, int>();


        public RestrictedArrayEditor(string[] names)
            : base(typeof(T))
        {
            m_names = names;
        }

        public void RestrictComponents(int componentToRestrict, int componentToRestrictTo)
        {
            m_restricted[componentToRestrict] = componentToRestrictTo;
        }

        public override Control GetEditingControl(EditingControlContext context)
        {
            RestrictedNumericTupleControl control = new RestrictedNumericTupleControl(m_names, m_restricted, context);
            // Sized to one line of text plus a two-pixel margin.
            control.Height = control.Font.Height + 
                2;

            return control;
        }

        /// <summary>
        /// Custom editing control for editing an array atrribute
        /// </summary>
        private class RestrictedNumericTupleControl : Belravel.Atf.Controls.NumericTupleControl, ICacheablePropertyControl
        {
            EditingControlContext m_context;
            Dictionary<int, int> m_restricted = new Dictionary<int, int>();

            public RestrictedNumericTupleControl(string[] names, Dictionary<int, int> restricted, EditingControlContext context)
                : base(typeof(T), names)
            {
                this.m_context = context;
                m_restricted = restricted;
                RefreshValue();
            }

            protected override void OnValueEdited(EventArgs e)
            {
                // The full array is built before the command runs, so the delegate stores that
                // computed value.
                var full = RestrictedToFull(Value);
                m_context.DoLogicalCommand(
                    delegate { m_context.SetProperty(full); },
                    "Edit Property");
                base.OnValueEdited(e);
            }

            public override void Refresh()
            {
                RefreshValue();
                base.Refresh();
            }

            public bool Cacheable
            {
                get { return true; }
            }

            private void RefreshValue()
            {
                // With no current value the control is disabled and its displayed value is left
                // untouched.
                object currentValues = m_context.GetLastProperty();
                if (currentValues == null)
                {
                    Enabled = false;
                    return;
                }

                Value = FullToRestricted(currentValues);
                Enabled = true;
            }

            /// <summary>
            /// Example: restriction {2→0} and visible [a, b] give [a, b, a]. Each key must be an
            /// index in the grown array and each source an index in the visible one, or the
            /// assignment throws.
            /// </summary>
            private object RestrictedToFull(object restrictedArray)
            {
                T[] values = (T[])restrictedArray;
                //resize
                T[] newArray = new T[values.Length + m_restricted.Count];

                //copy existing values
                values.CopyTo(newArray, 0);

                //fill the extra values as required
                int from;
                foreach (int toSet in m_restricted.Keys)
                {
                    from = m_restricted[toSet];
                    newArray[toSet] = values[from];
                }
                return newArray;
            }

            /// <summary>
            /// Keeps only the first Length − Count elements, so hidden components are expected to
            /// sit at the end: [a, b, a] with one restriction becomes [a, b].
            /// </summary>
            private object FullToRestricted(object fullArray)
            {
                T[] values = (T[])fullArray;
                //resize
                T[] newArray = new T[values.Length - m_restricted.Count];

                //copy existing values
                for (int counter = 0; counter < newArray.Length; counter++)
                {
                    newArray[counter] = values[counter];
                }
                return newArray;
            }
        }
    }
}
