/*
 * Undoable command that adds an override to a resource. The first Do opens ResourceOverrideForm
 * and keeps its LatestOverride, and a later Do re-adds that stored override. Success follows the
 * resource's HasOverrides. On success the override control is shown in place of PropertyContainer.
 * Undo removes the override through DeleteResourceOverride and switches the view back once no
 * overrides remain.
 */
namespace Home.ObjectEditor.Commands
{
    using System.Windows.Forms;

    using Home.Object;

    internal class AddResourceOverride : ObjectEditorCommand
    {
        private ObjectResource m_selectedResource;
        private ResourceOverride m_newOverride;

        public AddResourceOverride(ObjectResource selectedResource)
            : base(ApplicationLocalisation.Instance.GetPhrase("AddResourceOverride"))
        {
            this.m_selectedResource = selectedResource;
        }

        // Do/Undo

        public override void Do()
        {
            if (this.m_selectedResource != null)
            {
                if (this.m_newOverride == null)
                {
                    ResourceOverrideForm resourceOverrideForm = new ResourceOverrideForm(this.m_selectedResource as ObjectLocalResource);
                    resourceOverrideForm.StartPosition = FormStartPosition.CenterParent;
                    // If the form is cancelled, m_newOverride stays null and m_success is not set,
                    // so the next Do opens the form again.
                    if (resourceOverrideForm.ShowDialog() == DialogResult.OK)
                    {
                        this.m_newOverride = resourceOverrideForm.LatestOverride;

                        // check whether the resource actually has overrides
                        m_success = this.m_selectedResource.HasOverrides;
                    }
                }
                else
                {
                    this.m_selectedResource.AddResourceOverride(m_newOverride);

                    // check whether the resource actually has overrides
                    m_success = this.m_selectedResource.HasOverrides;
                }

                // The view switch happens only when the resource ends up with overrides. The
                // control is pointed at the resource before it is shown.
                if (m_success)
                {
                    ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = this.m_selectedResource as ObjectLocalResource;
                    ObjectEditorControlHost.ShowControl<ResourceOverrideControl>();
                    ObjectEditorControlHost.HideControl<PropertyContainer>();
                }
            }
        }

        public override void Undo()
        {
            if (this.m_selectedResource != null && this.m_newOverride != null)
            {
                DeleteResourceOverride command = new DeleteResourceOverride(
                    (ObjectLocalResource)m_selectedResource, this.m_newOverride, false);

                command.Do();

                // The override view stays if other overrides remain, and PropertyContainer returns
                // only once the last one is gone.
                if (!this.m_selectedResource.HasOverrides)
                {
                    ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Resource = null;
                    ObjectEditorControlHost.ShowControl<PropertyContainer>();
                    ObjectEditorControlHost.HideControl<ResourceOverrideControl>();
                }
            }
            this.m_success = false;
        }
    }
}
