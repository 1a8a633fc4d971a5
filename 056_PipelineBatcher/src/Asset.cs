/*
 * Holds one search entry of an asset list: a folder, whether to descend into subfolders, a
 * pattern, an on/off flag and a note. When the script is built, each entry becomes one slot in
 * each of five parallel MEL arrays.
 */
namespace PipelineBatcher
{
    public class Asset
    {
        private string _searchpath;
        private bool _recurse;
        private string _regexp;
        private bool _enable;
        private string _comment;

        public string SearchPath
        {
            get { return _searchpath; }
            // The assigned string goes through the global settings' GetProjectRootRelative and
            // then PathUtils.GetNormalizedPath, so the getter can differ from what was set. The
            // setter reads MainWindow.Data, so that must exist whenever it runs, including during
            // XML deserialization.
            set { _searchpath = PathUtils.GetNormalizedPath( MainWindow.Data.Settings.GetProjectRootRelative( value ) ); }
        }

        public bool Recurse
        {
            get { return _recurse; }
            set { _recurse = value; }
        }

        public string Regexp
        {
            get { return _regexp; }
            set { _regexp = value; }
        }

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
    }
}
