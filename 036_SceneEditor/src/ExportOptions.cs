/*
 * Dialog that lists file names in a checked list and hands back the checked ones. Callers add
 * entries with AddListItem before showing it and read FileNames afterwards. Export sets the result
 * to OK, and the Cancel button returns Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SceneEditor
{
	public class ExportOptions : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckedListBox FilesListBox;
		private System.Windows.Forms.Button AbortButton;
		private System.Windows.Forms.Button ExportButton;
		private System.Windows.Forms.TextBox DescriptionBox;

		public ExportOptions()
		{
			InitializeComponent();
		}

		private void ExportButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		public string[] FileNames
		{
			get
			{
				// Only checked items are copied, so nothing checked gives an empty array.
				string[] fileNames = new string[this.FilesListBox.CheckedItems.Count];
				this.FilesListBox.CheckedItems.CopyTo(fileNames, 0);
				return fileNames;
			}
		}

		public void AddListItem(string name)
		{
			this.FilesListBox.Items.Add(name);
		}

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
			this.FilesListBox = new System.Windows.Forms.CheckedListBox();
			this.AbortButton = new System.Windows.Forms.Button();
			this.ExportButton = new System.Windows.Forms.Button();
			this.DescriptionBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// FilesListBox
			// 
			this.FilesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.FilesListBox.FormattingEnabled = true;
			this.FilesListBox.Location = new System.Drawing.Point(12, 12);
			this.FilesListBox.Name = "FilesListBox";
			this.FilesListBox.Size = new System.Drawing.Size(268, 214);
			this.FilesListBox.TabIndex = 0;
			// 
			// AbortButton
			// 
			this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.AbortButton.Location = new System.Drawing.Point(12, 290);
			this.AbortButton.Name = "AbortButton";
			this.AbortButton.Size = new System.Drawing.Size(75, 23);
			this.AbortButton.TabIndex = 1;
			this.AbortButton.Text = "Cancel";
			this.AbortButton.UseVisualStyleBackColor = true;
			// 
			// ExportButton
			// 
			this.ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ExportButton.Location = new System.Drawing.Point(205, 290);
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.Size = new System.Drawing.Size(75, 23);
			this.ExportButton.TabIndex = 2;
			this.ExportButton.Text = "Export";
			this.ExportButton.UseVisualStyleBackColor = true;
			this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
			// 
			// DescriptionBox
			// 
			this.DescriptionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.DescriptionBox.BackColor = System.Drawing.SystemColors.Control;
			this.DescriptionBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.DescriptionBox.Location = new System.Drawing.Point(12, 237);
			this.DescriptionBox.Multiline = true;
			this.DescriptionBox.Name = "DescriptionBox";
			this.DescriptionBox.Size = new System.Drawing.Size(268, 47);
			this.DescriptionBox.TabIndex = 3;
			this.DescriptionBox.Text = "Select Model files from the list above for to export each model in an individual " +
				"BAR. For a normal export make sure all items are unchecked and click export.";
			// 
			// ExportOptions
			// 
			this.AcceptButton = this.ExportButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.AbortButton;
			this.ClientSize = new System.Drawing.Size(292, 325);
			this.ControlBox = false;
			this.Controls.Add(this.DescriptionBox);
			this.Controls.Add(this.ExportButton);
			this.Controls.Add(this.AbortButton);
			this.Controls.Add(this.FilesListBox);
			this.Name = "ExportOptions";
			this.Text = "Package Options";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
