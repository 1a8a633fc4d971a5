namespace LanvalioDiagnosticsDialog
{
    partial class DiagnosticsFormDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosticsFormDialog));
            this.runTestButton = new System.Windows.Forms.Button();
            this.panelRequirementsContainer = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkDontShowAgain = new System.Windows.Forms.CheckBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // runTestButton
            // 
            this.runTestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.runTestButton.Location = new System.Drawing.Point(545, 6);
            this.runTestButton.Name = "runTestButton";
            this.runTestButton.Size = new System.Drawing.Size(94, 23);
            this.runTestButton.TabIndex = 0;
            this.runTestButton.Text = "Refresh";
            this.runTestButton.UseVisualStyleBackColor = true;
            this.runTestButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // panelRequirementsContainer
            // 
            this.panelRequirementsContainer.AutoSize = true;
            this.panelRequirementsContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRequirementsContainer.Location = new System.Drawing.Point(0, 24);
            this.panelRequirementsContainer.MinimumSize = new System.Drawing.Size(100, 100);
            this.panelRequirementsContainer.Name = "panelRequirementsContainer";
            this.panelRequirementsContainer.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.panelRequirementsContainer.Size = new System.Drawing.Size(642, 100);
            this.panelRequirementsContainer.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.chkDontShowAgain);
            this.panel1.Controls.Add(this.runTestButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 124);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(642, 62);
            this.panel1.TabIndex = 3;
            // 
            // chkDontShowAgain
            // 
            this.chkDontShowAgain.AutoSize = true;
            this.chkDontShowAgain.Checked = true;
            this.chkDontShowAgain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDontShowAgain.Location = new System.Drawing.Point(13, 6);
            this.chkDontShowAgain.Name = "chkDontShowAgain";
            this.chkDontShowAgain.Size = new System.Drawing.Size(157, 17);
            this.chkDontShowAgain.TabIndex = 4;
            this.chkDontShowAgain.Text = "Run before launching Maya";
            this.chkDontShowAgain.UseVisualStyleBackColor = true;
            this.chkDontShowAgain.Click += new System.EventHandler(this.chkDontShowAgain_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(642, 24);
            this.menuStrip1.TabIndex = 4;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // DiagnosticsFormDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            // GrowOnly: under Mono a GrowAndShrink form of top-docked panels shrinks to no width.
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.ClientSize = new System.Drawing.Size(642, 183);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelRequirementsContainer);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 38);
            this.Name = "DiagnosticsFormDialog";
            this.Text = "LANVALIO Diagnostics <Version Number>";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button runTestButton;
        private System.Windows.Forms.Panel panelRequirementsContainer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkDontShowAgain;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    }
}
