/*
 * Lets the user pick a file with an OpenFileDialog and returns its path relative to a root folder
 * when the file lies under that root. Paths are compared after GetNormalizedPath, which collapses
 * double slashes, simplifies and lowercases them, so the comparison ignores case and the returned
 * path is always lowercase. The FileOk handler rejects files outside the build folder before the
 * dialog can close. Cancelling the dialog returns null.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Home.Core;

namespace Home.Object.Controls.Facade
{
    public class RelativeFileDialog
    {
        /// <summary>
        /// Gets a relative path if the path can be derived from the given root.
        /// </summary>
        private string GetRelativePath( string root, string path )
        {
            root = GetNormalizedPath( root );
            path = GetNormalizedPath( path );

            if( path.StartsWith( root ) )
                return PathUtils.GetRelativeDifference( root, path );
            // Outside the root the full normalized path is returned, still lowercased.
            return path;
        }

        private string GetNormalizedPath( string path )
        {
            path = PathUtils.GetNormalizedPath( path );
            path = path.Replace( "//", "/" );
            path = PathUtils.Simplify( path );
            path = path.ToLower();

            return path;
        }

        /// <summary>
        /// Shows a relative file dialog.
        /// </summary>
        public String ShowDialog( string root, string filter, string currentValue, string title )
        {
            root = GetNormalizedPath( root );

            // Show our file dialog
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = filter;
            dialog.Title = title;
            dialog.FileOk += new System.ComponentModel.CancelEventHandler( dialog_FileOk );

            // currentValue is tried first as given, then relative to root; if neither directory
            // exists, InitialDirectory keeps the dialog's default.
            DirectoryInfo currentFileDir = new FileInfo( currentValue ).Directory;
            DirectoryInfo rootFileDir = new FileInfo( GetNormalizedPath(root + "/" + currentValue)).Directory;
            if( currentFileDir.Exists )
            {
                dialog.InitialDirectory = currentFileDir.FullName;
            }
            else if( rootFileDir.Exists )
            {
                dialog.InitialDirectory = rootFileDir.FullName;
            }

            string initialDirectory = GetNormalizedPath( dialog.InitialDirectory );
            string rootNorm = GetNormalizedPath( root );
            // Any starting folder that is not under the root is replaced by the root itself.
            if( ! initialDirectory.StartsWith( rootNorm ) )
                dialog.InitialDirectory = root;

            // If it's okay then make the field reference a relative path
            if( dialog.ShowDialog() == DialogResult.OK )
            {
                return GetRelativePath( root, dialog.FileName );
            }
            else
            {
                return null;
            }
        }

        private void dialog_FileOk( object sender, CancelEventArgs e )
        {
            string selectedFilename = ( ( OpenFileDialog )sender ).FileName;

            if( !PathUtils.FileIsInBuildFolder( selectedFilename ) )
            {
                MessageBox.Show( "File must be from the Build folder: " + PathUtils.GetBuildFolder(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                // Cancelling FileOk keeps the dialog open, so the user has to pick again or close
                // it.
                e.Cancel = true;
            }
        }
    }
}
