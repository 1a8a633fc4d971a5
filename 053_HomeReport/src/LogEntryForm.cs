/*
 * A dialog that shows one log entry. A category icon and label sit at the top, above three
 * read-only, scrolling text boxes for message, cause and details. The caller fills it by setting
 * ErrorCategory, Message, Cause and Details. Setting ErrorCategory also picks the icon and the
 * label text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HomeReport
{
    /// <summary>
    /// Shows one log entry in full.
    /// </summary>
    public class LogEntryForm : Form
    {
        private PictureBox m_icon = new PictureBox();
        private Label m_category = new Label();
        private TextBox m_message = new TextBox();
        private TextBox m_cause = new TextBox();
        private TextBox m_details = new TextBox();
        /// <summary>
        /// Keeps the enum value itself, so the getter returns it rather than the shortened label
        /// text.
        /// </summary>
        private HomeReportForm.ErrorCategory m_errorCategory;

        public LogEntryForm()
        {
            Text = "Log Entry";
            ClientSize = new Size(480, 330);
            StartPosition = FormStartPosition.CenterParent;
            m_icon.SetBounds(8, 8, 32, 32);
            m_category.SetBounds(48, 16, 420, 20);
            // The rows stack without overlap: message 48 to 128, cause 136 to 176, details 184 to
            // 284, and the Close button starts at 296.
            AddField("Message:", m_message, 48, 80);
            AddField("Cause:", m_cause, 136, 40);
            AddField("Details:", m_details, 184, 100);
            Button close = new Button();
            close.Text = "Close";
            close.DialogResult = DialogResult.OK;
            close.SetBounds(396, 296, 76, 26);
            // Escape clicks Close, and because its DialogResult is OK, a ShowDialog call returns
            // OK either way.
            CancelButton = close;
            Controls.Add(m_icon);
            Controls.Add(m_category);
            Controls.Add(close);
        }

        /// <summary>
        /// Puts the caption at x=8 and the box at x=76, 396 wide, so the box ends at 472, lined up
        /// with the Close button's right edge (396+76). The label sits 2 pixels lower so its text
        /// lines up with the box's first line.
        /// </summary>
        private void AddField(string caption, TextBox box, int top, int height)
        {
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(8, top + 2, 64, 20);
            box.Multiline = true;
            box.ReadOnly = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.SetBounds(76, top, 396, height);
            Controls.Add(label);
            Controls.Add(box);
        }

        public HomeReportForm.ErrorCategory ErrorCategory
        {
            get { return m_errorCategory; }
            set
            {
                m_errorCategory = value;
                // kError reads "Error", as in Copy
                m_category.Text = value.ToString().Substring(1);
                // Any category other than kError and kWarning gets the Information icon.
                Icon icon = value == HomeReportForm.ErrorCategory.kError ? SystemIcons.Error
                    : value == HomeReportForm.ErrorCategory.kWarning ? SystemIcons.Warning : SystemIcons.Information;
                // The PictureBox takes an Image, so the system icon is converted to a bitmap.
                m_icon.Image = icon.ToBitmap();
            }
        }

        public string Message
        {
            get { return m_message.Text; }
            set { m_message.Text = value; }
        }

        public string Cause
        {
            get { return m_cause.Text; }
            set { m_cause.Text = value; }
        }

        public string Details
        {
            get { return m_details.Text; }
            set { m_details.Text = value; }
        }
    }
}
