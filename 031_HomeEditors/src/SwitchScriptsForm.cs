/*
 * Dialog that lets the user choose source or compiled lua scripts and writes the choice straight
 * into the SwitchScriptsOptions object passed to the constructor, so the caller reads the result
 * from that object after the dialog closes with OK. Cancel closes it with DialogResult.Cancel
 * through the designer settings.
 */
using System;
using System.Windows.Forms;

namespace Home.Editors
{
    public partial class SwitchScriptsForm : System.Windows.Forms.Form
    {
        #region Form Data

        private SwitchScriptsOptions m_switchScriptsOptions;
        
        #endregion

        #region Constructors

        public SwitchScriptsForm(SwitchScriptsOptions switchScriptOptions)
        {

            this.InitializeComponent();
            m_switchScriptsOptions = switchScriptOptions;
        }
        #endregion

        #region Private Event Handlers


        private void radioButtonCompiled_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons raise CheckedChanged when the selection moves, so each handler
            // acts only for the button that became checked.
            if (radioButtonCompiled.Checked == true)
            {
                m_switchScriptsOptions.ScriptFormatToSwitchTo = SwitchScriptsOptions.ScriptFormat.Compiled;
            }        
        }

        private void radioButtonSource_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSource.Checked == true)
            {
                m_switchScriptsOptions.ScriptFormatToSwitchTo = SwitchScriptsOptions.ScriptFormat.Source;
            }        
        }

        /// <summary>
        /// Send DialogResult.OK and close the form
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        #endregion
    }
}
