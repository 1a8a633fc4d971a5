/*
 * Displays one image taken from the control's resources, centered in a picture box that fills the
 * control. It has no behavior beyond construction and disposal.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Home.Editors.RepertoireEditor.Navigation
{
    /// <summary>
    /// Separator control to be used between breadcrumb controls
    /// </summary>
    public class BreadcrumbSeparatorControl : UserControl
    {
        public BreadcrumbSeparatorControl()
        {
            InitializeComponent();
        }


        #region Component Designer generated code

        ///<summary>
        ///Required designer variable.
        ///</summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Docked to fill the control, so resizing the separator recenters its image rather than
        /// scaling it.
        /// </summary>
        private System.Windows.Forms.PictureBox m_pictureBox;

        ///<summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        ///<summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BreadcrumbSeparatorControl));
            this.m_pictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
            this.SuspendLayout();
            this.m_pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_pictureBox.Image")));
            this.m_pictureBox.InitialImage = null;
            this.m_pictureBox.Location = new System.Drawing.Point(0, 0);
            this.m_pictureBox.Name = "m_pictureBox";
            this.m_pictureBox.Size = new System.Drawing.Size(100, 100);
            this.m_pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_pictureBox.TabIndex = 0;
            this.m_pictureBox.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pictureBox);
            this.Name = "BreadcrumbSeparatorControl";
            this.Size = new System.Drawing.Size(100, 100);
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
