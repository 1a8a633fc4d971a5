namespace ConfigurationManager
{
    partial class ConfigurationResults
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.projectPathLabel = new System.Windows.Forms.Label();
            this.copyResultLabel = new System.Windows.Forms.Label();
            this.filesListBox = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Project path successfully changed to:";
            // 
            // projectPathLabel
            // 
            this.projectPathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.projectPathLabel.AutoEllipsis = true;
            this.projectPathLabel.Location = new System.Drawing.Point(13, 42);
            this.projectPathLabel.Name = "projectPathLabel";
            this.projectPathLabel.Size = new System.Drawing.Size(295, 21);
            this.projectPathLabel.TabIndex = 1;
            this.projectPathLabel.Text = "C:\\HomeLANVALIO\\";
            // 
            // copyResultLabel
            // 
            this.copyResultLabel.AutoSize = true;
            this.copyResultLabel.Location = new System.Drawing.Point(13, 72);
            this.copyResultLabel.Name = "copyResultLabel";
            this.copyResultLabel.Size = new System.Drawing.Size(115, 13);
            this.copyResultLabel.TabIndex = 2;
            this.copyResultLabel.Text = "Copied 512 of 512 files";
            // 
            // filesListBox
            // 
            this.filesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filesListBox.FormattingEnabled = true;
            this.filesListBox.Location = new System.Drawing.Point(16, 97);
            this.filesListBox.Name = "filesListBox";
            this.filesListBox.Size = new System.Drawing.Size(288, 108);
            this.filesListBox.TabIndex = 3;
            this.filesListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filesListBox_KeyDown);
            this.filesListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.filesListBox_MouseDown);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(229, 221);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // ConfigurationResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 256);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.filesListBox);
            this.Controls.Add(this.copyResultLabel);
            this.Controls.Add(this.projectPathLabel);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationResults";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Project Path Changed";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label projectPathLabel;
        private System.Windows.Forms.Label copyResultLabel;
        private System.Windows.Forms.ListBox filesListBox;
        private System.Windows.Forms.Button button1;
    }
}
