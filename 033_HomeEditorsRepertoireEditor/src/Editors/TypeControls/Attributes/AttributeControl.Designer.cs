namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes
{
    partial class AttributeControl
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
            this.m_attributeGroupBox = new System.Windows.Forms.GroupBox();
            this.m_controlPanel = new System.Windows.Forms.Panel();
            this.m_typeLabel = new System.Windows.Forms.Label();
            this.m_typeCombo = new System.Windows.Forms.ComboBox();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_nameTextBox = new System.Windows.Forms.TextBox();
            this.m_attributeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_attributeGroupBox
            // 
            this.m_attributeGroupBox.Controls.Add(this.m_controlPanel);
            this.m_attributeGroupBox.Controls.Add(this.m_typeLabel);
            this.m_attributeGroupBox.Controls.Add(this.m_typeCombo);
            this.m_attributeGroupBox.Controls.Add(this.m_nameLabel);
            this.m_attributeGroupBox.Controls.Add(this.m_nameTextBox);
            this.m_attributeGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_attributeGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_attributeGroupBox.Name = "m_attributeGroupBox";
            this.m_attributeGroupBox.Size = new System.Drawing.Size(625, 84);
            this.m_attributeGroupBox.TabIndex = 0;
            this.m_attributeGroupBox.TabStop = false;
            this.m_attributeGroupBox.Text = "Attribute";
            // 
            // m_controlPanel
            // 
            this.m_controlPanel.Location = new System.Drawing.Point(410, 16);
            this.m_controlPanel.Name = "m_controlPanel";
            this.m_controlPanel.Size = new System.Drawing.Size(209, 59);
            this.m_controlPanel.TabIndex = 4;
            // 
            // m_typeLabel
            // 
            this.m_typeLabel.AutoSize = true;
            this.m_typeLabel.Location = new System.Drawing.Point(206, 38);
            this.m_typeLabel.Name = "m_typeLabel";
            this.m_typeLabel.Size = new System.Drawing.Size(31, 13);
            this.m_typeLabel.TabIndex = 3;
            this.m_typeLabel.Text = "Type";
            // 
            // m_typeCombo
            // 
            this.m_typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_typeCombo.FormattingEnabled = true;
            this.m_typeCombo.Items.AddRange(new object[] {
            "integer",
            "number",
            "string",
            "boolean"});
            this.m_typeCombo.Location = new System.Drawing.Point(243, 35);
            this.m_typeCombo.Name = "m_typeCombo";
            this.m_typeCombo.Size = new System.Drawing.Size(151, 21);
            this.m_typeCombo.TabIndex = 2;
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new System.Drawing.Point(10, 38);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(35, 13);
            this.m_nameLabel.TabIndex = 1;
            this.m_nameLabel.Text = "Name";
            // 
            // m_nameTextBox
            // 
            this.m_nameTextBox.Location = new System.Drawing.Point(47, 35);
            this.m_nameTextBox.Name = "m_nameTextBox";
            this.m_nameTextBox.Size = new System.Drawing.Size(151, 20);
            this.m_nameTextBox.TabIndex = 0;
            // 
            // AttributeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_attributeGroupBox);
            this.Name = "AttributeControl";
            this.Size = new System.Drawing.Size(625, 84);
            this.m_attributeGroupBox.ResumeLayout(false);
            this.m_attributeGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_attributeGroupBox;
        private System.Windows.Forms.Label m_nameLabel;
        private System.Windows.Forms.TextBox m_nameTextBox;
        private System.Windows.Forms.Label m_typeLabel;
        private System.Windows.Forms.ComboBox m_typeCombo;
        private System.Windows.Forms.Panel m_controlPanel;
    }
}
