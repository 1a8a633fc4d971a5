// Stand-in for the outside Belravel.Atf framework: the file dialog and output writer contracts, which callers
// find in the framework's root namespace. Written from this project's callers.
using System.Windows.Forms;

namespace Belravel.Atf
{
    public interface IFileDialogService
    {
        string InitialDirectory { get; set; }

        DialogResult OpenFileName(ref string pathName, string filter);

        DialogResult OpenFileNames(ref string[] pathNames, string filter);

        DialogResult SaveFileName(ref string pathName, string filter);

        bool PathExists(string pathName);

        FileDialogResult ConfirmFileClose(string message);
    }

    public enum FileDialogResult
    {
        Yes,
        No,
        Cancel
    }

    public enum OutputMessageType
    {
        Error,
        Warning,
        Info
    }

    public interface IOutputWriter
    {
        void Write(OutputMessageType type, string message);

        void Clear();
    }
}
