/*
 * Float property editor that keeps edited values within a fixed inclusive range. The NumericEditor
 * subclass builds a new private BoundedNumericTextBox for each editing context and passes it the
 * bounds and its ScaleFactor. The text box loads the context's current value when it is
 * constructed and on every Refresh. On each user edit it clamps the value and writes it back
 * through the context inside an "Edit Property" logical command.
 */
using System;
using System.Windows.Forms;
using Belravel.Atf.Controls;
using Pridaren.Controls.PropertyEditing;

namespace SceneEditor
{
    public class BoundedFloatEditor : Pridaren.Controls.PropertyEditing.NumericEditor
    {
        float m_min;
        float m_max;

        public BoundedFloatEditor(float min, float max)
            : base(typeof(float))
        {
            m_min = min;
            m_max = max;
        }

        public override System.Windows.Forms.Control GetEditingControl(EditingControlContext context)
        {
            // A fresh control is created per request. ScaleFactor is copied so the display scaling
            // matches the owning editor.
            BoundedNumericTextBox editor = new BoundedNumericTextBox(m_min, m_max, context);
            editor.ScaleFactor = this.ScaleFactor;
            return editor;
        }

        private class BoundedNumericTextBox : NumericTextBox, ICacheablePropertyControl
        {
            private EditingControlContext m_context;
            private float m_min;
            private float m_max;


            public BoundedNumericTextBox(float min, float max, EditingControlContext context)
                : base(typeof(float))
            {
                m_context = context;
                m_min = min;
                m_max = max;
                BorderStyle = BorderStyle.None;     // we supply the white border around us
                RefreshValue();
            }

            protected override void OnValueEdited(EventArgs e)
            {
                // Clamping runs inside the command, so the property is only ever set to the
                // clamped value, never the raw out-of-range input.
                this.m_context.DoLogicalCommand(delegate
                {
                    if (!IsValueWithinBounds())
                    {
                        FixValue();
                    }

                    this.m_context.SetProperty(this.Value);
                }, "Edit Property");
                // The base handler runs only after the property has been written.
                base.OnValueEdited(e);
            }

            public override void Refresh()
            {
                RefreshValue();
                base.Refresh();
            }

            #region ICacheablePropertyControl Members

            /// <summary>
            /// Reports the control as reusable. Refresh therefore reloads the value from the
            /// context rather than relying on construction.
            /// </summary>
            public bool Cacheable
            {
                get { return true; }
            }

            #endregion

            #region Private Methods and Functions

            private void RefreshValue()
            {
                object property = m_context.GetLastProperty();
                // With no last property the box is disabled and keeps whatever value it showed
                // before.
                if (property == null)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Value = property;
                    this.Enabled = true;
                }
            }
     

            private bool IsValueWithinBounds()
            {
                // Both bounds are inclusive. The casts require Value to hold a boxed float.
                if ((float)Value < m_min || (float)Value > m_max)
                {
                    return false;
                }

                return true;
            }

            private void FixValue()
            {
                // With min 0 and max 10, an entry of 12.5 becomes 10 and -3 becomes 0.
                if ((float)Value < m_min)
                {
                    Value = m_min;
                }
                else if ((float)Value > m_max)
                {
                    Value = m_max;
                }
            }

        #endregion
        }
    }
}
