/*
 * Hosts an ObjectsView as the only control of a resizable tool window and closes the window once
 * the view reports a newly selected object. The Uuid of that object stays in SelectedUuid for the
 * caller to read after the window closes. Setting SelectedUuid before showing the window means
 * that selecting that same object again does not close it. The closing handler takes the view out
 * of Controls, so a later form can host the same instance.
 */
using System;
using System.Windows.Forms;

using Home.Core;
using Home.Object;
using Home.Object.Controls;
using Home.Object.Search.Views;

namespace SceneEditor.Controls
{
    public partial class FloatingObjectBrowser : Form
    {
        public ObjectsView Browser
        {
            get
            {
                return m_browser;
            }
            set
            {
                m_browser = value;

                // Any previously hosted control is removed before the new view is docked. Layout
                // is suspended so the form lays out only once.
                this.SuspendLayout();
                this.Controls.Clear();

                m_browser.Dock = DockStyle.Fill;
                Controls.Add(m_browser);

                this.ResumeLayout();
            }
        }

        public Uuid SelectedUuid
        {
            get
            {
                return m_selectedUuid;
            }
            set
            {
                m_selectedUuid = value;
            }
        }

        public FloatingObjectBrowser(ObjectsView browser)
        {
            InitializeComponent();

            // The view is assigned through the property so that it is docked before the handler
            // below is attached to it.
            Browser = browser;

            // listen for selection incase we want to take the first result
            m_browser.ObjectSelectionChanged += new EventHandler(BrowserList_ObjectSelectionChanged);
        }

        private void BrowserList_ObjectSelectionChanged(object sender, EventArgs e)
        {
            // The window closes only when the reported Uuid is not null and differs from the
            // current one.
            if (m_browser.LastSelectedObjectUuid != null &&
                !m_browser.LastSelectedObjectUuid.Equals(m_selectedUuid))
            {
                m_selectedUuid = m_browser.LastSelectedObjectUuid;
                this.Close();
            }
        }

        private void FloatingObjectBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // need to remove the browser or winform will try and cleanup the object
            if (m_browser != null)
            {
                this.SuspendLayout();
                this.Controls.Clear();
                this.ResumeLayout();
            }
        }

        private ObjectsView m_browser;
        private Uuid m_selectedUuid;
    }
}
