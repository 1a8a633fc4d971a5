namespace Home.ObjectEditor
{
    partial class LocalisationSettings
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

        private void InitializeComponent()
        {
            this.LanguageSelectBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LanguageSelectBox
            // 
            this.LanguageSelectBox.FormattingEnabled = true;
            this.LanguageSelectBox.Location = new System.Drawing.Point(101, 3);
            this.LanguageSelectBox.Name = "LanguageSelectBox";
            this.LanguageSelectBox.Size = new System.Drawing.Size(131, 21);
            this.LanguageSelectBox.TabIndex = 0;
            this.LanguageSelectBox.SelectedIndexChanged += new System.EventHandler(this.LanguageSelectBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Default Language";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // LocalisationSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LanguageSelectBox);
            this.Name = "LocalisationSettings";
            this.Size = new System.Drawing.Size(248, 39);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox LanguageSelectBox;
        private System.Windows.Forms.Label label1;
    }
}
