/*
 * The wizard's last page. When shown, it creates the folder of ObjectManager's master localisation
 * path and writes the document held in the parent wizard's MasterDocument. Its text box then shows
 * a localised success phrase and the path, or a failure phrase, the path and the exception
 * message. It reaches the document and phrases by casting ParentForm to the wizard form. Hiding
 * the page does nothing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Home.Core;
using Home.Object;

namespace LocalisationWizard
{
    /// <summary>
    /// Last wizard page: writes the master document the object list built to
    /// Build/Localisation/object_master.xml and says where, or why it could not.
    /// </summary>
    public class WizardWriteMaster : UserControl, IWizardControl
    {
        private TextBox ResultTextBox;

        public WizardWriteMaster()
        {
            InitializeComponent();
        }

        #region Event Handlers

        //
        // raised when the wizard panel is shown
        //
        public void OnShow()
        {
            // ParentForm is null, or of another type, when the page is not hosted in the wizard,
            // and then nothing is written.
            LocalisationWizardForm parentForm = this.ParentForm as LocalisationWizardForm;
            if (parentForm == null)
            {
                MessageBox.Show("Error getting parent form");
                return;
            }

            string language = Config.Instance.CurrentCulture.Name;
            string path = ObjectManager.MasterLocalisationUri.LocalPath;

            // the back button leads to the object list, which builds the document again
            try
            {
                // Creating a folder that already exists does nothing, so writing again after Back
                // and Next works.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Any exception from here, including a null MasterDocument, is caught below and
                // shown as the failure text.
                parentForm.MasterDocument.Write();
                ResultTextBox.Text = string.Format("{0}{1}{2}",
                    parentForm.ApplicationLocalisation.GetPhrase("Master Written", language, "en-US"), Environment.NewLine, path);
            }
            catch (Exception e)
            {
                // The {1} slot is used twice, so the phrase, the path and the error message each
                // sit on their own line.
                ResultTextBox.Text = string.Format("{0}{1}{2}{1}{3}",
                    parentForm.ApplicationLocalisation.GetPhrase("Master Not Written", language, "en-US"), Environment.NewLine, path, e.Message);
            }
        }

        //
        // raised when the panel is hidden
        //
        public void OnHide()
        {
        }

        #endregion Event Handlers

        private void InitializeComponent()
        {
            this.ResultTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ResultTextBox
            // 
            this.ResultTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.ResultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ResultTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultTextBox.Font = new System.Drawing.Font("Verdana", 10F);
            this.ResultTextBox.Multiline = true;
            this.ResultTextBox.Name = "ResultTextBox";
            this.ResultTextBox.ReadOnly = true;
            // 
            // WizardWriteMaster
            // 
            this.Controls.Add(this.ResultTextBox);
            this.Name = "WizardWriteMaster";
            this.Size = new System.Drawing.Size(681, 415);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
