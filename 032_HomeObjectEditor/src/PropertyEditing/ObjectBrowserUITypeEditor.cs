/*
 * Property-grid editor that opens a drop-down list of objects and returns the chosen object's uuid
 * as a string. The list is rebuilt each time the drop-down opens, by scanning the object folder
 * and keeping objects that have at least one of the component names given to Initialize.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Home.Object;

namespace Home.ObjectEditor.PropertyEditing
{
    /// <summary>
    /// Picks an object's uuid from a drop-down list of the objects that have one of the given
    /// components.
    /// </summary>
    public class ObjectBrowserUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Null or an empty array lets every resolvable object match.
        /// </summary>
        public void Initialize(string[] objectTypes)
        {
            m_objectTypes = objectTypes;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                // Without the Windows Forms editor service no drop-down can be shown, so the value
                // stays unchanged.
                return value;
            }
            ListBox list = new ListBox();
            list.DisplayMember = "Text";
            foreach (string uuid in GetMatchingObjects())
            {
                // Each entry reads as the object's name followed by its uuid in parentheses.
                list.Items.Add(new Choice(uuid, ObjectManager.Instance.GetObjectName(new Uuid(uuid)) + " (" + uuid + ")"));
            }
            // A click closes the drop-down, which ends the blocking DropDownControl call below.
            list.Click += delegate { service.CloseDropDown(); };
            service.DropDownControl(list);
            Choice choice = list.SelectedItem as Choice;
            // If the drop-down closes with nothing selected, the original value is returned.
            return choice == null ? value : choice.Uuid;
        }

        private System.Collections.Generic.List<string> GetMatchingObjects()
        {
            System.Collections.Generic.List<string> uuids = new System.Collections.Generic.List<string>();
            string folder = ObjectManager.ObjectFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return uuids;
            }
            foreach (string dir in Directory.GetDirectories(folder))
            {
                // Each subfolder's name is taken as an object uuid; folders that do not resolve to
                // an object are skipped.
                string uuid = Path.GetFileName(dir);
                IObjectDef objectDef = ObjectManager.Instance.TryGetObject(new Uuid(uuid));
                if (objectDef == null)
                {
                    continue;
                }
                bool matches = m_objectTypes == null || m_objectTypes.Length == 0;
                foreach (string type in m_objectTypes ?? new string[0])
                {
                    // Matching is any-of: with types Light and Door, an object that has only a
                    // Door component is listed. Names are trimmed first.
                    matches |= objectDef.GetComponent(type.Trim()) != null;
                }
                if (matches)
                {
                    uuids.Add(uuid);
                }
            }
            return uuids;
        }

        private class Choice
        {
            public Choice(string uuid, string text)
            {
                Uuid = uuid;
                Text = text;
            }

            public string Uuid { get; private set; }
            public string Text { get; private set; }
        }

        private string[] m_objectTypes;
    }
}
