using System;
using System.Collections.Generic;
using Belravel.Atf.Applications;
using Home.Object;
using Home.Editors.Reporting;

namespace Home.ObjectEditor.Commands
{
    /// <summary>
    /// Represents a command to edit a property in the object
    /// </summary>
    internal class EditProperty : ObjectEditorCommand
    {
        #region Properties

        /// <summary>
        /// Protected so PasteProperty and DeleteProperty reuse the same do and undo logic under
        /// their own names.
        /// </summary>
        protected string m_property;
        protected object m_oldValue = null;
        // One old value per selected item, in the order of m_selected, where the caller has them;
        // Undo restores these in place of m_oldValue.
        protected List<object> m_oldValues = null;
        protected object m_newValue;
        protected List<IParentable> m_selected = new List<IParentable>();

        #endregion Properties

        /// <summary>
        /// Represents a command to edit a property in the object
        /// </summary>
        /// <param name="selected">The parentable parent selected</param>
        /// <param name="selectedProperty">The property selected</param>
        /// <param name="newValue">The new value</param>
        public EditProperty(IParentable selected, string selectedProperty, object oldValue, object newValue)
            : base(ApplicationLocalisation.Instance.GetPhrase("EditProperty"))
        {
            m_selected.Add(selected);
            m_property = selectedProperty;
            m_newValue = newValue;
            m_oldValue = oldValue;
        }

        public EditProperty(List<IParentable> selected, string selectedProperty, object oldValue, object newValue, List<object> oldValues)
            : base(ApplicationLocalisation.Instance.GetPhrase("EditProperty"))
        {
            // The caller's list is stored without copying, so changes the caller makes to it later
            // alter what Do and Undo touch.
            m_selected = selected;
            m_property = selectedProperty;
            m_newValue = newValue;
            m_oldValue = oldValue;
            m_oldValues = oldValues;
        }

        /// <summary>
        /// Represents a command to edit a property in the object
        /// </summary>
        /// <param name="name">The name of the command</param>
        /// <param name="selected">The parentable parent selected</param>
        /// <param name="selectedProperty">The property selected</param>
        /// <param name="newValue">The new value</param>
        public EditProperty(string name, IParentable selected, string selectedProperty, object oldValue, object newValue)
            : base(name)
        {
            m_selected.Add(selected);
            m_property = selectedProperty;
            m_newValue = newValue;
            m_oldValue = oldValue;
        }

        public EditProperty(string name, List<IParentable> selected, string selectedProperty, object oldValue, object newValue)
            : base(name)
        {
            m_selected = selected;
            m_property = selectedProperty;
            m_newValue = newValue;
            m_oldValue = oldValue;
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        public override void Do()
        {
            bool changeValues = true;
            // A null old value always counts as a change, so even null to null writes the value.
            // With one old value per item, each of them must equal the new value too.
            if (m_oldValue != null && m_oldValue.Equals(m_newValue)
                && (m_oldValues == null || m_oldValues.TrueForAll(m_oldValue.Equals)))
            {
                changeValues = false;
            }

            if (changeValues)
            {
                foreach (IParentable item in m_selected)
                {
                    // m_success reflects only the last item; earlier failures are overwritten.
                    m_success = ChangePropertyValue(item, m_property, m_newValue);
                }
            }
        }

        /// <summary>
        /// Undo the action
        /// </summary>
        public override void Undo()
        {
            for (int i = 0; i < m_selected.Count; ++i)
            {
                // Each item gets its own old value back, where there is one per item.
                ChangePropertyValue(m_selected[i], m_property, m_oldValues != null ? m_oldValues[i] : m_oldValue);
            }

            m_success = false;
        }
        #region Helpers
        /// <summary>
        /// Change the value of a property
        /// </summary>
        /// <param name="affectedObject">The object or component affected</param>
        /// <param name="affectedProperty">The property to be affected</param>
        /// <param name="newValue">The new value to use</param>
        protected bool ChangePropertyValue(IParentable affectedObject, string affectedProperty, object newValue)
        {
            ObjectDocumentEditor ActiveEditor = ObjectEditorApplication.Editor;

            // Failures show an error dialog and return false instead of throwing, so one bad item
            // does not stop the loop over the others.
            try
            {
                ActiveEditor.PropertyGrid.ChangePropertyValue(affectedObject, affectedProperty, newValue);
                return true;
            }
            catch (InvalidOperationException ioe)
            {
                Error.Show(ioe.Message);
            }
            catch (NullReferenceException nre)
            {
                Error.Show(nre.Message);
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// Represents a paste command for a property
    /// </summary>
    internal class PasteProperty : EditProperty
    {
        /// <summary>
        /// Represents a paste command for a property
        /// </summary>
        /// <param name="selected">The object or component</param>
        /// <param name="selectedProperty">The property to use</param>
        /// <param name="newValue">The new value to use</param>
        public PasteProperty(IParentable selected, string selectedProperty, object oldValue, object newValue)
            : base(ApplicationLocalisation.Instance.GetPhrase("PasteProperty"), selected, selectedProperty, oldValue, newValue)
        {
        }
    }

    /// <summary>
    /// Represents a delete command for a property
    /// </summary>
    internal class DeleteProperty : EditProperty
    {
        /// <summary>
        /// Represents a delete command for a property
        /// </summary>
        /// <param name="selected">The object or component</param>
        /// <param name="selectedProperty">The property to use</param>
        public DeleteProperty(IParentable selected, string selectedProperty, object oldValue)
            : base(ApplicationLocalisation.Instance.GetPhrase("DeleteProperty"), selected, selectedProperty, oldValue, "")
        {
        }
    }
}
