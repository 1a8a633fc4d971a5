/*
 * Abstracts an open-file dialog: callers set title, filter and start name, call ShowDialog, then
 * read FileName.
 */
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
    public interface IFileOpenDialog
    {
        bool RestoreDirectory { get; set; }
        string Filter { get; set; }
        string Title { get; set; }
        string FileName { get; set; }
        DialogResult ShowDialog();
    }
}
