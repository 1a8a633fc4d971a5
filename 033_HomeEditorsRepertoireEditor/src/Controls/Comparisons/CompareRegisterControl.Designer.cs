namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    partial class CompareRegisterControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.m_flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // m_flowLayoutPanel
            // 
            this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
            this.m_flowLayoutPanel.Size = new System.Drawing.Size(200, 300);
            this.m_flowLayoutPanel.TabIndex = 0;
            // 
            // CompareRegisterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_flowLayoutPanel);
            this.Name = "CompareRegisterControl";
            this.Size = new System.Drawing.Size(200, 300);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel m_flowLayoutPanel;
    }
}
