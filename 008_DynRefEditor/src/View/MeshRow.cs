/*
 * A grid row that keeps a mesh's full path name beside the text it shows.
 */
using System.Windows.Forms;

namespace DynRefEditor.View
{
    public class MeshRow : DataGridViewRow
    {
        const string HackyPaddingToAccountForSpaceTakenUpByTheIcon = "          "; // HACK
        string m_longMeshName = "";
        public string LongMeshName
        {
            get { return m_longMeshName; }
            set { m_longMeshName = value; }
        }

        string m_displayName = "";
        public string DisplayName
        {
            get { return m_displayName; }
            set 
            {
                m_displayName = value;
                // SetValues fills cells from the first, so the padded name lands in the row's
                // first cell; the trailing spaces leave width for the icon.
                SetValues(m_displayName + HackyPaddingToAccountForSpaceTakenUpByTheIcon); // HACK
            }
        }
    }
}
