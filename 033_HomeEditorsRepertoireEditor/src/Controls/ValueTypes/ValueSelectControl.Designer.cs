namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    partial class ValueSelectControl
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
            this.m_valueSelectGroupBox = new System.Windows.Forms.GroupBox();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_typeLabel = new System.Windows.Forms.Label();
            this.m_valueTypeComboBox = new System.Windows.Forms.ComboBox();
            this.m_valueSelectGroupBox.SuspendLayout();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_valueSelectGroupBox
            // 
            this.m_valueSelectGroupBox.AutoSize = true;
            this.m_valueSelectGroupBox.Controls.Add(this.m_splitContainer);
            this.m_valueSelectGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueSelectGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_valueSelectGroupBox.Name = "m_valueSelectGroupBox";
            this.m_valueSelectGroupBox.Size = new System.Drawing.Size(200, 225);
            this.m_valueSelectGroupBox.TabIndex = 0;
            this.m_valueSelectGroupBox.TabStop = false;
            this.m_valueSelectGroupBox.Text = "TypeSelect";
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.m_splitContainer.IsSplitterFixed = true;
            this.m_splitContainer.Location = new System.Drawing.Point(3, 16);
            this.m_splitContainer.Name = "m_splitContainer";
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_typeLabel);
            this.m_splitContainer.Panel1.Controls.Add(this.m_valueTypeComboBox);
            this.m_splitContainer.Size = new System.Drawing.Size(194, 206);
            this.m_splitContainer.SplitterDistance = 25;
            this.m_splitContainer.TabIndex = 4;
            // 
            // m_typeLabel
            // 
            this.m_typeLabel.AutoSize = true;
            this.m_typeLabel.Location = new System.Drawing.Point(2, 3);
            this.m_typeLabel.Name = "m_typeLabel";
            this.m_typeLabel.Size = new System.Drawing.Size(31, 13);
            this.m_typeLabel.TabIndex = 5;
            this.m_typeLabel.Text = "Type";
            // 
            // m_valueTypeComboBox
            // 
            this.m_valueTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_valueTypeComboBox.FormattingEnabled = true;
            this.m_valueTypeComboBox.Location = new System.Drawing.Point(34, 0);
            this.m_valueTypeComboBox.Name = "m_valueTypeComboBox";
            this.m_valueTypeComboBox.Size = new System.Drawing.Size(160, 21);
            this.m_valueTypeComboBox.TabIndex = 4;
            this.m_valueTypeComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValueTypeComboBoxKeyDown);
            // 
            // ValueSelectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueSelectGroupBox);
            this.Name = "ValueSelectControl";
            this.Size = new System.Drawing.Size(200, 225);
            this.m_valueSelectGroupBox.ResumeLayout(false);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel1.PerformLayout();
            this.m_splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox m_valueSelectGroupBox;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.Label m_typeLabel;
        private System.Windows.Forms.ComboBox m_valueTypeComboBox;
    }
}
