/*
 * Shows a fixed-size prompt about a file, with the title as the caption, the description and path
 * in labels, and one button per Response that runs that Response's OnSelected and then closes the
 * form. Call one Initialise overload before showing it. The overloads differ only in whether the
 * apply-to-all checkbox is shown with custom text and whether an icon is added, and they all hand
 * off to SetupControls, which sizes the form around the buttons.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace Home.Editors
{
	public partial class FilePromptDialog : Form
	{
		public FilePromptDialog()
		{
			this.InitializeComponent();
		}

		public void Initialise(string title, string desc, string file, Response[] responses)
		{
			applyToAllCheckBox.Hide();
			this.SetupControls(title, desc, file, responses, null);
		}

		public void Initialise(string title, string desc, string file, Response[] responses, System.Drawing.Image icon)
		{
			applyToAllCheckBox.Hide();
			this.SetupControls(title, desc, file, responses, icon);
		}

		public void Initialise(string title, string desc, string file, Response[] responses, string checkBoxText)
		{
			applyToAllCheckBox.Show();
			applyToAllCheckBox.Text = checkBoxText;
			this.SetupControls(title, desc, file, responses, null);
		}

		public void Initialise(string title, string desc, string file, Response[] responses, string checkBoxText, System.Drawing.Image icon)
		{
			applyToAllCheckBox.Show();
			applyToAllCheckBox.Text = checkBoxText;
			this.SetupControls(title, desc, file, responses, icon);
		}

		/// <summary>
		/// Stays false when an overload without checkbox text was used, because the box is hidden
		/// and the designer leaves it unchecked.
		/// </summary>
		public bool ApplyToAll
		{
			get { return applyToAllCheckBox.Checked; }
		}

		void SetupIcon(Image icon)
		{
			PictureBox iiconPicturebox = new PictureBox();

			iiconPicturebox.Image = icon;

			iconPanel.Padding = new System.Windows.Forms.Padding(m_iconSpacing, m_iconSpacing, 0, 0);
			iconPanel.Controls.Add(iiconPicturebox);
			iiconPicturebox.Dock = System.Windows.Forms.DockStyle.Fill;

			// The panel spans the icon plus its left padding, and the form widens by the same
			// amount, so a 32-pixel icon widens both by 47.
			iconPanel.Width = icon.Width + iconPanel.Padding.Left;
			Width = Width + iconPanel.Width;
		}

		void SetupControls(string title, string desc, string file, Response[] responses, Image icon)
		{
			if (icon != null)
			{
				SetupIcon(icon);
			}		

			Text = title;
			descriptionLabel.Text = desc;
			fileLabel.Text = file;

			//set the width to the maximum required by the three parts
			// note that the filelabel and description do not have an
			// explicit width as they are autosized / anchored
			Width -= responsesPanel.Width;

			// add the buttons
			foreach (Response r in responses)
			{
				Button button = new Button();
				button.Name = r.Text;
				button.Text = r.Text;
				button.Click += OnSelected;
				button.AutoSize = true;
				button.UseVisualStyleBackColor = true;
				button.Dock = System.Windows.Forms.DockStyle.Right;

				Panel buttonSpacer = new Panel();
				buttonSpacer.Size = new Size(m_buttonSpacing, button.Height);
				buttonSpacer.Dock = System.Windows.Forms.DockStyle.Right;

				responsesPanel.Controls.Add(buttonSpacer);
				responsesPanel.Controls.Add(button);

				// The form starts at its designed width minus the designer's responsesPanel width
				// (116), and each response then adds a 10-pixel spacer plus its button, so two
				// 75-pixel buttons leave the form 54 pixels wider than designed.
				Width += buttonSpacer.Width + button.Width;

				m_responses.Add(button, r);
			}

			
			// Fixes the computed size as the minimum, so the form cannot be shrunk below the
			// layout just built.
			MinimumSize = new Size(Width, Height);
		}

		void OnSelected(object sender, EventArgs args)
		{
			if (sender is Button)
			{
				Button button = sender as Button;
				// Only buttons created by SetupControls are keys here, so clicks from any other
				// Button are ignored.
				if (!m_responses.ContainsKey(button))
				{
					return;
				}

				m_responses[button].OnSelected();
				Close();
			}
		}

		int m_buttonSpacing = 10;
		int m_iconSpacing = 15;
		Dictionary<Button, Response> m_responses = new Dictionary<Button, Response>();

    }
}
