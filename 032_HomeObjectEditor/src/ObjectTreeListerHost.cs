/*
 * Holds the object tree lister, filling the whole control, with an image list built from the
 * application host's image service.
 */
using System.Drawing;
using System.Windows.Forms;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Services;

namespace Home.ObjectEditor
{
    /// <summary>
    /// The docked control that holds the object tree.
    /// </summary>
    public class ObjectTreeListerHost : UserControl
    {
        /// <summary>
        /// Needs ObjectEditorApplication.Host to be set already, since building the image list
        /// reads its plug-ins.
        /// </summary>
        public ObjectTreeListerHost()
        {
            m_objectTreeLister = new ObjectTreeLister();
            m_objectTreeLister.Dock = DockStyle.Fill;
            m_objectTreeLister.TreeImageList = CreateImageList();
            Controls.Add(m_objectTreeLister);
        }

        /// <summary>
        /// The icons the tree shows, by name, from the host's image service.
        /// </summary>
        private static ImageList CreateImageList()
        {
            IImageService images = ObjectEditorApplication.Host.Plugins.GetPlugin<IImageService>();
            ImageList list = new ImageList();
            // Each icon is added under its own name, so the tree can look images up by key.
            foreach (string name in new string[] { StandardIcon.Data, StandardIcon.Document,
                Pridaren.Dom.Resources.DocumentAddImage, Pridaren.Dom.Resources.DocumentCheckOutImage,
                Pridaren.Dom.Resources.DocumentLockImage, Pridaren.Dom.Resources.DocumentWarningImage })
            {
                Image image = images == null ? null : images.GetImage(name);
                // A missing image becomes a blank 16 by 16 bitmap, so every name still has an
                // entry.
                list.Images.Add(name, image ?? new Bitmap(16, 16));
            }
            return list;
        }

        public ObjectTreeLister ObjectTreeLister
        {
            get { return m_objectTreeLister; }
        }

        private ObjectTreeLister m_objectTreeLister;
    }
}
