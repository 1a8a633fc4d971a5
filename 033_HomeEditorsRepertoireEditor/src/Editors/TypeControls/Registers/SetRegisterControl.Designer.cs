namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers
{
    partial class SetRegisterControl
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
            this.m_flowLayoutPanel.AutoSize = true;
            this.m_flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
            this.m_flowLayoutPanel.Size = new System.Drawing.Size(200, 0);
            this.m_flowLayoutPanel.TabIndex = 0;
            this.m_flowLayoutPanel.WrapContents = false;
            // 
            // SetRegisterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.m_flowLayoutPanel);
            this.Name = "SetRegisterControl";
            this.Size = new System.Drawing.Size(200, 308);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.FlowLayoutPanel m_flowLayoutPanel;
    }
}
