/*
 * Undoable command that creates one new item per object in the list paired with that object. Do
 * makes fresh items each time it runs and records them in m_newListItems. Undo deletes the
 * recorded items through DeleteItem and takes them out of the editor's selection lists.
 */
namespace Home.ObjectEditor.Commands
{
    using System.Collections.Generic;
    using Home.Object;

    internal class AddListItem : ObjectEditorCommand
    {
        private Dictionary<IObjectDef, ObjectList> m_currentObjects = new Dictionary<IObjectDef, ObjectList>();
        private List<object> m_newListItems = new List<object>();

        /// <summary>
        /// Objects and lists are paired by index, so currentObjectLists needs at least as many
        /// entries as currentObjects. Passing the same object twice makes Dictionary.Add throw.
        /// </summary>
        public AddListItem(List<IObjectDef> currentObjects, List<ObjectList> currentObjectLists)
            : base(ApplicationLocalisation.Instance.GetPhrase("AddListItemFull"))
        {
            for (int i = 0; i < currentObjects.Count; i++)
            {
                IObjectDef obj = currentObjects[i];
                ObjectList list = currentObjectLists[i];
                this.m_currentObjects.Add(obj, list);
            }
        }

        // Do/Undo

        public override void Do()
        {
            // Cleared so that Undo removes only the items from the latest Do. A redo creates new
            // items rather than reusing the old ones.
            this.m_newListItems.Clear();
            if (this.m_currentObjects.Count != 0)
            {
                foreach (IObjectDef currentObject in this.m_currentObjects.Keys)
                {
                    ObjectList currentObjectList = this.m_currentObjects[currentObject];
                    this.m_newListItems.Add(currentObject.CreateListItem(currentObjectList));
                }
                // Every CreateListItem result is added, nulls included, so this count equals the
                // number of objects and success follows whenever objects exist.
                if (this.m_newListItems.Count != 0)
                {
                    ObjectEditorApplication.Editor.Refresh();
                    this.m_success = true;
                }
            }
        }

        public override void Undo()
        {
            foreach (object newObject in this.m_newListItems)
            {
                // Null results and items that are not IParentable are left in place by Undo.
                if (newObject != null && newObject is IParentable)
                {
                    DeleteItem command = new DeleteItem((IParentable)newObject, false);
                    command.Do();
                    // Takes a deleted list or bag out of the editor's matching selection
                    // collection so it no longer stays selected.
                    if (newObject is ObjectList)
                    {
                        if (ObjectEditorApplication.Editor.SelectedObjectLists.Contains((ObjectList)newObject))
                        {
                            ObjectEditorApplication.Editor.SelectedObjectLists.Remove((ObjectList)newObject);
                        }
                    }
                    else if (newObject is ObjectBag)
                    {
                        if (ObjectEditorApplication.Editor.SelectedObjectBags.Contains((ObjectBag)newObject))
                        {
                            ObjectEditorApplication.Editor.SelectedObjectBags.Remove((ObjectBag)newObject);
                        }
                    }
                    ObjectEditorApplication.Editor.Refresh();
                }
            }
            this.m_success = false;
        }
    }
}
