/*
 * Dialog listing each column of a DataGridView as a checkbox, where ticking or unticking an item
 * shows or hides that column at once. Init must be called after construction to fill the list from
 * the grid's current visibility and then hook the check handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Home.Editors
{
	/// <summary>
	/// Dialog for choosing which columns of a DataGridView are visible.
	/// </summary>
	public class DataGridViewStyleEditor : System.Windows.Forms.Form
	{
		public DataGridViewStyleEditor()
		{
			InitializeComponent();
		}

		public void Init(DataGridView dataGridView)
		{
			int count = 0;
			foreach (DataGridViewColumn c in dataGridView.Columns)
			{
				// The column object itself is the item, and DisplayMember "HeaderText" shows its
				// header; count tracks the index of the item just appended.
				this.checkedListBox1.Items.Add(c);
				this.checkedListBox1.SetItemChecked(count, c.Visible);
				count++;
			}

			this.checkedListBox1.DisplayMember = "HeaderText";
			// The handler is hooked only after the boxes are seeded, so setting the initial checks
			// does not toggle any column.
			this.checkedListBox1.ItemCheck += new ItemCheckEventHandler(checkedListBox1_ItemCheck);
		}

		/// <summary>
		/// ItemCheck fires before the box changes, so CurrentValue is the old state: unticking a
		/// checked item hides its column, ticking an unchecked one shows it.
		/// </summary>
		private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			(this.checkedListBox1.Items[e.Index] as DataGridViewColumn).Visible = (e.CurrentValue == CheckState.Checked) ? false : true;
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Visible = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			this.SuspendLayout();
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBox1.FormattingEnabled = true;
			this.checkedListBox1.Location = new System.Drawing.Point(1, 1);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(144, 169);
			this.checkedListBox1.TabIndex = 8;
			// 
			// OptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(146, 171);
			this.Controls.Add(this.checkedListBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.Padding = new System.Windows.Forms.Padding(1);
			this.Text = "View Columns...";
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckedListBox checkedListBox1;
	}
}
