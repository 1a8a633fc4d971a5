// Stand-in for the outside Pridaren framework: the property editing controls (editing control context, property editors, numeric editors). Written from this project's callers.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Pridaren.Controls.PropertyEditing
{
    /// <summary>
    /// What an editing control edits: a property of the selected objects.
    /// </summary>
    public class EditingControlContext
    {
        private PropertyDescriptor m_descriptor;
        private object[] m_selection;

        public EditingControlContext(PropertyDescriptor descriptor, object[] selection)
        {
            m_descriptor = descriptor;
            m_selection = selection ?? new object[0];
        }

        public PropertyDescriptor Descriptor
        {
            get { return m_descriptor; }
        }

        public object[] Selection
        {
            get { return m_selection; }
        }

        /// <summary>
        /// The object selected last, whose value the control shows.
        /// </summary>
        public object LastSelected
        {
            get { return m_selection.Length > 0 ? m_selection[m_selection.Length - 1] : null; }
        }

        public object GetLastProperty()
        {
            object last = LastSelected;
            return last == null ? null : m_descriptor.GetValue(last);
        }

        /// <summary>
        /// Sets the property of every selected object.
        /// </summary>
        public void SetProperty(object value)
        {
            foreach (object item in m_selection)
            {
                m_descriptor.SetValue(item, value);
            }
        }

        /// <summary>
        /// Sets the property of every selected object from an edit of one component of a tuple:
        /// each object's own tuple takes the new value of that component only, so the other
        /// components of a multiple selection keep their values. With component -1, or a value
        /// that is not a tuple, every object takes the whole value. previous is the tuple before
        /// the edit (the value an undo step would give back).
        /// </summary>
        public void SetProperty(object previous, object value, int component)
        {
            Array tuple = value as Array;
            foreach (object item in m_selection)
            {
                Array own = m_descriptor.GetValue(item) as Array;
                if (component < 0 || tuple == null || own == null || component >= own.Length || component >= tuple.Length)
                {
                    m_descriptor.SetValue(item, value);
                    continue;
                }
                Array changed = (Array)own.Clone();
                changed.SetValue(tuple.GetValue(component), component);
                m_descriptor.SetValue(item, changed);
            }
        }

        /// <summary>
        /// Does the change as one step.
        /// TODO(F/G): recording the step for undo (G's command recorder) comes with G.
        /// </summary>
        public void DoLogicalCommand(Action action, string name)
        {
            action();
        }

        public void DoLogicalCommand(Action action)
        {
            DoLogicalCommand(action, null);
        }
    }

    /// <summary>
    /// Gives the control that edits a property in place.
    /// </summary>
    public interface IPropertyEditor
    {
        Control GetEditingControl(EditingControlContext context);
    }

    /// <summary>
    /// A control that may be kept and used again for the next object.
    /// </summary>
    public interface ICacheablePropertyControl
    {
        bool Cacheable { get; }
    }

    /// <summary>
    /// Edits a number in a text box.
    /// </summary>
    public class NumericEditor : UITypeEditor, IPropertyEditor
    {
        private Type m_numericType;

        public NumericEditor()
            : this(typeof(float))
        {
        }

        public NumericEditor(Type numericType)
        {
            m_numericType = numericType;
            ScaleFactor = 1.0;
        }

        /// <summary>
        /// Factor the editing controls of derived editors show the numbers multiplied by.
        /// </summary>
        public double ScaleFactor { get; set; }

        public Type NumericType
        {
            get { return m_numericType; }
        }

        public virtual Control GetEditingControl(EditingControlContext context)
        {
            TextBox box = new TextBox();
            object value = context.GetLastProperty();
            box.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            box.Validated += delegate
            {
                context.DoLogicalCommand(delegate { context.SetProperty(Convert.ChangeType(box.Text, m_numericType, CultureInfo.InvariantCulture)); }, "Edit Property");
            };
            return box;
        }
    }

    /// <summary>
    /// Edits an array of numbers, one text box per named component; values are shown multiplied
    /// by ScaleFactor.
    /// </summary>
    public class NumericTupleEditor : UITypeEditor, IPropertyEditor
    {
        private Type m_numericType;
        private string[] m_names;

        /// <summary>
        /// Three floats named x, y and z.
        /// </summary>
        public NumericTupleEditor()
            : this(typeof(float), new string[] { "x", "y", "z" })
        {
        }

        public NumericTupleEditor(Type numericType, string[] names)
        {
            m_numericType = numericType;
            m_names = names;
            ScaleFactor = 1.0;
        }

        public double ScaleFactor { get; set; }

        public string[] Names
        {
            get { return m_names; }
        }

        public Control GetEditingControl(EditingControlContext context)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoSize = true;
            Array values = context.GetLastProperty() as Array;
            TextBox[] boxes = new TextBox[m_names.Length];
            for (int i = 0; i < m_names.Length; i++)
            {
                panel.Controls.Add(new Label { Text = m_names[i], AutoSize = true });
                boxes[i] = new TextBox { Width = 60 };
                if (values != null && i < values.Length)
                {
                    boxes[i].Text = (Convert.ToDouble(values.GetValue(i), CultureInfo.InvariantCulture) * ScaleFactor).ToString(CultureInfo.InvariantCulture);
                }
                boxes[i].Validated += delegate
                {
                    Array result = Array.CreateInstance(m_numericType, m_names.Length);
                    for (int j = 0; j < boxes.Length; j++)
                    {
                        double number;
                        double.TryParse(boxes[j].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                        result.SetValue(Convert.ChangeType(number / ScaleFactor, m_numericType, CultureInfo.InvariantCulture), j);
                    }
                    context.DoLogicalCommand(delegate { context.SetProperty(result); }, "Edit Property");
                };
                panel.Controls.Add(boxes[i]);
            }
            return panel;
        }
    }
}
