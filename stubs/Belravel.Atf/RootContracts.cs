// Stand-in for the outside Belravel.Atf framework: the file dialog and output writer contracts and FileFilterBuilder, which callers
// find in the framework's root namespace. Written from this project's callers.
using System.Linq;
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
    /// <summary>Builds file dialog filters, "name (*.a;*.b)|*.a;*.b".</summary>
    public static class FileFilterBuilder
    {
        public static string GetFilterString(string name, params string[] extensions)
        {
            string patterns = string.Join(";", extensions.Select(e => e.StartsWith("*") ? e : "*" + (e.StartsWith(".") ? e : "." + e)));
            return name + " (" + patterns + ")|" + patterns;
        }
    }
}
