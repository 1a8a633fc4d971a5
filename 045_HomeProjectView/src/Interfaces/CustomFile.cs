/*
 * Forwards IFile calls to System.IO.File; FolderView calls Exists to mark documents whose file is
 * missing.
 */
namespace Home.Project.View.Interfaces
{
    public class CustomFile : IFile
    {
        public bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// Returns true on success; a failed move throws from File.Move instead of returning false.
        /// </summary>
        public bool Move(string src, string dest)
        {
            System.IO.File.Move(src, dest);
            return true;
        }
    }
}
