/*
 * Lets the user edit the bags of an object list in a dialog and rolls them back if the dialog is
 * not confirmed. The constructor snapshots every bag's key-value pairs. Do maps each child element
 * name of the list's complex type to its localised description and opens the dialog on the live
 * list. Undo rebuilds the list from the snapshot.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Home.Object;
using System;
using Pridaren.Dom;
using Home.Object.Controls.Dialogs;

namespace Home.ObjectEditor.Commands
{
    class EditMemorySlots : ObjectEditorCommand
    {
        private readonly ObjectList m_objectList;
        /// <summary>
        /// One array of key-value pairs per bag, in list order, taken at construction; Undo always
        /// restores this state, not the state before the latest Do.
        /// </summary>
        private readonly List<KeyValuePair<string, object>[]> m_oldObjectList;

        public EditMemorySlots(ObjectList objectList)
            : base("Edit Memory Slots")
        {
            m_objectList = objectList;
            m_oldObjectList = new List<KeyValuePair<string, object>[]>();
            foreach (ObjectBag b in m_objectList)
            {
                KeyValuePair<string, object>[] pairs = new KeyValuePair<string, object>[b.Count];
                b.CopyTo(pairs, 0);
                m_oldObjectList.Add(pairs);
            }
        }

        public override void Do()
        {
            var annotations = new ObjectAnnotations(m_objectList.Annotations.GetComplexType(m_objectList.ChildName));

            Dictionary<string, string> memorySlots = new Dictionary<string, string>();
            foreach (var element in m_objectList.Annotations.GetComplexType(m_objectList.ChildName).Children)
            {
                var phrase = annotations.GetDescription(m_objectList.ChildName, element.Name);
                // The description stays null when the annotations give no phrase for the element;
                // Dictionary.Add throws on a repeated element name.
                string description = null;
                if (!String.IsNullOrEmpty(phrase))
                {
                    description = ApplicationLocalisation.Instance.GetPhrase(phrase);
                }
                memorySlots.Add(element.Name, description);
            }

            ObjectListDialog objectListDialog = new ObjectListDialog(m_objectList, memorySlots, annotations)
                {
                    Text = "Edit Memory Slots",
                };

            if (objectListDialog.ShowDialog() != DialogResult.OK)
            {
                // Any result other than OK, including closing the dialog, restores the snapshot.
                Undo();
            }
        }

        public override void Undo()
        {
            // The list is emptied, then each bag is recreated through the parent definition and
            // gets its old pairs written back by key.
            m_objectList.Clear();

            IObjectDef definition = Home.Object.Utilities.GetParentObject(m_objectList);
            foreach (KeyValuePair<string, object>[] bagList in m_oldObjectList)
            {
                ObjectBag item = (ObjectBag)definition.CreateListItem(m_objectList);
                foreach (KeyValuePair<string, object> pair in bagList)
                {
                    item[pair.Key] = pair.Value;
                }
            }
        }
    }
}
