/*
 * Removes one or more selected items (components, resources, localised items, bags or lists) from
 * the edited object and can put them back. Each item is stored with the parent it had when the
 * command was built, so Undo can paste it back into that same parent. Do walks the items and asks
 * for confirmation until one removal succeeds. It removes each item according to its type, through
 * its parent object, its containing list or the editor's last selected object, then clears the
 * selection and refreshes the editor. Undo pastes each item back and swaps the pasted copy in for
 * the original, so a later Do removes the copy that is now in the tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Home.Object;
using Pridaren.Editors.Plugins;
using Home.Editors.Reporting;
using Message = Home.Editors.Reporting.Message;

namespace Home.ObjectEditor.Commands
{
    /// <summary>
    /// Represents a command to delete an item from the object
    /// </summary>
    internal class DeleteItem : ObjectEditorCommand
    {
        /// <summary>
        /// Maps each item to its parent as read at construction; Undo pastes into this parent, and
        /// after a successful paste the key becomes the pasted copy.
        /// </summary>
        private Dictionary<IParentable, IParentable> m_selected = new Dictionary<IParentable, IParentable>();
        private bool m_askIfSure = true;

        /// <summary>
        /// Represents a command to delete an item from the object
        /// </summary>
        /// <param name="selected">The item selected</param>
        public DeleteItem(IParentable selected, bool askIfSure)
            : base(ApplicationLocalisation.Instance.GetPhrase("DeleteItem"))
        {
            m_selected.Add(selected, selected.Parent);
            m_askIfSure = askIfSure;
        }

        public DeleteItem(List<IParentable> selected, bool askIfSure)
            : base(ApplicationLocalisation.Instance.GetPhrase("DeleteItem"))
        {
            foreach (IParentable item in selected)
            {
                // Dictionary.Add throws ArgumentException if the same item appears twice in the
                // list.
                m_selected.Add(item, item.Parent);
            }
            m_askIfSure = askIfSure;
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        public override void Do()
        {
            ObjectEditorApplication.Editor.Plugins.GetPlugin<ObjectCommands>();

            foreach (IParentable Parentable in m_selected.Keys)
            {
                // Owning object definition of the item; when it is null, removal falls back to the
                // editor's last selected object.
                IObjectDef Parent = Utilities.GetParentObject(Parentable);

            if (Parentable is ObjectComponent)
            {
                ObjectComponent Component = (ObjectComponent)Parentable;

                if (m_askIfSure)
                {
                    DialogResult Result;
                    // A component with an annotated delete message gets that message, localised
                    // and shown as a warning, in place of the generic prompt.
                    if (!string.IsNullOrEmpty(Component.Annotations.DeleteMessage))
                    {
                        Result = Warning.Show(ApplicationLocalisation.Instance.GetPhrase(Component.Annotations.DeleteMessage), "", MessageBoxButtons.OKCancel);
                    }
                    else
                    {
                        Result = Message.Show(ApplicationLocalisation.Instance.GetPhrase("AreYouSureDelete"), "", MessageBoxButtons.OKCancel);
                    }
                    if (Result != DialogResult.OK)
                    {
                        // Cancel leaves Do at once, so no item after this one is removed and the
                        // editor is not refreshed.
                        return;
                    }
                }

                if (Parent != null)
                {
                    Parent.RemoveComponent(Component);
                }
                else
                {
                    ObjectEditorApplication.Editor.LastSelectedObject.RemoveComponent(Component);
                }

                m_success = true;
            }
            else if (Parentable is ObjectResource)
            {
                if (m_askIfSure)
                {
                    if (Message.Show(ApplicationLocalisation.Instance.GetPhrase("AreYouSureDelete"), "",
                        MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        return;
                    }
                }

                ObjectResource Resource = (ObjectResource)Parentable;

                if (Parent != null)
                {
                    Parent.RemoveResource(Resource);
                }
                else
                {
                    ObjectEditorApplication.Editor.LastSelectedObject.RemoveResource(Resource);
                }

                m_success = true;
            }
            else if (Parentable is ObjectLocalisedItem)
            {
                if (m_askIfSure)
                {
                    if (Message.Show(ApplicationLocalisation.Instance.GetPhrase("AreYouSureDelete"), "",
                        MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        return;
                    }
                }

                ObjectLocalisedItem Item = (ObjectLocalisedItem)Parentable;

                if (Parent != null)
                {
                    Parent.RemoveLocalisedItem(Item);
                }
                else
                {
                    ObjectEditorApplication.Editor.LastSelectedObject.RemoveLocalisedItem(Item);
                }

                m_success = true;
            }
            else if (Parentable is ObjectBag)
            {
                if (m_askIfSure)
                {
                    if (Message.Show(ApplicationLocalisation.Instance.GetPhrase("AreYouSureDelete"), "",
                        MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        return;
                    }
                }

                ObjectBag Bag = (ObjectBag)Parentable;

                // Bags and lists are removed from the list that contains them rather than through
                // the object definition, and m_success is set only when Remove reports that the
                // item was found.
                ObjectList List = Bag.Parent as ObjectList;

                if (List.Remove(Bag))
                {
                    m_success = true;
                }
            }
            else if (Parentable is ObjectList)
            {
                if (m_askIfSure)
                {
                    if (Message.Show(ApplicationLocalisation.Instance.GetPhrase("AreYouSureDelete"), "",
                        MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        return;
                    }
                }

                ObjectList list = (ObjectList)Parentable;

                ObjectList List = list.Parent as ObjectList;

                if (List.Remove(list))
                {
                    m_success = true;
                }
            }

                // Once any item has been removed, the remaining items are deleted without a
                // prompt, and so is every later redo after Undo.
                if (m_success)
                {
                    m_askIfSure = false;
                }
            }

            // Runs once after the loop; clearing the selection keeps it from referring to an item
            // that was just taken out of the tree.
            if (m_success)
            {
                ObjectEditorApplication.Editor.SelectItem(null);
                ObjectEditorApplication.Editor.Refresh();
            }
        }

        /// <summary>
        /// Undo the action
        /// </summary>
        public override void Undo()
        {
            // The keys are copied first because the loop replaces entries in m_selected, and
            // changing a Dictionary while enumerating its Keys throws InvalidOperationException.
            List<IParentable> Items = new List<IParentable>(m_selected.Keys);

            foreach (IParentable item in Items)
            {
                IParentable Parent = m_selected[item];

                // PasteItem inserts a copy under the stored parent. On success the copy replaces
                // the original as the key, with the same parent, so redoing Do deletes the object
                // that is in the tree again. Items whose paste fails keep their original key.
                PasteItem Command = new PasteItem(Parent, item);
                Command.Do();
                if (Command.Success)
                {
                    m_selected.Remove(item);
                    m_selected.Add(Command.Copied, Parent);
                }
            }

            m_success = false;
        }
    }
}
