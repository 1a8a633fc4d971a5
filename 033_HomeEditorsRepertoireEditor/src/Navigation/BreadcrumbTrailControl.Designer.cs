namespace Home.Editors.RepertoireEditor.Navigation
{
    partial class BreadcrumbTrailControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_panel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // m_panel
            // 
            this.m_panel.AutoSize = true;
            this.m_panel.Location = new System.Drawing.Point(3, 3);
            this.m_panel.Name = "m_panel";
            this.m_panel.Size = new System.Drawing.Size(200, 100);
            this.m_panel.TabIndex = 0;
            this.m_panel.WrapContents = false;
            // 
            // BreadcrumbTrailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.m_panel);
            this.MinimumSize = new System.Drawing.Size(10, 85);
            this.Name = "BreadcrumbTrailControl";
            this.Size = new System.Drawing.Size(810, 137);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.Windows.Forms.FlowLayoutPanel m_panel;

        #endregion
    }
}
