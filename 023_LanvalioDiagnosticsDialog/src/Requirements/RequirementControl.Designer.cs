namespace LanvalioDiagnosticsDialog.Requirements
{
	partial class RequirementControl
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
			if(disposing && (components != null))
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
			this.components = new System.ComponentModel.Container();
			this.textBoxName = new System.Windows.Forms.Label();
			this.linkLabelHelp = new System.Windows.Forms.LinkLabel();
			this.resultPictureBox = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.infoButton = new System.Windows.Forms.Button();
			this.infoPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).BeginInit();
			this.infoPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxName
			// 
			this.textBoxName.AutoEllipsis = true;
			this.textBoxName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxName.Location = new System.Drawing.Point(27, 0);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.textBoxName.Size = new System.Drawing.Size(255, 26);
			this.textBoxName.TabIndex = 16;
			this.textBoxName.Text = "Target Name";
			this.textBoxName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// linkLabelHelp
			// 
			this.linkLabelHelp.Dock = System.Windows.Forms.DockStyle.Right;
			this.linkLabelHelp.Location = new System.Drawing.Point(311, 0);
			this.linkLabelHelp.Name = "linkLabelHelp";
			this.linkLabelHelp.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.linkLabelHelp.Size = new System.Drawing.Size(81, 26);
			this.linkLabelHelp.TabIndex = 17;
			this.linkLabelHelp.TabStop = true;
			this.linkLabelHelp.Text = "Home Page";
			this.linkLabelHelp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// resultPictureBox
			// 
			this.resultPictureBox.Dock = System.Windows.Forms.DockStyle.Right;
			this.resultPictureBox.Location = new System.Drawing.Point(282, 0);
			this.resultPictureBox.Name = "resultPictureBox";
			this.resultPictureBox.Size = new System.Drawing.Size(29, 26);
			this.resultPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.resultPictureBox.TabIndex = 21;
			this.resultPictureBox.TabStop = false;
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ShowAlways = true;
			// 
			// infoButton
			// 
			this.infoButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.infoButton.Image = global::LanvalioDiagnosticsDialog.Properties.Resources.Info16x16;
			this.infoButton.Location = new System.Drawing.Point(1, 1);
			this.infoButton.Name = "infoButton";
			this.infoButton.Size = new System.Drawing.Size(25, 24);
			this.infoButton.TabIndex = 23;
			this.infoButton.UseVisualStyleBackColor = true;
			this.infoButton.Click += new System.EventHandler(this.warningButton_Click);
			// 
			// infoPanel
			// 
			this.infoPanel.Controls.Add(this.infoButton);
			this.infoPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.infoPanel.Location = new System.Drawing.Point(0, 0);
			this.infoPanel.Name = "infoPanel";
			this.infoPanel.Padding = new System.Windows.Forms.Padding(1);
			this.infoPanel.Size = new System.Drawing.Size(27, 26);
			this.infoPanel.TabIndex = 24;
			// 
			// RequirementControl
			// 
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.resultPictureBox);
			this.Controls.Add(this.linkLabelHelp);
			this.Controls.Add(this.infoPanel);
			this.Name = "RequirementControl";
			this.Size = new System.Drawing.Size(392, 26);
			((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).EndInit();
			this.infoPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label textBoxName;
		private System.Windows.Forms.LinkLabel linkLabelHelp;
		private System.Windows.Forms.PictureBox resultPictureBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button infoButton;
		private System.Windows.Forms.Panel infoPanel;
	}
}
