/*
 * Hosts one file view at a time. SetView stores the path in the shared Settings, disposes the
 * previous child control, picks a viewer by file extension, and docks it if the file exists. It
 * then has the viewer load its data through IDisplay.DisplayData. Each viewer reads the path back
 * from Settings.m_curPathname, so that field must be set before DisplayData runs.
 */
using Home.Editors.Viewer.Views;
using MdlViewer;
using System;
using System.IO;
using System.Windows.Forms;

namespace Home.Editors.Viewer
{
    public partial class Viewer : UserControl
    {
        private System.ComponentModel.IContainer components;

        public Viewer()
        {
            InitializeComponent();
        }
    
        /// <summary>
        /// The child currently shown. It is null when nothing is open or the last path had an
        /// unrecognised extension.
        /// </summary>
        UserControl ctrl;

        public void SetView(String path)
        {
            // Cleared first because the GLView constructor sets it again, so it refers to a GLView
            // only while one is the current view.
            Settings.glView = null;
            Settings.m_curPathname = path;

            if (ctrl != null)
            {
                Controls.Remove(ctrl);
                ctrl.Dispose();
                ctrl = null;
            }

            ctrl = GetControlForFile(path);

            // The control is added and asked to load only when an extension matched and the file
            // exists. Every type returned below implements IDisplay, which the cast relies on.
            if (ctrl != null && File.Exists(Settings.m_curPathname))
            {
                ctrl.Dock = DockStyle.Fill;

                Controls.Add(ctrl);
                ((IDisplay)ctrl).DisplayData();
            }
        }

        public UserControl GetControlForFile(string path)
        {
            var ext = Path.GetExtension(path);
            // Matching is exact and case-sensitive on the extension including its dot, so "a.PNG"
            // or a name with no extension yields null.
            switch (ext)
            {
                case ".mdl":
                    return new GLView();
                case ".png":
                case ".jpg":
                case ".jpeg":
                case ".dds":
                    return new ImageViewer();
                case ".txt":
                case ".lua":
                case ".luac":
                case ".xml":
                case ".cs":
                    return new TextViewer();
                default:
                    return null;
            }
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "Viewer";
            this.Size = new System.Drawing.Size(494, 312);
            this.ResumeLayout(false);
        }
    }
}
