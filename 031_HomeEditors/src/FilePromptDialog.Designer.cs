namespace Home.Editors
{
	partial class FilePromptDialog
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.applyToAllCheckBox = new System.Windows.Forms.CheckBox();
			this.responsesPanel = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.iconPanel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.fileLabel = new EllipsisTextBox();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// applyToAllCheckBox
			// 
			this.applyToAllCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.applyToAllCheckBox.AutoSize = true;
			this.applyToAllCheckBox.Location = new System.Drawing.Point(15, 14);
			this.applyToAllCheckBox.Name = "applyToAllCheckBox";
			this.applyToAllCheckBox.Size = new System.Drawing.Size(125, 17);
			this.applyToAllCheckBox.TabIndex = 9;
			this.applyToAllCheckBox.Text = "Do this for every item";
			this.applyToAllCheckBox.UseVisualStyleBackColor = true;
			// 
			// responsesPanel
			// 
			this.responsesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.responsesPanel.AutoSize = true;
			this.responsesPanel.Location = new System.Drawing.Point(196, 99);
			this.responsesPanel.Name = "responsesPanel";
			this.responsesPanel.Size = new System.Drawing.Size(116, 23);
			this.responsesPanel.TabIndex = 11;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.applyToAllCheckBox);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 85);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(324, 49);
			this.panel3.TabIndex = 14;
			// 
			// iconPanel
			// 
			this.iconPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.iconPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.iconPanel.Location = new System.Drawing.Point(0, 0);
			this.iconPanel.Name = "iconPanel";
			this.iconPanel.Size = new System.Drawing.Size(0, 85);
			this.iconPanel.TabIndex = 17;
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.Controls.Add(this.descriptionLabel);
			this.panel2.Controls.Add(this.fileLabel);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(324, 85);
			this.panel2.TabIndex = 18;
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AutoSize = true;
			this.descriptionLabel.Location = new System.Drawing.Point(12, 19);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(82, 13);
			this.descriptionLabel.TabIndex = 17;
			this.descriptionLabel.Text = "File is read only:";
			// 
			// fileLabel
			// 
			this.fileLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.fileLabel.BackColor = System.Drawing.SystemColors.Control;
			this.fileLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.fileLabel.Location = new System.Drawing.Point(15, 44);
			this.fileLabel.Name = "fileLabel";
			this.fileLabel.ReadOnly = true;
			this.fileLabel.Size = new System.Drawing.Size(297, 13);
			this.fileLabel.TabIndex = 18;
			this.fileLabel.Text = "D:/online/content/MyProject/build/LOCAL_CORE";
			// 
			// FilePromptDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(324, 134);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.iconPanel);
			this.Controls.Add(this.responsesPanel);
			this.Controls.Add(this.panel3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FilePromptDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FilePromptDialog";
			this.TopMost = true;
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.CheckBox applyToAllCheckBox;
		private System.Windows.Forms.Panel responsesPanel;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel iconPanel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label descriptionLabel;
		private EllipsisTextBox fileLabel;
	}
}
