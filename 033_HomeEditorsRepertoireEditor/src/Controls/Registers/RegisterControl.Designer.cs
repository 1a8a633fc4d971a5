namespace Home.Editors.RepertoireEditor.Controls.Registers
{
    partial class RegisterControl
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
            this.m_registerGroup = new System.Windows.Forms.GroupBox();
            this.m_nameCombo = new System.Windows.Forms.ComboBox();
            this.m_registerGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_registerGroup
            // 
            this.m_registerGroup.Controls.Add(this.m_nameCombo);
            this.m_registerGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_registerGroup.Location = new System.Drawing.Point(0, 0);
            this.m_registerGroup.Name = "m_registerGroup";
            this.m_registerGroup.Size = new System.Drawing.Size(200, 57);
            this.m_registerGroup.TabIndex = 3;
            this.m_registerGroup.TabStop = false;
            this.m_registerGroup.Text = "Register";
            // 
            // m_nameCombo
            // 
            this.m_nameCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_nameCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_nameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_nameCombo.FormattingEnabled = true;
            this.m_nameCombo.Location = new System.Drawing.Point(4, 21);
            this.m_nameCombo.Name = "m_nameCombo";
            this.m_nameCombo.Size = new System.Drawing.Size(194, 21);
            this.m_nameCombo.TabIndex = 0;
            this.m_nameCombo.SelectedIndexChanged += new System.EventHandler(this.RegisterNameIndexChanged);
            // 
            // RegisterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_registerGroup);
            this.Name = "RegisterControl";
            this.Size = new System.Drawing.Size(200, 57);
            this.m_registerGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_registerGroup;
        private System.Windows.Forms.ComboBox m_nameCombo;
    }
}
