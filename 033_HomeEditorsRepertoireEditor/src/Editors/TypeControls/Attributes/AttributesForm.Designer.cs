namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes
{
	partial class AttributesForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributesForm));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.m_flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.m_addButton = new System.Windows.Forms.ToolStripButton();
			this.m_deleteButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.m_flowLayoutPanel);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(642, 260);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(642, 285);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// m_flowLayoutPanel
			// 
			this.m_flowLayoutPanel.AutoScroll = true;
			this.m_flowLayoutPanel.AutoScrollMargin = new System.Drawing.Size(10, 0);
			this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.m_flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
			this.m_flowLayoutPanel.Size = new System.Drawing.Size(642, 260);
			this.m_flowLayoutPanel.TabIndex = 0;
			this.m_flowLayoutPanel.WrapContents = false;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_addButton,
			this.m_deleteButton});
			this.toolStrip1.Location = new System.Drawing.Point(3, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(58, 25);
			this.toolStrip1.TabIndex = 0;
			// 
			// m_addButton
			// 
			this.m_addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_addButton.Image = ((System.Drawing.Image)(resources.GetObject("m_addButton.Image")));
			this.m_addButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_addButton.Name = "m_addButton";
			this.m_addButton.Size = new System.Drawing.Size(23, 22);
			this.m_addButton.Text = "toolStripButton1";
			this.m_addButton.Click += new System.EventHandler(this.m_addButton_Click);
			// 
			// m_deleteButton
			// 
			this.m_deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("m_deleteButton.Image")));
			this.m_deleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_deleteButton.Name = "m_deleteButton";
			this.m_deleteButton.Size = new System.Drawing.Size(23, 22);
			this.m_deleteButton.Text = "toolStripButton1";
			this.m_deleteButton.Click += new System.EventHandler(this.m_deleteButton_Click);
			// 
			// AttributesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(642, 285);
			this.Controls.Add(this.toolStripContainer1);
			this.Name = "AttributesForm";
			this.Text = "AttributesForm";
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.FlowLayoutPanel m_flowLayoutPanel;
		private System.Windows.Forms.ToolStripButton m_addButton;
		private System.Windows.Forms.ToolStripButton m_deleteButton;
	}
}
