/*
 * Builds a fixed-size modal dialog in code with three stacked labels (the title in bold, the
 * product, and the version with a prefix) and one OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Home.Editors.AboutBox
{
	/// <summary>
	/// The Help > About dialog of the tools: the tool's title, the product it belongs to and the
	/// LANVALIO version.
	/// </summary>
	public class AboutBox : Form
	{
		private Label m_titleLabel;
		private Label m_productLabel;
		private Label m_versionLabel;
		private Button m_okButton;

		public AboutBox(string title, string product, string version)
		{
			this.Text = "About " + title;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(320, 130);

			m_titleLabel = new Label();
			m_titleLabel.Text = title;
			// The bold font is derived from the form's own font, so it keeps the form's family and
			// size.
			m_titleLabel.Font = new Font(this.Font, FontStyle.Bold);
			m_titleLabel.SetBounds(12, 12, 296, 20);

			m_productLabel = new Label();
			m_productLabel.Text = product;
			m_productLabel.SetBounds(12, 36, 296, 20);

			m_versionLabel = new Label();
			m_versionLabel.Text = "LANVALIO Version: " + version;
			m_versionLabel.SetBounds(12, 60, 296, 20);

			m_okButton = new Button();
			m_okButton.Text = "OK";
			m_okButton.DialogResult = DialogResult.OK;
			m_okButton.SetBounds(233, 95, 75, 23);

			this.Controls.AddRange(new Control[] { m_titleLabel, m_productLabel, m_versionLabel, m_okButton });
			this.AcceptButton = m_okButton;
			// The OK button is both the accept and the cancel button, so Enter and Escape each
			// close the dialog with DialogResult.OK.
			this.CancelButton = m_okButton;
		}
	}
}
