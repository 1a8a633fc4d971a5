/*
 * Edits a resource override through a form and supports undo and redo by copying its four fields
 * (locale, filename, minimum age, parental control level) into and out of the same override
 * object. The constructor saves the fields before any editing. The first Do opens the form and,
 * after OK, saves the fields as they stand then. Undo writes the saved old fields back and
 * switches Do into redo mode, where Do writes the saved new fields back without a dialog. After
 * any successful change, the resource-override panel shows the resource in place of the property
 * container.
 */
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Home.Object;

namespace Home.ObjectEditor.Commands
{
    /// <summary>
    /// Represents a command to edit a resource override in the object
    /// </summary>
    internal class EditResourceOverride : ObjectEditorCommand
    {
        private ObjectResource m_selectedResource;
        private ResourceOverride m_oldOverride;
        private ResourceOverride m_newOverride;
        private ResourceOverride m_selectedOverride;
        /// <summary>
        /// False until the first Undo; from then on Do replays m_newOverride instead of opening the
        /// form.
        /// </summary>
        private bool m_redoing = false;

        /// <summary>
        /// Represents a command to edit a resource override in the object
        /// </summary>
        /// <param name="selectedResource">The resource selected</param>
        /// <param name="selectedOverride">The Resource Override selected</param>
        public EditResourceOverride(ObjectResource selectedResource, ResourceOverride selectedOverride)
            : base(ApplicationLocalisation.Instance.GetPhrase("EditResourceOverride"))
        {
            m_selectedResource = selectedResource;
            m_selectedOverride = selectedOverride;
            // Copied field by field rather than kept as a reference, so later changes to
            // m_selectedOverride do not alter the saved values.
            m_oldOverride = new ResourceOverride(selectedOverride.Locale, selectedOverride.Filename, selectedOverride.MinAge, selectedOverride.ParentalControlLevel);
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        public override void Do()        
        {
            if (m_selectedResource != null && m_selectedOverride != null)
            {
                if (!m_redoing)
                {
                    ResourceOverrideForm Form = new ResourceOverrideForm(m_selectedResource as ObjectLocalResource , m_selectedOverride);
                    Form.StartPosition = FormStartPosition.CenterParent;

                    if (Form.ShowDialog() == DialogResult.OK)
                    {
                        // The new values are read back from m_selectedOverride after the form
                        // returns OK. On cancel m_newOverride stays null, and a later redo changes
                        // nothing.
                        m_newOverride = new ResourceOverride(m_selectedOverride.Locale, m_selectedOverride.Filename, m_selectedOverride.MinAge, m_selectedOverride.ParentalControlLevel);

                        m_success = true;
                    }
                }
                else
                {
                    if (m_newOverride != null)
                    {
                        m_selectedOverride.Locale = m_newOverride.Locale;
                        m_selectedOverride.Filename = m_newOverride.Filename;
                        m_selectedOverride.MinAge = m_newOverride.MinAge;
                        m_selectedOverride.ParentalControlLevel = m_newOverride.ParentalControlLevel;
                        m_success = true;
                    }
                }

                if (m_success)
                {
                    ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = m_selectedResource as ObjectLocalResource;
                    ObjectEditorControlHost.ShowControl<ResourceOverrideControl>();
                    ObjectEditorControlHost.HideControl<PropertyContainer>();
                }
            }
        }

        /// <summary>
        /// Undo the action
        /// </summary>
        public override void Undo()
        {
            // The old values are written back in place on the same override object that Do
            // changed.
            if (m_selectedResource != null && m_selectedOverride != null && m_oldOverride != null)
            {
                m_selectedOverride.Locale = m_oldOverride.Locale;
                m_selectedOverride.Filename = m_oldOverride.Filename;
                m_selectedOverride.MinAge = m_oldOverride.MinAge;
                m_selectedOverride.ParentalControlLevel = m_oldOverride.ParentalControlLevel;

                m_redoing = true;

                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = m_selectedResource as ObjectLocalResource;
                ObjectEditorControlHost.ShowControl<ResourceOverrideControl>();
                ObjectEditorControlHost.HideControl<PropertyContainer>();
            }

            m_success = false;
        }
    }
}
