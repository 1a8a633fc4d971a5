using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace LanvalioDiagnosticsDialog.Requirements
{
	public partial class RequirementControl : UserControl
	{
		Uri m_helpUri;
		RequirementResult m_result;
		string m_name;

		public RequirementControl()
		{
			InitializeComponent();

			m_result = null;
		}

		/// <summary>
		/// Each call adds another OkChanged handler and overwrites the name and help link.
		/// </summary>
		public void Bind(Requirement requirement)
		{
			textBoxName.Text = requirement.Name;
			linkLabelHelp.Text = requirement.HelpName;
			m_helpUri = requirement.HelpUri;
			m_name = requirement.Name;
			requirement.OkChanged += new Requirement.OkChangedHandler(requirement_IsOkChanged);
		}

		/// <summary>
		/// A null result leaves the previous icon and message in place.
		/// </summary>
		void requirement_IsOkChanged(RequirementResult result)
		{
			if(result == null)
				return;

			m_result = result; 

			// Hidden first so that a later result without an InfoMessage removes the button left
			// by an earlier one.
			infoButton.Visible = false;

			resultPictureBox.Image = (m_result.Result ? Properties.Resources.tick : Properties.Resources.cross);
			if(!String.IsNullOrEmpty( m_result.InfoMessage )) 
			{
				infoButton.Visible = true;
			}
			if(!String.IsNullOrEmpty( result.AppendMessage ))
			{
				// Appends to the current label text, so every result with an AppendMessage adds
				// another line.
				textBoxName.Text = textBoxName.Text + "\n - " + result.AppendMessage;
			}
		}

		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Without a HelpUri, clicking the link does nothing.
			if(m_helpUri != null)
				OpenLinkInBrowser(m_helpUri.AbsoluteUri);
		}

		/// <summary>
		/// Start the default browser to launch the given url
		/// </summary>
		/// <param name="url">The url to launch</param>
		private static void OpenLinkInBrowser(string url)
		{
			try
			{
				// Hope that the default application associations are all set up
				// and launch process
				Process.Start(url);
			}
			catch (Win32Exception exception)
			{
				// Check for the specific exception that occurs when there is no
				// default application set to open a file with that extension
				if (exception.ErrorCode == -2147467259) 
				{
					MessageBox.Show(exception.Message);
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message);
			} 
		}

		private void warningButton_Click(object sender, EventArgs e)
		{
			// Also covers a click that arrives before any result has been received.
			if(m_result != null && !String.IsNullOrEmpty(m_result.InfoMessage))
			{
				MessageBox.Show(this, m_result.InfoMessage, m_name, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

	}
}
