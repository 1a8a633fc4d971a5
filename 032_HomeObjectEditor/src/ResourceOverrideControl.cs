/*
 * Shows a resource's overrides in a details list view, one row each, rebuilt from the resource
 * whenever it is set or RefreshOverrides is called.
 */
using System.Windows.Forms;
using Home.Object;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Lists the overrides of the selected local resource: region, file, minimum age and
    /// parental control level.
    /// </summary>
    public class ResourceOverrideControl : UserControl
    {
        public ResourceOverrideControl()
        {
            Name = "Resource Overrides";
            m_listView = new ListView();
            m_listView.Dock = DockStyle.Fill;
            m_listView.View = View.Details;
            m_listView.FullRowSelect = true;
            m_listView.Columns.Add("Region", 80);
            m_listView.Columns.Add("File", 200);
            m_listView.Columns.Add("Min Age", 60);
            m_listView.Columns.Add("Parental Level", 90);
            Controls.Add(m_listView);
        }

        /// <summary>
        /// The resource whose overrides are shown; null empties the list.
        /// </summary>
        public ObjectLocalResource Resource
        {
            get { return m_resource; }
            set
            {
                // Setting the resource rebuilds the list at once; null leaves it empty.
                m_resource = value;
                RefreshOverrides();
            }
        }

        public ListView OverrideListView
        {
            get { return m_listView; }
        }

        /// <summary>
        /// Clears the rows before adding them again, so calling it after the overrides change shows
        /// their current state without duplicate rows.
        /// </summary>
        public void RefreshOverrides()
        {
            m_listView.Items.Clear();
            if (m_resource == null)
            {
                return;
            }
            foreach (ResourceOverride resourceOverride in m_resource.Overrides)
            {
                // The values follow the column order set in the constructor.
                ListViewItem item = new ListViewItem(new string[] {
                    resourceOverride.Locale, resourceOverride.Filename,
                    resourceOverride.MinAge.ToString(), resourceOverride.ParentalControlLevel.ToString() });
                // The tag keeps the override itself, so a selected row leads back to it.
                item.Tag = resourceOverride;
                m_listView.Items.Add(item);
            }
        }

        private ListView m_listView;
        private ObjectLocalResource m_resource;
    }
}
