using System.IO;

namespace Home.SCM
{
    /// <summary>
    /// The provider used when source control is off. Files are only local files: nothing is synced,
    /// submitted or reverted, a checkout just makes the file writable and a delete removes it from
    /// disk.
    /// </summary>
    public class BlankProvider : ISourceControlProvider
    {
        public BlankProvider() { }

        /// <summary>
        /// Adds one entry per existing path, and an error for each path that is not on disk.
        /// </summary>
        private SourceControlResult ListFiles(string[] paths)
        {
            SourceControlResult result = new SourceControlResult();
            foreach (string path in paths)
            {
                if (File.Exists(path))
                {
                    FileProperties fileProp = new FileProperties();
                    fileProp.Name = path;
                    result.Entries.Add(fileProp);
                }
                else
                {
                    result.Errors.Add(path + " - no such file.");
                }
            }
            return result;
        }

        #region ISourceControlProvider Entries
        public SourceControlResult Sync(params string[] paths)
        {
            SourceControlResult result = new SourceControlResult();
            result.Information.Add("No source control: nothing to sync.");
            return result;
        }

        public SourceControlResult Submit(string submitDescription, params string[] paths)
        {
            SourceControlResult result = new SourceControlResult();
            result.Information.Add("No source control: nothing to submit.");
            return result;
        }

        public SourceControlResult CheckOut(params string[] paths)
        {
            return CheckOut(false, paths);
        }

        /// <summary>
        /// With nobody else to lock out, exclusive mode is the same as a plain checkout: the files
        /// are made writable.
        /// </summary>
        public SourceControlResult CheckOut(bool exclusiveMode, params string[] paths)
        {
            SourceControlResult result = ListFiles(paths);
            foreach (FileProperties fileProp in result.Entries)
            {
                File.SetAttributes(fileProp.Name, File.GetAttributes(fileProp.Name) & ~FileAttributes.ReadOnly);
            }
            return result;
        }

        public SourceControlResult Status(params string[] paths)
        {
            return ListFiles(paths);
        }

        public SourceControlResult Revert(params string[] paths)
        {
            return Revert(false, paths);
        }

        /// <summary>
        /// There is no stored revision to go back to, so the local files are left as they are.
        /// </summary>
        public SourceControlResult Revert(bool onlyUnchanged, params string[] paths)
        {
            SourceControlResult result = ListFiles(paths);
            foreach (FileProperties fileProp in result.Entries)
            {
                result.Information.Add(fileProp.Name + " - not under source control, left as it is.");
            }
            return result;
        }

        public SourceControlResult Add(params string[] paths)
        {
            return ListFiles(paths);
        }

        public SourceControlResult Delete(params string[] paths)
        {
            SourceControlResult result = ListFiles(paths);
            foreach (FileProperties fileProp in result.Entries)
            {
                File.Delete(fileProp.Name);
            }
            return result;
        }
        #endregion
    }
}
