/*
 * Lays out a wizard window in code, with a scrollable body panel above a strip of buttons.
 * Previous and Next clicks are raised again as PreviousButtonClick and NextButtonClick, with the
 * form as sender. Whoever handles those events changes the page through SetBody and sets the
 * buttons through PreviousEnabled, NextEnabled and NextButtonText. Cancel has no handler: its
 * DialogResult ends ShowDialog with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Home.Editors.Wizard
{
    /// <summary>
    /// The wizard form that WizardFramework drives: a body area showing the current step's
    /// WizardBody above Previous, Next and Cancel buttons. The form only raises the button
    /// events; the framework decides where they lead.
    /// </summary>
    public class WizardTemplate : Form
    {
        /// <summary>
        /// The events pass this form as sender, not the button that was clicked.
        /// </summary>
        public delegate void OnButtonClick(object sender, EventArgs e);

        public event OnButtonClick NextButtonClick;
        public event OnButtonClick PreviousButtonClick;

        private Panel m_bodyPanel;
        private Panel m_buttonPanel;
        private Button m_previousButton;
        private Button m_nextButton;
        private Button m_cancelButton;

        public WizardTemplate()
        {
            this.Text = "Wizard";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(480, 360);
            this.MinimumSize = new Size(360, 240);

            m_previousButton = new Button();
            m_previousButton.Text = "< Previous";
            // The x positions come from the starting client width: 480 − 255 = 225, 480 − 170 =
            // 310 and 480 − 85 = 395. Each button is 75 wide, with 10 pixels between them.
            m_previousButton.SetBounds(this.ClientSize.Width - 255, 8, 75, 23);
            m_previousButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_previousButton.Click += new EventHandler(previousButton_Click);

            m_nextButton = new Button();
            m_nextButton.Text = "Next >";
            m_nextButton.SetBounds(this.ClientSize.Width - 170, 8, 75, 23);
            m_nextButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_nextButton.Click += new EventHandler(nextButton_Click);

            m_cancelButton = new Button();
            m_cancelButton.Text = "Cancel";
            m_cancelButton.SetBounds(this.ClientSize.Width - 85, 8, 75, 23);
            m_cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // No event is raised for Cancel. Its DialogResult, together with CancelButton, makes
            // both the button and Escape end ShowDialog with Cancel, without telling the
            // framework.
            m_cancelButton.DialogResult = DialogResult.Cancel;

            m_buttonPanel = new Panel();
            m_buttonPanel.Dock = DockStyle.Bottom;
            m_buttonPanel.Height = 40;
            m_buttonPanel.Controls.AddRange(new Control[] { m_previousButton, m_nextButton, m_cancelButton });

            m_bodyPanel = new Panel();
            m_bodyPanel.Dock = DockStyle.Fill;
            m_bodyPanel.AutoScroll = true;

            // The Bottom panel is added last, so it is docked first, and the Fill panel takes only
            // the space above it. If the order were swapped, the body would run under the buttons.
            this.Controls.Add(m_bodyPanel);
            this.Controls.Add(m_buttonPanel);
            this.CancelButton = m_cancelButton;
        }

        /// <summary>
        /// Shows the step's page in the body area in place of the previous one; null leaves it empty.
        /// </summary>
        public void SetBody(WizardBody body)
        {
            // Clear takes the earlier page out without disposing it, so that page can be shown
            // again when the user goes back.
            m_bodyPanel.Controls.Clear();
            if (body != null)
            {
                // Fill stretches the page over the whole body area, which scrolls if the page asks
                // for a larger minimum size.
                body.Dock = DockStyle.Fill;
                m_bodyPanel.Controls.Add(body);
            }
        }

        public bool PreviousEnabled
        {
            get { return m_previousButton.Enabled; }
            set { m_previousButton.Enabled = value; }
        }

        public bool NextEnabled
        {
            get { return m_nextButton.Enabled; }
            set { m_nextButton.Enabled = value; }
        }

        public string NextButtonText
        {
            get { return m_nextButton.Text; }
            set { m_nextButton.Text = value; }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            // With no subscriber, a click on Next does nothing.
            if (NextButtonClick != null)
            {
                NextButtonClick(this, e);
            }
        }

        private void previousButton_Click(object sender, EventArgs e)
        {
            if (PreviousButtonClick != null)
            {
                PreviousButtonClick(this, e);
            }
        }
    }
}
