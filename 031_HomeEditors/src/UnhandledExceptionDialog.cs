/*
 * Builds a fixed-layout dialog in code: a question label, a read-only scrolling text box for the
 * exception text, and Yes and No buttons. The buttons' DialogResult values close the dialog and
 * give the caller of ShowDialog the answer.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Home.Editors
{
	/// <summary>
	/// Shown for an exception nobody handled: the caller puts the exception text in
	/// ExceptionTextBox. Yes carries on running; No tells the caller to end the application.
	/// </summary>
	public class UnhandledExceptionDialog : Form
	{
		private Label m_questionLabel;
		private TextBox m_exceptionTextBox;
		private Button m_yesButton;
		private Button m_noButton;

		public UnhandledExceptionDialog()
		{
			this.Text = "Unhandled Exception";
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(480, 280);
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;

			m_questionLabel = new Label();
			m_questionLabel.Text = "An unexpected error has occurred. Do you want to continue running the application?";
			m_questionLabel.SetBounds(12, 9, 456, 30);
			m_questionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			m_exceptionTextBox = new TextBox();
			m_exceptionTextBox.Multiline = true;
			m_exceptionTextBox.ReadOnly = true;
			// With word wrap off and both scroll bars shown, long lines of exception text stay
			// whole and can be scrolled sideways.
			m_exceptionTextBox.ScrollBars = ScrollBars.Both;
			m_exceptionTextBox.WordWrap = false;
			m_exceptionTextBox.SetBounds(12, 42, 456, 190);
			m_exceptionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			m_yesButton = new Button();
			m_yesButton.Text = "Yes";
			m_yesButton.DialogResult = DialogResult.Yes;
			m_yesButton.SetBounds(312, 245, 75, 23);
			// Both buttons are anchored bottom-right and stay in the lower corner on resize. The
			// text box is anchored on all four sides, so it grows instead.
			m_yesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			m_noButton = new Button();
			m_noButton.Text = "No";
			m_noButton.DialogResult = DialogResult.No;
			m_noButton.SetBounds(393, 245, 75, 23);
			m_noButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			this.Controls.AddRange(new Control[] { m_questionLabel, m_exceptionTextBox, m_yesButton, m_noButton });
			// Enter answers Yes. No CancelButton is set, so Escape does not choose No.
			this.AcceptButton = m_yesButton;
		}

		/// <summary>
		/// The text box itself is exposed, not just its text, so the caller fills it in.
		/// </summary>
		public TextBox ExceptionTextBox
		{
			get { return m_exceptionTextBox; }
		}
	}
}
