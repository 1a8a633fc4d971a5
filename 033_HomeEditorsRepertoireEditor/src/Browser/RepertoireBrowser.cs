/*
 * Lets the user pick one object in an embedded object browser and returns its Uuid through
 * LastSelectedObject. The constructor builds the designer controls, then Initialize sets the
 * schema resolver and the ObjectManager singleton before it creates the browser control. Selection
 * events keep the last Uuid, and a double-click closes the form with OK once one is known.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Controls.PropertyEditing.Controls;
using Home.Editors;
using Home.Object;
using Home.Object.Controls.Browser;
using Home.Object.Search.Views;

namespace Home.Editors.RepertoireEditor.Browser
{
    public partial class RepertoireBrowser : Form
    {
        public RepertoireBrowser()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because Initialize adds the browser to
            // m_toolStripContainer, which the designer code creates.
            Initialize();
        }

        public void Initialize()
        {
            Bitmap image = (Bitmap)ResourceUtil.GetImage16(Resources.RepertoireImage);
            Icon = System.Drawing.Icon.FromHandle(image.GetHicon());

            // The path steps up one level first, so schemas are read from a Schema folder beside
            // the startup directory, not inside it.
            String assemblyPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "../Schema");
            DomSchemaRegistry.SchemaResolver = new FileStreamResolver(assemblyPath);

            // ObjectManager is created only if no instance exists yet, so opening the browser
            // again reuses the shared manager.
            if (null == ObjectManager.Instance)
            {
                ObjectManager.Create();
            }

            m_objectBrowserControl = new ObjectBrowserControl();
            m_objectBrowserControl.Dock = DockStyle.Fill;
            m_objectBrowserControl.Show();
            m_objectBrowserControl.BrowserSelectionChanged += ObjectBrowserSelectionChanged;
            m_objectBrowserControl.BrowserObjectDoubleClicked += ObjectBrowserControlDoubleClick;
            m_toolStripContainer.ContentPanel.Controls.Add(m_objectBrowserControl);
        }

        private void ObjectBrowserControlDoubleClick(object sender, System.EventArgs e)
        {
            // A double-click before any selection has been recorded leaves the form open.
            if (null != m_lastSelectedObject)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void ObjectBrowserSelectionChanged(object sender, System.EventArgs e)
        {
            if (null == sender)
            {
                return;
            }

            // Only an ObjectsView sender updates the stored Uuid; any other sender keeps the
            // previous value.
            ObjectsView view = sender as ObjectsView;
            if (null == view)
            {
                return;
            }

            m_lastSelectedObject = view.LastSelectedObjectUuid;
        }

        public Uuid LastSelectedObject
        {
            get { return m_lastSelectedObject; }
        }

        private ObjectBrowserControl m_objectBrowserControl;
        private Uuid m_lastSelectedObject;
    }
}
