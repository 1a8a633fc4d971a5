// Stand-in for the outside Pridaren framework: the check box editor of true/false properties and the
// numeric text box of the numeric editors. Written from this project's callers.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Pridaren.Controls.PropertyEditing
{
    /// <summary>
    /// Edits a true/false property with a check box.
    /// </summary>
    public class BoolEditor : IPropertyEditor
    {
        public Control GetEditingControl(EditingControlContext context)
        {
            CheckBox box = new CheckBox();
            object value = context.GetLastProperty();
            box.Checked = value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            box.CheckedChanged += delegate
            {
                context.DoLogicalCommand(delegate { context.SetProperty(box.Checked); }, "Edit Property");
            };
            return box;
        }
    }
}

namespace Belravel.Atf.Controls
{
    /// <summary>
    /// A text box holding a number of the given type; values are shown multiplied by ScaleFactor.
    /// OnValueEdited runs when the user has typed a new number and left the box or pressed Enter.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        public NumericTextBox(Type numericType)
        {
            m_numericType = numericType;
            ScaleFactor = 1.0;
        }

        public double ScaleFactor { get; set; }

        public object Value
        {
            get
            {
                double shown;
                if (!double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out shown))
                {
                    return m_value;
                }
                return Convert.ChangeType(shown / ScaleFactor, m_numericType, CultureInfo.InvariantCulture);
            }
            set
            {
                m_value = value;
                Text = value == null ? string.Empty : (Convert.ToDouble(value, CultureInfo.InvariantCulture) * ScaleFactor).ToString(CultureInfo.InvariantCulture);
            }
        }

        protected virtual void OnValueEdited(EventArgs e)
        {
            m_value = Value;
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            OnValueEdited(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                OnValueEdited(EventArgs.Empty);
            }
        }

        private Type m_numericType;
        private object m_value;
    }
}
