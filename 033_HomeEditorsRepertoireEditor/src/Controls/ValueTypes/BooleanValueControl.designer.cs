namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
	partial class BooleanValueControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox m_valueGroupBox;
		private System.Windows.Forms.ComboBox m_comboBox;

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
            this.m_comboBox = new System.Windows.Forms.ComboBox();
            this.m_valueGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_valueGroupBox
            // 
            this.m_valueGroupBox.Controls.Add(this.m_comboBox);
            this.m_valueGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_valueGroupBox.Name = "m_valueGroupBox";
            this.m_valueGroupBox.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.TabIndex = 1;
            this.m_valueGroupBox.TabStop = false;
            this.m_valueGroupBox.Text = "BooleanValue";
            // 
            // m_comboBox
            // 
            this.m_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBox.FormattingEnabled = true;
            this.m_comboBox.Items.AddRange(new object[] {
            "False",
            "True"});
            this.m_comboBox.Location = new System.Drawing.Point(6, 19);
            this.m_comboBox.Name = "m_comboBox";
            this.m_comboBox.Size = new System.Drawing.Size(188, 21);
            this.m_comboBox.TabIndex = 2;
            // 
            // BooleanValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroupBox);
            this.Name = "BooleanValueControl";
            this.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
    }
}
