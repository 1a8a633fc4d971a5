using System;
using System.Windows.Forms;
using Home.Object.Search.Views;

namespace Home.Object.Controls.Browser
{
    /// <summary>
    /// An object browser panel: an ObjectsView whose selection and double-click are passed on
    /// with the view as sender.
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

        public event EventHandler BrowserSelectionChanged;
        public event EventHandler BrowserObjectDoubleClicked;

        private ObjectsView m_view;
    }
}
