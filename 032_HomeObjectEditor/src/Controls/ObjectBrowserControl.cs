/*
 * Fills a details ListView from the object folder. There is one row per subfolder that holds the
 * object file; the row shows the name ObjectManager gives and is tagged with the folder name as
 * uuid text. The selection is read back by parsing those tags, and most lookups compare tags
 * without regard to case. RefreshSync rebuilds the whole list and silences BrowserSelectionChanged
 * while it does so. Callers can also switch that event off around their own changes with
 * DisableUpdates and EnableUpdates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Home.Object;

namespace Home.Object.Controls.Browser
{
    /// <summary>
    /// Lists the objects in the object folder (one folder per object, named by its uuid) with
    /// their names, and tells when the selection changes.
    /// </summary>
    public class ObjectBrowserControl : UserControl
    {
        public event EventHandler BrowserSelectionChanged;

        public ObjectBrowserControl()
        {
            m_list = new ListView();
            m_list.Dock = DockStyle.Fill;
            m_list.View = View.Details;
            m_list.FullRowSelect = true;
            m_list.HideSelection = false;
            m_list.Columns.Add("Name", 200);
            m_list.Columns.Add("Uuid", 260);
            // The event is raised only while updates are enabled. Rebuilding the list, or a
            // caller's batch of changes, therefore does not fire it once per item.
            m_list.SelectedIndexChanged += delegate
                {
                    if (m_updatesEnabled && BrowserSelectionChanged != null)
                    {
                        BrowserSelectionChanged(this, EventArgs.Empty);
                    }
                };
            Controls.Add(m_list);
            RefreshSync();
        }

        public ListView BrowserList
        {
            get { return m_list; }
        }

        public List<Uuid> SelectedUuids
        {
            get
            {
                List<Uuid> uuids = new List<Uuid>();
                foreach (ListViewItem item in m_list.SelectedItems)
                {
                    // Each tag holds a folder name and is turned into a Uuid, in the order of the
                    // ListView's selection.
                    uuids.Add(new Uuid((string)item.Tag));
                }
                return uuids;
            }
        }

        /// <summary>
        /// The first selected object; setting it selects only that object.
        /// </summary>
        public Uuid SelectedUuid
        {
            get
            {
                List<Uuid> uuids = SelectedUuids;
                // Null when nothing is selected.
                return uuids.Count > 0 ? uuids[0] : null;
            }
            set
            {
                // The setter first reads the folder again, so an object just written to disk can
                // be selected. A null value leaves no row selected, and every row whose tag
                // matches is selected.
                RefreshSync();
                m_list.SelectedItems.Clear();
                foreach (ListViewItem item in m_list.Items)
                {
                    if (value != null && string.Equals((string)item.Tag, value.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        item.Selected = true;
                    }
                }
            }
        }

        public override void Refresh()
        {
            RefreshSync();
            base.Refresh();
        }

        /// <summary>
        /// Reads the object folder again, keeping the selection.
        /// </summary>
        public void RefreshSync()
        {
            // The selection is saved as tag text because Items.Clear drops the rows. Rows are
            // selected again through List.Contains, which, unlike the other lookups here, is
            // case-sensitive.
            List<string> selected = new List<string>();
            foreach (ListViewItem item in m_list.SelectedItems)
            {
                selected.Add((string)item.Tag);
            }
            // The earlier flag is saved rather than forcing true afterwards. A refresh made inside
            // DisableUpdates therefore leaves updates off.
            bool enabled = m_updatesEnabled;
            m_updatesEnabled = false;
            m_list.BeginUpdate();
            m_list.Items.Clear();
            string folder = ObjectManager.ObjectFolder;
            // If there is no ObjectManager instance, or the folder is empty or missing, the list
            // is left empty.
            if (ObjectManager.Instance != null && !string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (string dir in Directory.GetDirectories(folder))
                {
                    string uuid = Path.GetFileName(dir);
                    // A subfolder without the object file is not treated as an object and gets no
                    // row.
                    if (!File.Exists(Path.Combine(dir, ObjectManager.ObjectFilename)))
                    {
                        continue;
                    }
                    string name = ObjectManager.Instance.GetObjectName(new Uuid(uuid));
                    ListViewItem item = new ListViewItem(new string[] { name, uuid });
                    item.Tag = uuid;
                    item.Selected = selected.Contains(uuid);
                    m_list.Items.Add(item);
                }
            }
            m_list.EndUpdate();
            m_updatesEnabled = enabled;
        }

        /// <summary>
        /// Updates the names shown for the given objects.
        /// </summary>
        public void RefreshSelectedItems(IEnumerable<Uuid> uuids)
        {
            foreach (Uuid uuid in uuids)
            {
                foreach (ListViewItem item in m_list.Items)
                {
                    if (string.Equals((string)item.Tag, uuid.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Setting Text changes only the first column, the name; the uuid column
                        // and the tag stay.
                        item.Text = ObjectManager.Instance.GetObjectName(uuid);
                    }
                }
            }
        }

        public void RemoveItem(string uuid)
        {
            foreach (ListViewItem item in m_list.Items)
            {
                if (string.Equals((string)item.Tag, uuid, StringComparison.OrdinalIgnoreCase))
                {
                    m_list.Items.Remove(item);
                    // Only the first matching row is removed.
                    break;
                }
            }
        }

        public void EnableUpdates()
        {
            m_updatesEnabled = true;
        }

        public void DisableUpdates()
        {
            m_updatesEnabled = false;
        }

        private ListView m_list;
        private bool m_updatesEnabled = true;
    }
}
