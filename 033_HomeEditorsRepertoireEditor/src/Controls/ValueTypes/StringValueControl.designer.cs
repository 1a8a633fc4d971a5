namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
	partial class StringValueControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox m_valueGroupBox;
		private System.Windows.Forms.TextBox m_textBox;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_valueGroupBox = new System.Windows.Forms.GroupBox();
            this.m_textBox = new System.Windows.Forms.TextBox();
            this.m_valueGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_valueGroupBox
            // 
            this.m_valueGroupBox.Controls.Add(this.m_textBox);
            this.m_valueGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_valueGroupBox.Name = "m_valueGroupBox";
            this.m_valueGroupBox.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.TabIndex = 2;
            this.m_valueGroupBox.TabStop = false;
            this.m_valueGroupBox.Text = "StringValue";
            // 
            // m_textBox
            // 
            this.m_textBox.Location = new System.Drawing.Point(6, 19);
            this.m_textBox.Name = "m_textBox";
            this.m_textBox.Size = new System.Drawing.Size(188, 20);
            this.m_textBox.TabIndex = 2;
            // 
            // StringValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroupBox);
            this.Name = "StringValueControl";
            this.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
    }
}
