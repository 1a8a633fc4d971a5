/*
 * A wizard page that shows one borderless, read-only multiline text box, which tells the user that
 * the next step commits the repertoire component to the object. It holds no state and takes no
 * input.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Belravel.Atf;
using Home.Object;
using Home.Editors.Wizard;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentCommit
{
    public class ComponentCommitWizardBody : WizardBody
    {
        public ComponentCommitWizardBody()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Perform cleaning operation on the window before destroying the class instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.m_commitBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();

            // m_commitBox
            m_commitBox.BorderStyle = BorderStyle.None;
            m_commitBox.Location = new System.Drawing.Point(17, 18);
            m_commitBox.Multiline = true;
            m_commitBox.Name = "m_commitBox";
            m_commitBox.ReadOnly = true;
            m_commitBox.Size = new System.Drawing.Size(366, 130);
            m_commitBox.TabIndex = 1;
            m_commitBox.Text = "Selecting next will commit the Repertoire component to your object.";

            // ComponentCommitWizardBody
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_commitBox);
            this.Name = "ComponentCommitWizardBody";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Fields
        /// <summary>
        /// Stays null because InitializeComponent creates no container-managed components, so
        /// Dispose only reaches the base call.
        /// </summary>
        private IContainer components = null;
        private System.Windows.Forms.TextBox m_commitBox;
        #endregion
    }
}
