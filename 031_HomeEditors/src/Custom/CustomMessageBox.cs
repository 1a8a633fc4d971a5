using System;
using System.Drawing;
using System.Windows.Forms;

namespace Home.Editors.Custom
{
	/// <summary>
	/// A message box whose buttons the caller adds: each button has its text, the result string
	/// that Result holds once it is pressed, and a control name.
	/// </summary>
	public class CustomMessageBox : Form
	{
		private Label m_messageLabel;
		private FlowLayoutPanel m_buttonPanel;
		private string m_result = "";

		public CustomMessageBox()
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(420, 120);

			m_messageLabel = new Label();
			m_messageLabel.Padding = new Padding(12);
			m_messageLabel.Dock = DockStyle.Fill;

			m_buttonPanel = new FlowLayoutPanel();
			m_buttonPanel.Height = 40;
			m_buttonPanel.FlowDirection = FlowDirection.RightToLeft;
			m_buttonPanel.Padding = new Padding(6);
			m_buttonPanel.Dock = DockStyle.Bottom;

			this.Controls.Add(m_messageLabel);
			this.Controls.Add(m_buttonPanel);
		}

		public string Caption
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		public string Message
		{
			get { return m_messageLabel.Text; }
			set { m_messageLabel.Text = value; }
		}

		/// <summary>
		/// The result string of the button pressed; empty when the box was closed without one.
		/// </summary>
		public string Result
		{
			get { return m_result; }
		}

		/// <summary>
		/// Buttons appear left to right in the order they are added.
		/// </summary>
		public void AddButton(string text, string result, string name)
		{
			Button button = new Button();
			button.Text = text;
			button.Name = name;
			button.AutoSize = true;
			button.Click += delegate(object sender, EventArgs e)
			{
				m_result = result;
				this.DialogResult = DialogResult.OK;
				this.Close();
			};
			m_buttonPanel.Controls.Add(button);
			m_buttonPanel.Controls.SetChildIndex(button, 0);
		}
	}
}
