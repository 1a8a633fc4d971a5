using System.Windows.Forms;

using Home.Object;
using Home.Object.Search.Views;

namespace Home.Object.Controls.Browser
{
    /// <summary>
    /// A dialog that shows the object browser and gives back the object last picked in it.
    /// </summary>
    public class ObjectBrowserControlForm : Form
    {
        public ObjectBrowserControlForm()
        {
            Text = "Object Browser";
            Width = 640;
            Height = 480;
            m_view = new ObjectsView();
            m_view.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            Controls.Add(m_view);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>
        /// The object last picked in the browser, or null.
        /// </summary>
        public Uuid SelectedObjectUuid
        {
            get { return m_view.LastSelectedObjectUuid; }
        }

        private ObjectsView m_view;
    }
}
