/*
 * Loads the whole file at Settings.m_curPathname into a docked, multiline TextBox with both scroll
 * bars when DisplayData is called.
 */
using System.IO;
using System.Windows.Forms;

namespace Home.Editors.Viewer.Views
{
    public class TextViewer : UserControl, IDisplay
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.TextBox tbx;

        public TextViewer()
        {
            InitializeComponent();
        }

        public void DisplayData()
        {
            // Reads the entire file in one call, so the full text is held in memory and in the
            // TextBox.
            TextReader tr = new StreamReader(Settings.m_curPathname);
            tbx.Text = tr.ReadToEnd();
            tr.Close();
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
            this.tbx = new System.Windows.Forms.TextBox();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.tbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbx.Name = "tbx";
            this.tbx.Multiline = true;
            this.tbx.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbx.Size = new System.Drawing.Size(600, 600);
            this.Controls.Add(this.tbx);
        }
    }
}
