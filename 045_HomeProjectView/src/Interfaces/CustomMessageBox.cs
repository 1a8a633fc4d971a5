/*
 * Passes IMessageBox calls to MessageBox.Show; the two overloads differ only in whether an icon is
 * shown, and both return the button the user pressed.
 */
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
   public class CustomMessageBox : IMessageBox
    {
        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
        public DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

    }
}
