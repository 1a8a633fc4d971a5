/*
 * Provides a modal property editor that picks a file with an open-file dialog. The constructor's
 * dictionary may hold a base path under Argkey.Basepath. When it does, the chosen file is returned
 * relative to that base through GetRelativePath. GetRelativePath uses PathHasBase and
 * GetNormalizedPath for a prefix test that ignores case and slash direction.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using Home.Core;

namespace Home.Editors
{
    public class UiFileChooser : UITypeEditor
    {
        public class Argkey
        {
            public const string Basepath = "base";
        }
        private Dictionary<string, string> _args;

        public UiFileChooser()
        {
            _args = new Dictionary<string, string>();
        }

        public UiFileChooser(Dictionary<string, string> args)
        {
            _args = args;
        }

        public string GetNormalizedPath( string path )
        {
            return path.ToLower().Replace('\\', '/');
        }

        public bool PathHasBase( string basepath, string path )
        {
            return GetNormalizedPath(path).StartsWith(GetNormalizedPath(basepath));
        }

        /// <summary>
        /// The prefix test uses normalized strings, but the cut is made on the original string by
        /// the base's length. So base C:\Data\ and file c:/data/tex/a.png give tex/a.png. A base
        /// without a trailing separator leaves a leading separator on the result.
        /// </summary>
        public string GetRelativePath(string basePath, string absolutePath)
        {
            if (PathHasBase(basePath, absolutePath))
            {
                return absolutePath.Substring(basePath.Length);
            }

            return absolutePath;
        }

        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider,
            object value)
        {
            OpenFileDialog fileBrowser = new OpenFileDialog();
            // The current value must be a string or null, and it is used as the starting folder.
            fileBrowser.InitialDirectory = (string)value;
            fileBrowser.Title = "Select " + context.PropertyDescriptor.DisplayName;
            DialogResult result = fileBrowser.ShowDialog();
            // Any result other than Cancel is taken as a choice.
            if (result != DialogResult.Cancel)
            {
                if (_args.ContainsKey(Argkey.Basepath))
                {
                    return GetRelativePath(_args[Argkey.Basepath], fileBrowser.FileName);
                }

                return fileBrowser.FileName;
            }
            else
            {
                return value;
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
