using System;
using System.Windows.Forms;
using Home.Object.Search.Views;

namespace Home.Object.Controls.Browser
{
    /// <summary>
    /// An object browser panel: an ObjectsView of the project's objects whose selection and
    /// double-click are passed on with the view as sender.
    /// </summary>
    public class ObjectBrowserControl : UserControl
    {
        public ObjectBrowserControl()
        {
            m_view = new ObjectsView();
            m_view.Dock = DockStyle.Fill;
            m_view.ObjectSelectionChanged += (sender, e) => BrowserSelectionChanged?.Invoke(m_view, e);
            m_view.ObjectDoubleClicked += (sender, e) => BrowserObjectDoubleClicked?.Invoke(m_view, e);
            Controls.Add(m_view);
        }

        /// <summary>
        /// Lists the project's objects; while the object index is still being built, the list is
        /// filled when it is done.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ObjectManager.ObjectService.OnInitalizationComplete += ObjectServiceInitalized;
            if (!ObjectManager.ObjectService.IsInitalizing)
            {
                FillView();
            }
        }

        private void ObjectServiceInitalized(string eventName)
        {
            // Raised on the service's own thread.
            BeginInvoke(new MethodInvoker(FillView));
        }

        private void FillView()
        {
            m_view.ClearList();
            m_view.ObjectViewList = ObjectManager.ObjectService.FindAllObjects();
            m_view.Initialise();
        }

        protected override void Dispose(bool disposing)
        {
            ObjectManager.ObjectService.OnInitalizationComplete -= ObjectServiceInitalized;
            base.Dispose(disposing);
        }

        public event EventHandler BrowserSelectionChanged;
        public event EventHandler BrowserObjectDoubleClicked;

        private ObjectsView m_view;
    }
}
