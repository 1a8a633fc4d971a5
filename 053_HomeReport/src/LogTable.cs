using System.Windows.Forms;

namespace HomeReport
{
    /// <summary>
    /// The list of one report's entries: an icon column (the category), then message, cause,
    /// details and aliases.
    /// </summary>
    public class LogTable : UserControl
    {
        private static ImageList ms_icons;
        private ListView m_listView = new ListView();

        /// <summary>
        /// The category icons, shared by every table made afterwards.
        /// </summary>
        public static void SetIcons(ImageList icons)
        {
            ms_icons = icons;
        }

        public LogTable()
        {
            m_listView.View = View.Details;
            m_listView.FullRowSelect = true;
            m_listView.MultiSelect = true;
            m_listView.HideSelection = false;
            m_listView.Dock = DockStyle.Fill;
            m_listView.SmallImageList = ms_icons;
            m_listView.Columns.Add("", 24);
            m_listView.Columns.Add("Message", 300);
            m_listView.Columns.Add("Cause", 150);
            m_listView.Columns.Add("Details", 150);
            m_listView.Columns.Add("Aliases", 80);
            Controls.Add(m_listView);
        }

        public ListView ListView
        {
            get { return m_listView; }
        }
    }
}
