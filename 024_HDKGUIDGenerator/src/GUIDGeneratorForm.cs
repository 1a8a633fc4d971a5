using System;
using System.Drawing;
using System.Windows.Forms;

namespace HDKGUIDGenerator
{
	/// <summary>
	/// Shows the client UID held in the project's build folder and generates a new one on request.
	/// The UIDManager reads and writes the file.
	/// </summary>
	public class GUIDGeneratorForm : Form
	{
		private UIDManager m_uidManager;
		private Label m_pathLabel;
		private Label m_statusLabel;
		private TextBox m_uidTextBox;
		private Button m_generateButton;
		private Button m_closeButton;

		public GUIDGeneratorForm(UIDManager uidManager)
		{
			m_uidManager = uidManager;
			InitializeComponent();
			ShowExistingUID();
		}

		private void InitializeComponent()
		{
			m_pathLabel = new Label();
			m_pathLabel.Location = new Point(12, 12);
			m_pathLabel.Size = new Size(440, 20);
			m_pathLabel.Text = "Client UID file: " + m_uidManager.UIDPath;

			m_uidTextBox = new TextBox();
			m_uidTextBox.Location = new Point(12, 38);
			m_uidTextBox.Size = new Size(440, 20);
			m_uidTextBox.ReadOnly = true;
			m_uidTextBox.Font = new Font(FontFamily.GenericMonospace, 10f);

			m_statusLabel = new Label();
			m_statusLabel.Location = new Point(12, 68);
			m_statusLabel.Size = new Size(440, 20);

			m_generateButton = new Button();
			m_generateButton.Location = new Point(246, 96);
			m_generateButton.Size = new Size(120, 26);
			m_generateButton.Text = "Generate New UID";
			m_generateButton.Click += new EventHandler(OnGenerateClick);

			m_closeButton = new Button();
			m_closeButton.Location = new Point(372, 96);
			m_closeButton.Size = new Size(80, 26);
			m_closeButton.Text = "Close";
			m_closeButton.DialogResult = DialogResult.Cancel;
			m_closeButton.Click += new EventHandler(OnCloseClick);

			Text = "HDK GUID Generator";
			ClientSize = new Size(464, 134);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			CancelButton = m_closeButton;
			Controls.AddRange(new Control[] { m_pathLabel, m_uidTextBox, m_statusLabel, m_generateButton, m_closeButton });
		}

		/// <summary>
		/// An empty UID means there is no file yet; null means the file could not be read.
		/// </summary>
		private void ShowExistingUID()
		{
			string uid = m_uidManager.ExistingUID;
			m_uidTextBox.Text = uid == null ? "" : uid.ToUpper();

			if (uid == null)
			{
				m_statusLabel.Text = "The client UID file could not be read.";
			}
			else if (uid.Length == 0)
			{
				m_statusLabel.Text = "There is no client UID yet.";
			}
			else
			{
				m_statusLabel.Text = "Current client UID.";
			}
		}

		private void OnGenerateClick(object sender, EventArgs e)
		{
			if (!m_uidManager.GenerateNewGuid())
			{
				MessageBox.Show(this, "Could not write " + m_uidManager.UIDPath, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			ShowExistingUID();
			m_statusLabel.Text = "New client UID saved.";
		}

		/// <summary>
		/// The form runs as the main window, not as a dialog, so the DialogResult alone does not close it.
		/// </summary>
		private void OnCloseClick(object sender, EventArgs e)
		{
			Close();
		}
	}
}
