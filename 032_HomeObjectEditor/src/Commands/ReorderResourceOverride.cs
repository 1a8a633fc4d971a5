using System;
using Home.Object;

namespace Home.ObjectEditor.Commands
{
    /// <summary>
    /// A command that reorders the overrides for a resource
    /// </summary>
    class ReorderResourceOverride : ObjectEditorCommand
    {
        /// <summary>
        /// Initialises a command that reorders a resource's overrides
        /// </summary>
        /// <param name="resource">the resource whose overrides are reordered</param>
        /// <param name="oldIndex">the current index of the override</param>
        /// <param name="newIndex">the index the override is moved to</param>
        public ReorderResourceOverride(ObjectResource resource, int oldIndex, int newIndex) :
            base(ApplicationLocalisation.Instance.GetPhrase("ReorderResourceOverride"))
        {
            m_resource = resource;
            m_oldIndex = oldIndex;
            m_newIndex = newIndex;
            // redoing stays false until the first successful Do, so only repeat calls, meaning
            // redo, force the refresh.
            redoing = false;
        }

        /// <summary>
        /// Does this command
        /// </summary>
        public override void Do()
        {
            m_success = m_resource.MoveOverride(m_oldIndex, m_newIndex);

            // hack! due to the architecture of the app, the resource override control is being swapped out meaning the original
            // one (invisible) was getting the event and populating the wrong control. should look into a better solution so multiple
            // variants of the control can handle events but aren't dependent on this hacky workaround!
            if (redoing)
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Refresh();
                return;
            }

            redoing = m_success;
        }

        /// <summary>
        /// Undoes this command
        /// </summary>
        public override void Undo()
        {
            // Undo reverses the move by swapping the indices, and does not check whether the move
            // succeeded.
            m_resource.MoveOverride(m_newIndex, m_oldIndex);
            // hack!
            ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Refresh();
            m_success = false;
        }
        int m_oldIndex;
        int m_newIndex;
        Home.Object.ObjectResource m_resource;
        bool redoing;
    }
}
