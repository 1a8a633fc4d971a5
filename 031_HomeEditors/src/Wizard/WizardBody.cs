using System.Windows.Forms;
using System.ComponentModel;

namespace Home.Editors.Wizard
{
    /// <summary>
    /// Base page that a wizard step supplies through Body. AutoSize lets it grow to fit the
    /// controls a derived page adds.
    /// </summary>
    public class WizardBody : UserControl
    {
        private IContainer components;

        public WizardBody()
        {
            InitializeComponent();
        }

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
            this.SuspendLayout();
            // 
            // WizardBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Name = "WizardBody";
            this.Size = new System.Drawing.Size(309, 280);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
