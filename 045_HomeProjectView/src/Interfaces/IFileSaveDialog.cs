/*
 * Abstracts a save-file dialog with the same members as the open dialog plus FilterIndex and
 * ValidateNames; callers set properties, call ShowDialog, then read FileName.
 */
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
    public interface IFileSaveDialog
    {
        bool RestoreDirectory { get; set; }
        string Filter { get; set; }
        string Title { get; set; }
        string FileName { get; set; }
        DialogResult ShowDialog();
        int FilterIndex { get; set; }
        bool ValidateNames { get; set; }

    }
}
