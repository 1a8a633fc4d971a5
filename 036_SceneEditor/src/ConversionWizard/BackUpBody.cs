using System.Windows.Forms;
using Home.Editors.Wizard;

namespace SceneEditor.ConversionWizard
{
    /// <summary>
    /// Body that asks whether the scene file is backed up before it is converted.
    /// </summary>
    public class BackUpBody : WizardBody
    {
        public BackUpBody()
        {
            m_backUpCheckBox = new CheckBox();
            m_backUpCheckBox.Text = "Back up the scene file before converting it";
            m_backUpCheckBox.Checked = true;
            m_backUpCheckBox.AutoSize = true;
            m_backUpCheckBox.Location = new System.Drawing.Point(12, 12);
            Controls.Add(m_backUpCheckBox);
        }

        /// <summary>
        /// True when the scene file is to be backed up.
        /// </summary>
        public bool BackUp
        {
            get { return m_backUpCheckBox.Checked; }
        }

        private CheckBox m_backUpCheckBox;
    }
}
