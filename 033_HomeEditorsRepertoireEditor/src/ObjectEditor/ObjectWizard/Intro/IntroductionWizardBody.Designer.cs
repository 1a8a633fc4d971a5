namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.Intro
{
    partial class IntroductionWizardBody
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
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
            this.m_introBox = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_introBox
            // 
            this.m_introBox.AutoSize = true;
            this.m_introBox.Location = new System.Drawing.Point(18, 16);
            this.m_introBox.MaximumSize = new System.Drawing.Size(366, 130);
            this.m_introBox.Name = "m_introBox";
            this.m_introBox.Size = new System.Drawing.Size(337, 26);
            this.m_introBox.TabIndex = 1;
            this.m_introBox.Text = "The object you have selected does not currently contain a Repertoire component.";
            // 
            // IntroductionWizardBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_introBox);
            this.Name = "IntroductionWizardBody";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_introBox;
    }
}
