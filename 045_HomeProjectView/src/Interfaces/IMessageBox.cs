/*
 * Abstracts message boxes with and without an icon, returning the button the user pressed as a
 * DialogResult.
 */
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
    public interface IMessageBox
    {
        DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
        DialogResult Show(string text, string caption, MessageBoxButtons buttons);
    }
}
