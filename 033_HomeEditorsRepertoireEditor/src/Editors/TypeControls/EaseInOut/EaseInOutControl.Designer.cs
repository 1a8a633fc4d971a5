namespace Home.Editors.RepertoireEditor.Editors.TypeControls.EaseInOut
{
    partial class EaseInOutControl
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
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_curveGroup = new System.Windows.Forms.GroupBox();
            this.m_linearRadioButton = new System.Windows.Forms.RadioButton();
            this.m_curveRadioButton = new System.Windows.Forms.RadioButton();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_curveGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_splitContainer.Name = "m_splitContainer";
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_splitContainer.Panel1.Controls.Add(this.m_curveGroup);
            this.m_splitContainer.Size = new System.Drawing.Size(200, 200);
            this.m_splitContainer.SplitterDistance = 48;
            this.m_splitContainer.TabIndex = 0;
            // 
            // m_curveGroup
            // 
            this.m_curveGroup.Controls.Add(this.m_curveRadioButton);
            this.m_curveGroup.Controls.Add(this.m_linearRadioButton);
            this.m_curveGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_curveGroup.Location = new System.Drawing.Point(0, 0);
            this.m_curveGroup.Name = "m_curveGroup";
            this.m_curveGroup.Size = new System.Drawing.Size(200, 48);
            this.m_curveGroup.TabIndex = 0;
            this.m_curveGroup.TabStop = false;
            this.m_curveGroup.Text = "CurveType";
            // 
            // m_linearRadioButton
            // 
            this.m_linearRadioButton.AutoSize = true;
            this.m_linearRadioButton.Location = new System.Drawing.Point(6, 19);
            this.m_linearRadioButton.Name = "m_linearRadioButton";
            this.m_linearRadioButton.Size = new System.Drawing.Size(50, 17);
            this.m_linearRadioButton.TabIndex = 0;
            this.m_linearRadioButton.TabStop = true;
            this.m_linearRadioButton.Text = "linear";
            this.m_linearRadioButton.UseVisualStyleBackColor = true;
            // 
            // m_curveRadioButton
            // 
            this.m_curveRadioButton.AutoSize = true;
            this.m_curveRadioButton.Location = new System.Drawing.Point(66, 19);
            this.m_curveRadioButton.Name = "m_curveRadioButton";
            this.m_curveRadioButton.Size = new System.Drawing.Size(63, 17);
            this.m_curveRadioButton.TabIndex = 1;
            this.m_curveRadioButton.TabStop = true;
            this.m_curveRadioButton.Text = "s_curve";
            this.m_curveRadioButton.UseVisualStyleBackColor = true;
            // 
            // EaseInOutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.Name = "EaseInOutControl";
            this.Size = new System.Drawing.Size(200, 200);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_curveGroup.ResumeLayout(false);
            this.m_curveGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.GroupBox m_curveGroup;
        private System.Windows.Forms.RadioButton m_curveRadioButton;
        private System.Windows.Forms.RadioButton m_linearRadioButton;
    }
}
