/*
 * Deletes one override from a local resource and restores it on Undo, keeping the
 * resource-override panel in step. The panel is refreshed while overrides remain, and is swapped
 * back for the property container when the last override goes. Undo re-adds the same override
 * object and shows the panel again.
 */
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Home.Object;
using Home.Editors.Reporting;
using Message = Home.Editors.Reporting.Message;

namespace Home.ObjectEditor.Commands
{
    /// <summary>
    /// Represents a command to delete a resource override from the object
    /// </summary>
    internal class DeleteResourceOverride : ObjectEditorCommand
    {
        private ObjectLocalResource m_selectedResource;
        private ResourceOverride m_selectedResourceOverride;
        private bool m_askIfSure = true;

        /// <summary>
        /// Represents a command to delete a resource override from the object
        /// </summary>
        /// <param name="resource">The resource selected</param>
        /// <param name="resourceOverride">The resource override selected</param>
        public DeleteResourceOverride(ObjectLocalResource resource, ResourceOverride resourceOverride, bool askIfSure)
            : base(ApplicationLocalisation.Instance.GetPhrase("DeleteResourceOverride"))
        {
            m_selectedResource = resource;
            m_selectedResourceOverride = resourceOverride;
            m_askIfSure = askIfSure;
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        public override void Do()
        {
            if (m_askIfSure)
            {
                if (Message.Show(ApplicationLocalisation.Instance.GetPhrase("AreYouSureDelete"), "",
                    MessageBoxButtons.OKCancel) != DialogResult.OK)
                {
                    // Cancel leaves the override in place and m_success unchanged.
                    return;
                }
            }

            m_selectedResource.DeleteOverride(m_selectedResourceOverride);

            // With no overrides left, the panel's resource is cleared and the property container
            // takes its place.
            if (m_selectedResource.HasOverrides)
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().RefreshOverrides();
            }
            else
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = null;
                ObjectEditorControlHost.HideControl<ResourceOverrideControl>();
                ObjectEditorControlHost.ShowControl<PropertyContainer>();
            }

            m_success = true;
            // After the first successful run no prompt appears again, so a redo after Undo deletes
            // without asking.
            m_askIfSure = false;
        }

        /// <summary>
        /// Undo the action
        /// </summary>
        public override void Undo()
        {
            // The same override instance that Do removed is added back.
            m_selectedResource.AddResourceOverride(m_selectedResourceOverride);

            if (m_selectedResource.HasOverrides)
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = m_selectedResource;
                ObjectEditorControlHost.ShowControl<ResourceOverrideControl>();
                ObjectEditorControlHost.HideControl<PropertyContainer>();
            }

            m_success = false;
        }
    }
}
