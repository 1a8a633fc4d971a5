/*
 * Undoable command that adds one localised item to a single object. The first Do creates the item
 * with CreateLocalisedItem(null) and keeps it, a later Do re-adds that same instance, and Undo
 * removes it.
 */
namespace Home.ObjectEditor.Commands
{
    using Home.Object;

    internal class AddLocalisationItem : ObjectEditorCommand
    {
        /// <summary>
        /// With a null object, Do and Undo change nothing, and m_success is false or is set to
        /// false.
        /// </summary>
        private IObjectDef m_currentObject;
        private ObjectLocalisedItem m_newLocalisedItem;

        public AddLocalisationItem(IObjectDef currentObject)
            : base(ApplicationLocalisation.Instance.GetPhrase("AddLocalisedItem"))
        {
            m_currentObject = currentObject;
        }

        // Do/Undo

        public override void Do()
        {
            if (this.m_currentObject != null)
            {
                // This is the redo path, which puts back the item created by the first Do rather
                // than making a new one.
                if (this.m_newLocalisedItem != null)
                {
                    this.m_currentObject.AddLocalisedItem(this.m_newLocalisedItem);
                    ObjectEditorApplication.Editor.Refresh();
                    this.m_success = true;
                }
                else
                {
                    this.m_newLocalisedItem = this.m_currentObject.CreateLocalisedItem(null);
                    this.m_currentObject.AddLocalisedItem(this.m_newLocalisedItem);
                    ObjectEditorApplication.Editor.Refresh();
                    this.m_success = true;
                }
            }
        }

        public override void Undo()
        {
            if (this.m_currentObject != null && this.m_newLocalisedItem != null)
            {
                this.m_currentObject.RemoveLocalisedItem(this.m_newLocalisedItem);
                // Clears the property grid if it is showing the removed item.
                if (ObjectEditorApplication.Editor.SelectedLocalisationItems.Contains(this.m_newLocalisedItem))
                {
                    ObjectEditorApplication.Editor.PropertyGrid.ClearSelection();
                }
                ObjectEditorApplication.Editor.Refresh();
            }
            this.m_success = false;
        }
    }
}
