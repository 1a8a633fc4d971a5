using System;
using Home.Dcc.CollisionFilter;
namespace CollisionFilterInfoEditor {
	partial class Form1 {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		private FilterInfoView filterInfoView1;

		private System.Windows.Forms.Panel infoPanel;
		private System.Windows.Forms.Label infoIconLabel;
		private System.Windows.Forms.Label infoTextLabel;

		private MeshChooser meshChooser1;
		private System.Windows.Forms.GroupBox meshesGroupBox;
		private System.Windows.Forms.Label meshesLabel;
		private System.Windows.Forms.Label settingsLabel;
		private System.Windows.Forms.GroupBox modelContainer;


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.panel1 = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.infoTextLabel = new System.Windows.Forms.Label();
			this.infoPanel = new System.Windows.Forms.Panel();
			this.infoIconLabel = new System.Windows.Forms.Label();
			this.meshesGroupBox = new System.Windows.Forms.GroupBox();
			this.meshChooser1 = new Home.Dcc.CollisionFilter.MeshChooser();
			this.meshesLabel = new System.Windows.Forms.Label();
			this.settingsLabel = new System.Windows.Forms.Label();
			this.modelContainer = new System.Windows.Forms.GroupBox();
			this.filterInfoView1 = new Home.Dcc.CollisionFilter.FilterInfoView();
			this.panel1.SuspendLayout();
			this.infoPanel.SuspendLayout();
			this.meshesGroupBox.SuspendLayout();
			this.modelContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Location = new System.Drawing.Point(11, 623);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(573, 41);
			this.panel1.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(257, 0);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(206, 36);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "Apply Settings to All 39 Meshes";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Location = new System.Drawing.Point(507, 0);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(65, 36);
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// infoTextLabel
			// 
			this.infoTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.infoTextLabel.Location = new System.Drawing.Point(40, 0);
			this.infoTextLabel.Name = "infoTextLabel";
			this.infoTextLabel.Size = new System.Drawing.Size(531, 35);
			this.infoTextLabel.TabIndex = 1;
			this.infoTextLabel.Text = "Multiple original settings found!\r\nSelect a mesh to start from:";
			this.infoTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// infoPanel
			// 
			this.infoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.infoPanel.BackColor = System.Drawing.SystemColors.Info;
			this.infoPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.infoPanel.Controls.Add(this.infoTextLabel);
			this.infoPanel.Controls.Add(this.infoIconLabel);
			this.infoPanel.Location = new System.Drawing.Point(11, 7);
			this.infoPanel.Name = "infoPanel";
			this.infoPanel.Size = new System.Drawing.Size(573, 37);
			this.infoPanel.TabIndex = 2;
			// 
			// infoIconLabel
			// 
			this.infoIconLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.infoIconLabel.Location = new System.Drawing.Point(0, 0);
			this.infoIconLabel.Name = "infoIconLabel";
			this.infoIconLabel.Size = new System.Drawing.Size(40, 35);
			this.infoIconLabel.TabIndex = 2;
			// 
			// meshesGroupBox
			// 
			this.meshesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.meshesGroupBox.Controls.Add(this.meshChooser1);
			this.meshesGroupBox.Location = new System.Drawing.Point(75, 47);
			this.meshesGroupBox.Name = "meshesGroupBox";
			this.meshesGroupBox.Size = new System.Drawing.Size(509, 194);
			this.meshesGroupBox.TabIndex = 3;
			this.meshesGroupBox.TabStop = false;
			// 
			// meshChooser1
			// 
			this.meshChooser1.AllowFiltering = true;
			this.meshChooser1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.meshChooser1.DoDccSelect = false;
			this.meshChooser1.Location = new System.Drawing.Point(6, 19);
			this.meshChooser1.Name = "meshChooser1";
			this.meshChooser1.Size = new System.Drawing.Size(497, 169);
			this.meshChooser1.TabIndex = 0;
			// 
			// meshesLabel
			// 
			this.meshesLabel.AutoSize = true;
			this.meshesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.meshesLabel.Location = new System.Drawing.Point(12, 56);
			this.meshesLabel.Name = "meshesLabel";
			this.meshesLabel.Size = new System.Drawing.Size(54, 13);
			this.meshesLabel.TabIndex = 1;
			this.meshesLabel.Text = "Meshes:";
			this.meshesLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// settingsLabel
			// 
			this.settingsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.settingsLabel.AutoSize = true;
			this.settingsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.settingsLabel.Location = new System.Drawing.Point(12, 270);
			this.settingsLabel.Name = "settingsLabel";
			this.settingsLabel.Size = new System.Drawing.Size(57, 13);
			this.settingsLabel.TabIndex = 5;
			this.settingsLabel.Text = "Settings:";
			// 
			// modelContainer
			// 
			this.modelContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.modelContainer.Controls.Add(this.filterInfoView1);
			this.modelContainer.Location = new System.Drawing.Point(75, 261);
			this.modelContainer.Name = "modelContainer";
			this.modelContainer.Size = new System.Drawing.Size(508, 343);
			this.modelContainer.TabIndex = 6;
			this.modelContainer.TabStop = false;
			// 
			// filterInfoView1
			// 
			this.filterInfoView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.filterInfoView1.Location = new System.Drawing.Point(6, 9);
			this.filterInfoView1.Name = "filterInfoView1";
			this.filterInfoView1.Size = new System.Drawing.Size(496, 328);
			this.filterInfoView1.TabIndex = 0;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(592, 673);
			this.Controls.Add(this.modelContainer);
			this.Controls.Add(this.meshesLabel);
			this.Controls.Add(this.settingsLabel);
			this.Controls.Add(this.meshesGroupBox);
			this.Controls.Add(this.infoPanel);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(600, 700);
			this.Name = "Form1";
			this.Padding = new System.Windows.Forms.Padding(5);
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Edit CollisionFilterInfo";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.panel1.ResumeLayout(false);
			this.infoPanel.ResumeLayout(false);
			this.meshesGroupBox.ResumeLayout(false);
			this.modelContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
