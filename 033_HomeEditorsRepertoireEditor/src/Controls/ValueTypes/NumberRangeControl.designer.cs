namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    partial class NumberRangeControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_maxLabel = new System.Windows.Forms.Label();
            this.m_minLabel = new System.Windows.Forms.Label();
            this.m_valueGroupBox = new System.Windows.Forms.GroupBox();
            this.m_maxNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_minNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_valueGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_minNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_maxLabel
            // 
            this.m_maxLabel.AutoSize = true;
            this.m_maxLabel.Location = new System.Drawing.Point(12, 47);
            this.m_maxLabel.Name = "m_maxLabel";
            this.m_maxLabel.Size = new System.Drawing.Size(27, 13);
            this.m_maxLabel.TabIndex = 5;
            this.m_maxLabel.Text = "Max";
            this.m_maxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_minLabel
            // 
            this.m_minLabel.AutoSize = true;
            this.m_minLabel.Location = new System.Drawing.Point(12, 21);
            this.m_minLabel.Name = "m_minLabel";
            this.m_minLabel.Size = new System.Drawing.Size(24, 13);
            this.m_minLabel.TabIndex = 4;
            this.m_minLabel.Text = "Min";
            this.m_minLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_valueGroupBox
            // 
            this.m_valueGroupBox.Controls.Add(this.m_maxLabel);
            this.m_valueGroupBox.Controls.Add(this.m_minLabel);
            this.m_valueGroupBox.Controls.Add(this.m_maxNumericUpDown);
            this.m_valueGroupBox.Controls.Add(this.m_minNumericUpDown);
            this.m_valueGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_valueGroupBox.Name = "m_valueGroupBox";
            this.m_valueGroupBox.Size = new System.Drawing.Size(200, 80);
            this.m_valueGroupBox.TabIndex = 3;
            this.m_valueGroupBox.TabStop = false;
            this.m_valueGroupBox.Text = "NumberRangeValue";
            // 
            // m_maxNumericUpDown
            // 
            this.m_maxNumericUpDown.DecimalPlaces = 4;
            this.m_maxNumericUpDown.Location = new System.Drawing.Point(42, 45);
            this.m_maxNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_maxNumericUpDown.Name = "m_maxNumericUpDown";
            this.m_maxNumericUpDown.Size = new System.Drawing.Size(152, 20);
            this.m_maxNumericUpDown.TabIndex = 3;
            this.m_maxNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_maxNumericUpDown.ValueChanged += new System.EventHandler(this.m_maxNumericUpDown_ValueChanged);
            // 
            // m_minNumericUpDown
            // 
            this.m_minNumericUpDown.DecimalPlaces = 4;
            this.m_minNumericUpDown.Location = new System.Drawing.Point(42, 19);
            this.m_minNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_minNumericUpDown.Name = "m_minNumericUpDown";
            this.m_minNumericUpDown.Size = new System.Drawing.Size(152, 20);
            this.m_minNumericUpDown.TabIndex = 2;
            this.m_minNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_minNumericUpDown.ValueChanged += new System.EventHandler(this.m_minNumericUpDown_ValueChanged);
            // 
            // NumberRangeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroupBox);
            this.Name = "NumberRangeControl";
            this.Size = new System.Drawing.Size(200, 80);
            this.m_valueGroupBox.ResumeLayout(false);
            this.m_valueGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_minNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_maxLabel;
        private System.Windows.Forms.Label m_minLabel;
        private System.Windows.Forms.GroupBox m_valueGroupBox;
        private System.Windows.Forms.NumericUpDown m_maxNumericUpDown;
        private System.Windows.Forms.NumericUpDown m_minNumericUpDown;
    }
}
