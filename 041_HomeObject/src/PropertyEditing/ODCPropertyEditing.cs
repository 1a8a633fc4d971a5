using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;

using Pridaren.Controls.PropertyEditing;

using Home.Core;
using Home.Object;

namespace Home.Object.PropertyEditing
{
    /// <summary>
    /// Built in editor for control string list where user can select multiple values delimited by a line break.
    /// </summary>
    public class ListTypeEditor : UITypeEditor
    {
        public ListTypeEditor(char delimiter)
        {
            m_delimiter = delimiter;
        }

        /// <summary>
        /// Edits the specified value.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that the editor can use to obtain services.</param>
        /// <param name="value">The Object to edit.</param>
        /// <returns>
        /// An Object that represents the new value.
        /// </returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService; if (svc != null)
            {
                TextBox ctrl = new TextBox();

                ctrl.Multiline = true;
                ctrl.AcceptsReturn = true;
                ctrl.ScrollBars = ScrollBars.Both;
                ctrl.Height = 100;

                string strVal = value as string;

                if (!string.IsNullOrEmpty(strVal))
                {
                    // The stored string ends with the delimiter, so Split leaves a trailing empty
                    // line; it is dropped again when the value is rebuilt.
                    ctrl.Lines = strVal.Split(m_delimiter);
                }

                svc.DropDownControl(ctrl);

                // The result is rebuilt with the delimiter after every non-empty line, for example
                // "a" and "b" give "a;b;" with ';'. Blank lines are removed, and clearing the box
                // yields "" rather than null.
                value = "";

                foreach (string line in ctrl.Lines)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        value += line + m_delimiter;
                    }
                }
            }
            // Without the editor service the value is returned unchanged.
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        private char m_delimiter;
    }


    /// <summary>
    /// Read only Numeric Array Tuple Property Editor.
    /// 
    /// Allows binding Properties that are an Array of Readonly Numeric Tuples.
    /// </summary>
    /// <typeparam name="T">Numeric Type.</typeparam>
    public class ReadOnlyArrayEditor<T> : NumericEditor
    {
        /// <summary>
        /// Name of variables.
        /// </summary>
        private string[] m_names;

        private int[] m_readOnlyElements;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="names">Names of Variables.</param>
        public ReadOnlyArrayEditor(string[] names, int[] readOnlyElements)
            : base(typeof(T))
        {
            m_names = names;
            m_readOnlyElements = readOnlyElements;
        }

        /// <summary>
        /// Gets the editing control.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>Control.</returns>
        public override Control GetEditingControl(EditingControlContext context)
        {
            ReadOnlyNumericTupleControl control = new ReadOnlyNumericTupleControl(m_names, m_readOnlyElements, context);
            control.Height = control.Font.Height + 2;
            control.ScaleFactor = ScaleFactor;
            return control;
        }

        /// <summary>
        /// The editing control
        /// </summary>
        private class ReadOnlyNumericTupleControl : NumericTupleControl, ICacheablePropertyControl
        {
            private EditingControlContext m_context;
            private bool m_refreshing;

            /// <summary>
            /// Initializes a new instance of the <see cref="ReadOnlyNumericTupleControl" /> class.
            /// </summary>
            /// <param name="names">The names.</param>
            /// <param name="context">The context.</param>
            public ReadOnlyNumericTupleControl(string[] names, int[] readOnlyElements, EditingControlContext context) : base(typeof(T), names)
            {
                m_context = context;

                foreach (int element in readOnlyElements)
                {
                    // The indexes are the positions of the child controls; an index equal to Count
                    // passes this check but is outside the collection, so indexes must be below
                    // Count.
                    if (element <= Controls.Count)
                    {
                        TextBox tb = Controls[element] as TextBox;

                        if (tb != null)
                        {
                            tb.ReadOnly = true;
                        }
                    }
                }

                RefreshValue();
            }

            /// <summary>
            /// Called when [value changed].
            /// </summary>
            /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
            protected override void OnValueChanged(EventArgs e)
            {
                if (!m_refreshing)
                {
                    // m_refreshing stops the value set by RefreshValue from being pushed back as a
                    // user edit and recorded as an undoable command.
                    m_context.DoLogicalCommand(() => m_context.SetProperty(LastChange, Value, Component), "Edit Property");
                }

                base.OnValueChanged(e);
            }

            /// <summary>
            /// Refreshes the control.
            /// </summary>
            public override void Refresh()
            {
                RefreshValue();
                base.Refresh();
            }

            /// <summary>
            /// Gets a value indicating whether this control can be generically cached.
            /// </summary>
            /// <value><c>true</c> if cacheable; otherwise, <c>false</c>.</value>
            /// <remarks>If a property control returns a value for EditingControlContext.GetProperty,
            /// and the control does not have internal state that changes when the control is
            /// deactivated, then the control should return true from this property to indicate to
            /// the framework that controls can be cached (for performance). Control state should
            /// be completely determined by the property value (GetProperty) and control defaults.
            /// The control will still be cached per type of control as normal if this property
            /// returns false, but it will additionally be generically cached if this returns true.</remarks>
            public bool Cacheable { get { return true; } }

            /// <summary>
            /// Refreshs the value.
            /// </summary>
            private void RefreshValue()
            {
                try
                {
                    m_refreshing = true;
                    var property = m_context.GetLastProperty();

                    if (property == null)
                    {
                        // With no property value to show, the control is disabled instead of
                        // showing stale numbers.
                        Enabled = false;
                    }
                    else
                    {
                        Value = property;
                        Enabled = true;
                    }
                }
                finally
                {
                    // The flag is cleared in finally so an exception during refresh cannot leave
                    // later edits ignored.
                    m_refreshing = false;
                }
            }
        }
    }
}
