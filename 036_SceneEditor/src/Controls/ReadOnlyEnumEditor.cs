using System.Windows.Forms;

using Belravel.Atf;
using Pridaren.Controls.PropertyEditing;

namespace SceneEditor.Controls
{
    /// <summary>
    /// A read only enum editor.
    /// </summary>
    public class ReadOnlyEnumEditor : IPropertyEditor, IAnnotatedParams
    {
        /// <summary>
        /// The value list stays null until Initialize is called with the annotation parameters.
        /// </summary>
        public ReadOnlyEnumEditor()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="values">Valid values for the enum</param>
        public ReadOnlyEnumEditor(string[] values)
        {
            Initialize(values);
        }

        #region IAnnotatedParams Members

        /// <summary>
        /// This keeps the caller's array itself, not a copy. Later changes to that array show up in
        /// the next editing control.
        /// </summary>
        public void Initialize(string[] parameters)
        {
            // This is the string array that was specified in the XML according to this specification:
            // "A string attribute can be specified along with the type string in 
            //  the form of extension:GridControl(\"ReadOnlyEnumEditor:one,two,three\"). He
            //  string attribute is parsed to be an array of strings which are then ..."
            m_values = parameters;
        }

        #endregion

        #region IPropertyEditor Members

        /// <summary>
        /// Don't return a text editor control. Apparently if this returns null leaving the cell, the user can't edit.
        /// To return a readonly editor you need to return a ComboBox where the DropDownStyle property is DropDown.
        /// </summary>
        /// <returns></returns>
        public Control GetEditingControl(EditingControlContext context)
        {
            // A new combo box is built for each edit. It lists the values supplied through
            // Initialize or the constructor.
            return new ComboBoxControl(context, m_values);
        }

        #endregion

        private string[] m_values;

    }
}
