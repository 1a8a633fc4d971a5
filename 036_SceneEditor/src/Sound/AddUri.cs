/*
 * Dialog that asks for an absolute URI. Validating the text box keeps focus there while the text
 * is not a well-formed absolute URI, and shows an error icon. Cancel skips validation, and UriText
 * returns the raw text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SceneEditor.Sound
{
    public partial class AddUri : Form
    {
        public AddUri()
        {
            InitializeComponent();
        }

        public string UriText
        {
            get { return AddUriTextBox.Text; }
        }

        private void AddUriTextBox_TextChanged(object sender, EventArgs e)
        {
        }

        private void AddUriTextBox_Validating(object sender, CancelEventArgs e)
        {
            if( !Uri.IsWellFormedUriString(AddUriTextBox.Text, UriKind.Absolute))
            {
                e.Cancel = true;
                UriValidErrorProvider.SetError(AddUriTextBox, "Not a valid Uri");
            }
            else
            {
                UriValidErrorProvider.SetError(AddUriTextBox, "");
            }
        }

        private void AbortButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
