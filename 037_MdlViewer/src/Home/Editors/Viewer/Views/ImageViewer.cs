/*
 * Shows the image file named by Settings.m_curPathname in a PictureBox. DDS files are decoded
 * through FreeImage into a bitmap; every other extension is handed to the PictureBox to load from
 * the path.
 */
using System.IO;
using System.Windows.Forms;
using FreeImageAPI;

namespace Home.Editors.Viewer.Views
{
    public class ImageViewer : UserControl, IDisplay
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.PictureBox picture;

        public ImageViewer()
        {
            InitializeComponent();
        }

        public void DisplayData()
        {
            // The check is case-sensitive, so only a lowercase ".dds" takes the FreeImage route.
            var ext = Path.GetExtension(Settings.m_curPathname);
            switch (ext)
            {
                case ".dds":
                    LoadDDS();
                    break;
                default:
                    // Setting ImageLocation makes the PictureBox load the file from the path
                    // itself.
                    picture.ImageLocation = Settings.m_curPathname;
                    break;
            }
        }

        private void LoadDDS()
        {
            System.Drawing.Image img = null;
            FIBITMAP dib = new FIBITMAP();

            // decompress DXT image using FreeImage
            dib = FreeImage.Load(FREE_IMAGE_FORMAT.FIF_DDS, Settings.m_curPathname, FREE_IMAGE_LOAD_FLAGS.DEFAULT);
            img = FreeImage.GetBitmap(dib);
            // Releases the FreeImage handle once GetBitmap has produced the System.Drawing image
            // that is assigned below.
            FreeImage.UnloadEx(ref dib);

            picture.Image = img;
            picture.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.picture = new System.Windows.Forms.PictureBox();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.picture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picture = new System.Windows.Forms.PictureBox();
            this.picture.Name = "pic";
            this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picture.Size = new System.Drawing.Size(600, 600);
            this.Controls.Add(this.picture);
        }
    }
}
