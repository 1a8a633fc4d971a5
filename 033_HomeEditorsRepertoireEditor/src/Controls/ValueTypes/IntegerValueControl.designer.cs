namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
	partial class IntegerValueControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox m_valueGroupBox;
		private System.Windows.Forms.NumericUpDown m_numericUpDown;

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
            this.m_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_valueGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_valueGroupBox
            // 
            this.m_valueGroupBox.Controls.Add(this.m_numericUpDown);
            this.m_valueGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_valueGroupBox.Name = "m_valueGroupBox";
            this.m_valueGroupBox.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.TabIndex = 2;
            this.m_valueGroupBox.TabStop = false;
            this.m_valueGroupBox.Text = "IntegerValue";
            // 
            // m_numericUpDown
            // 
            this.m_numericUpDown.DecimalPlaces = 0;
            this.m_numericUpDown.Location = new System.Drawing.Point(6, 19);
            this.m_numericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numericUpDown.Name = "m_numericUpDown";
            this.m_numericUpDown.Size = new System.Drawing.Size(188, 20);
            this.m_numericUpDown.TabIndex = 2;
            this.m_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // IntegerValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroupBox);
            this.Name = "IntegerValueControl";
            this.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
    }
}
