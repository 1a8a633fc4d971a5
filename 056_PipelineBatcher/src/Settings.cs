/*
 * Holds project path settings for a property grid and converts script paths to relative form as
 * they are assigned. ProjectRoot is stored exactly as given. MayaScriptPath and BootScript are
 * resolved against the ProjectRoot and MayaScriptPath values current at the moment of assignment,
 * so those should be set first.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Home.Editors;

namespace PipelineBatcher
{
    public class Settings
    {
        private string _projectRoot;
        private string _bootScript;
        private string _mayaScriptPath;

        [Category("1 Main")]
        [Description("Your project root. All paths will be relative to this path.")]
        [Editor(typeof (UiFolderChooser), typeof (UITypeEditor))]
        public string ProjectRoot
        {
            get { return _projectRoot; }
            set { _projectRoot = value; }
        }

        [Editor(typeof (UiFileChooser), typeof (UITypeEditor))]
        [Category("2 Script paths")]
        [Description("Tools bootup script.")]
        public string BootScript
        {
            get { return _bootScript; }
            // Made relative to ProjectRoot joined with MayaScriptPath, then normalized.
            set { _bootScript = PathUtils.GetNormalizedPath(GetScriptPathRelative(value)); }
        }

        [Category("2 Script paths")]
        [Description("Location of your MAYA_SCRIPT_PATH.")]
        [Editor(typeof (UiFolderChooser), typeof (UITypeEditor))]
        public string MayaScriptPath
        {
            get { return _mayaScriptPath; }
            set { _mayaScriptPath = GetProjectRootRelative(value); }
        }

        public string GetProjectRootRelative(string path)
        {
            return PathUtils.GetRelativePath(path, _projectRoot);
        }

        public string GetScriptPathRelative(string path)
        {
            // The two stored strings are joined directly, with no separator inserted between them.
            return PathUtils.GetRelativePath(path, _projectRoot + _mayaScriptPath);
        }
    }
}
