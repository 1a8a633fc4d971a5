namespace Home.Editors.RepertoireEditor.Controls
{
    partial class RepertoireEventControl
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
            this.m_nameCombo = new System.Windows.Forms.ComboBox();
            this.m_valueCombo = new System.Windows.Forms.ComboBox();
            this.m_eventGroup = new System.Windows.Forms.GroupBox();
            this.m_valueLabel = new System.Windows.Forms.Label();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_eventGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_nameCombo
            // 
            this.m_nameCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_nameCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_nameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_nameCombo.FormattingEnabled = true;
            this.m_nameCombo.Location = new System.Drawing.Point(8, 31);
            this.m_nameCombo.Name = "m_nameCombo";
            this.m_nameCombo.Size = new System.Drawing.Size(198, 21);
            this.m_nameCombo.TabIndex = 0;
            this.m_nameCombo.SelectedValueChanged += new System.EventHandler(this.m_nameCombo_SelectedValueChanged);
            // 
            // m_valueCombo
            // 
            this.m_valueCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_valueCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_valueCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_valueCombo.FormattingEnabled = true;
            this.m_valueCombo.Location = new System.Drawing.Point(8, 76);
            this.m_valueCombo.Name = "m_valueCombo";
            this.m_valueCombo.Size = new System.Drawing.Size(198, 21);
            this.m_valueCombo.TabIndex = 1;
            this.m_valueCombo.DropDownClosed += new System.EventHandler(this.m_valueCombo_DropDownClosed);
            // 
            // m_eventGroup
            // 
            this.m_eventGroup.Controls.Add(this.m_valueCombo);
            this.m_eventGroup.Controls.Add(this.m_valueLabel);
            this.m_eventGroup.Controls.Add(this.m_nameCombo);
            this.m_eventGroup.Controls.Add(this.m_nameLabel);
            this.m_eventGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_eventGroup.Location = new System.Drawing.Point(0, 0);
            this.m_eventGroup.Name = "m_eventGroup";
            this.m_eventGroup.Size = new System.Drawing.Size(215, 107);
            this.m_eventGroup.TabIndex = 2;
            this.m_eventGroup.TabStop = false;
            this.m_eventGroup.Text = "Event";
            // 
            // m_valueLabel
            // 
            this.m_valueLabel.AutoSize = true;
            this.m_valueLabel.Location = new System.Drawing.Point(7, 60);
            this.m_valueLabel.Name = "m_valueLabel";
            this.m_valueLabel.Size = new System.Drawing.Size(34, 13);
            this.m_valueLabel.TabIndex = 1;
            this.m_valueLabel.Text = "Value";
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new System.Drawing.Point(7, 15);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
            this.m_nameLabel.TabIndex = 0;
            this.m_nameLabel.Text = "Name";
            // 
            // RepertoireEventControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_eventGroup);
            this.Name = "RepertoireEventControl";
            this.Size = new System.Drawing.Size(215, 107);
            this.m_eventGroup.ResumeLayout(false);
            this.m_eventGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox m_nameCombo;
        private System.Windows.Forms.ComboBox m_valueCombo;
        private System.Windows.Forms.GroupBox m_eventGroup;
        private System.Windows.Forms.Label m_valueLabel;
        private System.Windows.Forms.Label m_nameLabel;
    }
}
