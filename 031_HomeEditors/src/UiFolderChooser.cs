/*
 * Provides a modal property editor that picks a folder, starting from the desktop. It returns the
 * folder's path, or keeps the current value on cancel.
 */
using System.Drawing.Design;
using Home.Core;

namespace Home.Editors
{
    public class UiFolderChooser : UITypeEditor
    {
        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider,
            object value)
        {
            var fileBrowser = new System.Windows.Forms.FolderBrowserDialog();
            fileBrowser.RootFolder = System.Environment.SpecialFolder.Desktop;
            var result = fileBrowser.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return value;
            }

            // The path passes through PathUtils.GetNormalizedPath, and a trailing slash is always
            // appended.
            return PathUtils.GetNormalizedPath(fileBrowser.SelectedPath) + "/";
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
