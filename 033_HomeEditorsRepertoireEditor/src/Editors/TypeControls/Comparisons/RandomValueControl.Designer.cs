namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Comparisons
{
	partial class RandomValueControl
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
			this.m_flowLayoutPanel.AutoScroll = true;
			this.m_flowLayoutPanel.AutoScrollMargin = new System.Drawing.Size(15, 0);
			this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.m_flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
			this.m_flowLayoutPanel.Size = new System.Drawing.Size(210, 330);
			this.m_flowLayoutPanel.TabIndex = 0;
			this.m_flowLayoutPanel.WrapContents = false;
			// 
			// RandomValueControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_flowLayoutPanel);
			this.Name = "RandomValueControl";
			this.Size = new System.Drawing.Size(210, 330);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.FlowLayoutPanel m_flowLayoutPanel;
	}
}
