/*
 * Dialog that lets the user turn Lua debugging on and pick a TestKit or DevKit target, returning
 * the choice through two read-only properties. The form keeps a working copy of each flag plus a
 * snapshot taken when it is set up. OK writes the controls into the working copy and sets
 * DialogResult, while Cancel restores the snapshot and closes. Because the form can be hidden and
 * shown again, the visibility handler and the activation handler together make SetupGui run once
 * per showing, reloading the controls from the current working values.
 */
using System;
using System.Windows.Forms;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Internal form for configuring debug run settings.
    /// </summary>
    public partial class LaunchOptionsForm : Form
    {
        /// <summary>
        /// Snapshot taken in the constructor and again by SetupGui. Cancel copies these back so the
        /// properties report what they held when the form was opened.
        /// </summary>
        private bool m_enableLuaDebuggingOriginal;
        private bool m_runOnTestkitOriginal;

        private bool m_enableLuaDebugging;
        private bool m_runOnTestkit;

        /// <summary>
        /// True once SetupGui has run for the current showing. It is cleared when the form is
        /// hidden, so the next activation sets the controls up again.
        /// </summary>
        private bool m_guiSetUp;

        /// <summary>
        /// Gets the enable-Lua-debugging flag.
        /// </summary>
        public bool EnableLuaDebugging { get { return m_enableLuaDebugging; } }

        /// <summary>
        /// Gets the run-on-testkit flag.
        /// </summary>
        public bool RunOnTestkit { get { return m_runOnTestkit; } }

        public LaunchOptionsForm(
            bool enableLuaDebugging, 
            bool runOnTestkit)
        {
            InitializeComponent();

            this.VisibleChanged += (s, args) => { if (!Visible) m_guiSetUp = false; };

            m_enableLuaDebugging = enableLuaDebugging;
            m_runOnTestkit = runOnTestkit;

            m_enableLuaDebuggingOriginal = enableLuaDebugging;
            m_runOnTestkitOriginal = m_runOnTestkit;

            // Setting Checked raises CheckedChanged only when the value changes. So with Lua
            // debugging on, the radio buttons become enabled here; with it off, they stay disabled
            // as the designer left them.
            checkBoxLua.Checked = m_enableLuaDebugging;

            if(m_runOnTestkit)
            {
                radioButtonTest.Checked = true;
            }
            else
            {
                radioButtonDev.Checked = true;
            }

            // Localisation Stuff
            this.Text = ApplicationLocalisation.Instance.GetPhrase("LaunchOptions");
            groupBox1.Text = ApplicationLocalisation.Instance.GetPhrase("LaunchOptionsDebugging");
            checkBoxLua.Text = ApplicationLocalisation.Instance.GetPhrase("EnableLuaDebugging");
            radioButtonDev.Text = ApplicationLocalisation.Instance.GetPhrase("DevKit");
            radioButtonTest.Text = ApplicationLocalisation.Instance.GetPhrase("TestKit");
            buttonOK.Text = ApplicationLocalisation.Instance.GetPhrase("OK");
            buttonCancel.Text = ApplicationLocalisation.Instance.GetPhrase("Cancel");
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            m_enableLuaDebugging = m_enableLuaDebuggingOriginal;
            m_runOnTestkit = m_runOnTestkitOriginal;

            this.Close();
        }

        private void checkBoxLua_CheckedChanged(object sender, EventArgs e)
        {
            radioButtonDev.Enabled = checkBoxLua.Checked;
            radioButtonTest.Enabled = checkBoxLua.Checked;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            m_enableLuaDebugging = checkBoxLua.Checked;
            // Both radio buttons sit in one group box and one of them is always set checked, so
            // the TestKit button alone records the choice.
            m_runOnTestkit = radioButtonTest.Checked;

            // Setting DialogResult on a form shown with ShowDialog closes it. The fields are
            // written first, so callers reading the properties afterwards see the new values.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Populates GUI elements with data.
        /// </summary>
        public void SetupGui()
        {
            // Called on the first activation after the form is shown, so the controls are
            // reloaded from the stored values each time the form opens.
            m_enableLuaDebuggingOriginal = m_enableLuaDebugging;
            m_runOnTestkitOriginal = m_runOnTestkit;

            checkBoxLua.Checked = m_enableLuaDebugging;

            if (m_runOnTestkit)
            {
                radioButtonTest.Checked = true;
            }
            else
            {
                radioButtonDev.Checked = true;
            }
        }

        private void LaunchOptionsForm_Activated(object sender, EventArgs e)
        {
            if (m_guiSetUp)
            {
                return;
            }
            m_guiSetUp = true;
            SetupGui();
        }
    }
}
