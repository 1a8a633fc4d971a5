namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Duration
{
    partial class DurationControl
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
            this.m_enabledCheckBox = new System.Windows.Forms.CheckBox();
            this.m_controlPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_enabledCheckBox
            // 
            this.m_enabledCheckBox.AutoSize = true;
            this.m_enabledCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_enabledCheckBox.Checked = true;
            this.m_enabledCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_enabledCheckBox.Location = new System.Drawing.Point(132, 3);
            this.m_enabledCheckBox.Name = "m_enabledCheckBox";
            this.m_enabledCheckBox.Size = new System.Drawing.Size(65, 17);
            this.m_enabledCheckBox.TabIndex = 0;
            this.m_enabledCheckBox.Text = "Enabled";
            this.m_enabledCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_enabledCheckBox.UseVisualStyleBackColor = true;
            this.m_enabledCheckBox.CheckedChanged += new System.EventHandler(this.EnabledBoxChanged);
            // 
            // m_controlPanel
            // 
            this.m_controlPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_controlPanel.Location = new System.Drawing.Point(0, 26);
            this.m_controlPanel.Name = "m_controlPanel";
            this.m_controlPanel.Size = new System.Drawing.Size(200, 162);
            this.m_controlPanel.TabIndex = 0;
            // 
            // DurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_controlPanel);
            this.Controls.Add(this.m_enabledCheckBox);
            this.Name = "DurationControl";
            this.Size = new System.Drawing.Size(200, 188);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox m_enabledCheckBox;
        private System.Windows.Forms.Panel m_controlPanel;
    }
}
