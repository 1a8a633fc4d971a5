using System.IO;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Checks of names typed for files and folders.
    /// </summary>
    public static class FileNameUtils
    {
        public static bool ContainsInvalidFilenameCharacters(string name)
        {
            return name != null && name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }
    }
}
