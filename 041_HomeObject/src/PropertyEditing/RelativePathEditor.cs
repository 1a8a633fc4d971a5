/*
 * Property-grid editors that let the user pick a file or folder in a modal dialog and store it as
 * a path relative to a root folder. The RelativePathEditor, BuildPathEditor and
 * BuildDirectoryEditor constructors set that root from the lowercased build folder. After a pick,
 * EditValue checks that the chosen path starts with the root and returns the remainder; a pick
 * outside the root shows a localised message instead. GetEditStyle returns Modal so the grid
 * offers a browse button that calls EditValue.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using Home.Object;
using Home.Core;
using System.IO;

namespace Home.Object.PropertyEditing
{
    /// <summary>
    /// Class for opening a "file chooser"
    /// </summary>
    public class RelativePathEditor : UITypeEditor
    {
        /// <summary>
        /// When true, the root and the returned relative path are converted with
        /// PathUtils.ToWindowsPath; when false, this constructor converts the root to Unix form.
        /// </summary>
        private bool m_windowsPath = false;
        public RelativePathEditor() 
        {
            string path = ObjectManager.BuildFolder.ToLower();
            SetPath(path);

        }
        /// <summary>
        /// leadingSlash decides which side of the cut keeps the separator: false gives a root of
        /// "c:/build/", so picking c:/build/a.png returns "a.png"; true gives "c:/build" and
        /// returns "/a.png".
        /// </summary>
        public RelativePathEditor(bool windowsPath, bool leadingSlash)
        {
            m_windowsPath = windowsPath;

            string path = ObjectManager.BuildFolder.ToLower();
            string separator = "/";
            if(m_windowsPath)
            {
                separator = "\\";
                path = PathUtils.ToWindowsPath(path);
            }
            else
            {
                path = PathUtils.ToUnixPath(path);
            }
            if(!leadingSlash)
            {
                if (!path.EndsWith(separator))
                {
                    path += separator;
                }
            }
            else
            {
                // TrimEnd strips every trailing separator character, not only the last one.
                path = path.TrimEnd(separator[0]);
            }
            
            SetPath(path);
        }

        /// <summary>
        /// The prefix removed from chosen paths. While it is empty, EditValue sets no initial
        /// directory, and every chosen path passes the prefix test unchanged.
        /// </summary>
        private string m_root = "";
        public void SetPath(string path)
        {
            m_root = path;
        }
        /// <summary>
        /// overriden to open the browse dialog box
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            OpenFileDialog fsd = new OpenFileDialog();

            if (!string.IsNullOrEmpty(m_root) && value != null && value.ToString() != String.Empty)
            {
                // Only the directory part of the current value is kept and joined under the root,
                // so the dialog opens beside the current file; Path.Combine returns the second
                // part as is when it is rooted.
                string path = Path.GetDirectoryName(value.ToString()) + "/";

                path = Path.Combine(m_root, path);//combine with our build directory

                path = PathUtils.ToWindowsPath(path);

                fsd.InitialDirectory = path; //tell the dialog to start in that directory
            }
            
            fsd.Multiselect = false; //allow only one file to be selected at a time
            DialogResult result = fsd.ShowDialog();
            if (result == DialogResult.OK)
            {
                string fileName = PathUtils.Simplify(fsd.FileName);
                if (m_windowsPath)
                {
                    fileName = PathUtils.ToWindowsPath(fileName);
                }
                // The prefix test ignores case because the root was lowercased while the dialog
                // returns the file system's casing.
                if (fileName.StartsWith(m_root, StringComparison.OrdinalIgnoreCase))
                {
                    fileName = fileName.Substring(m_root.Length);
                    if(m_windowsPath)
                    {
                        fileName = PathUtils.ToWindowsPath(fileName);
                    }

                    return fileName;
                }
                else
                {
                    // A file outside the root is refused: the message names the root and the
                    // property keeps its old value.
                    MessageBox.Show(ApplicationLocalisation.Instance.GetPhrase("FileNotInBuildFolder") + " " + m_root);
                    return value;
                }
            }

            return value; //if they didn't select anything, keep the same value
        }
        /// <summary>
        /// indicates to the property grid to draw the browse button
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

    }

    public class BuildPathEditor : RelativePathEditor
    {
        public BuildPathEditor()
            : base()
        {
            SetPath(ObjectManager.BuildFolder.ToLower());
        }

        public BuildPathEditor(bool windowsPath, bool leadingSlash)
            : base(windowsPath, leadingSlash)
        {
        }
    }

    /// <summary>
    /// Class for opening a "directory chooser"
    /// </summary>
    public class RelativeDirectoryEditor : UITypeEditor
    {


        /// <summary>
        /// No constructor of this class assigns the root, so a plain RelativeDirectoryEditor
        /// compares against an empty root until SetPath is called.
        /// </summary>
        private string m_root = "";
        public void SetPath(string path)
        {
            m_root = path;
        }

        /// <summary>
        /// overriden to open the browse dialog box
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            FolderBrowserDialog fsd = new FolderBrowserDialog();

            DialogResult result = fsd.ShowDialog();
            if (result == DialogResult.OK)
            {
                string folderName = PathUtils.Simplify(fsd.SelectedPath);

                // Only the picked folder is lowercased here, so the prefix test matches when
                // m_root is itself lowercase, as BuildDirectoryEditor sets it.
                if (folderName.ToLower().StartsWith(m_root))
                {
                    folderName = folderName.Substring(m_root.Length);
                }
                else
                {
                    MessageBox.Show(ApplicationLocalisation.Instance.GetPhrase("FileNotInBuildFolder") + " " + m_root);
                    // An outside folder clears the property to an empty string instead of keeping
                    // the previous value.
                    folderName = "";//make them start again
                }


                return folderName;
            }

            return value; //if they didn't select anything, keep the same value
        }
        /// <summary>
        /// indicates to the property grid to draw the browse button
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    public class BuildDirectoryEditor : RelativeDirectoryEditor
    {
        public BuildDirectoryEditor()
            : base()
        {
            SetPath(ObjectManager.BuildFolder.ToLower());
        }
    }
}
