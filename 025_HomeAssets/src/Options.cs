/*
 * Holds the packaging settings as plain get/set properties over private fields, with no validation
 * and no links between them. The attributes shape how a Windows Forms property grid shows them:
 * OutputZipFile and ArchiverPath get a file-name picker, and ResourceRoot is hidden from the grid.
 * AddSource starts true, the other flags start false and the strings start null.
 * IndividualBarSource has no setter, so callers fill the list it returns in place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Home.Assets
{
    public class Options
    {
        #region Members
        private PackageMethod m_PackageMethod;
        private bool m_RunProcessors;
        private string m_ArchiverPath;
        private string m_ResourceRoot;
        private string m_OutputZipFile;
        private string m_ZipCopyDirectory;
        private bool m_CleanUpFiles;
        private bool m_UseJavaArchiver;
        private bool m_allowWhitespaceInFilenames;

        /// <summary>
        /// Stays null until IndividualBarSource is first read, which creates it.
        /// </summary>
        List<string> m_IndividualBarSources;
        #endregion

        #region Constructor
        public Options()
        {
        }
        #endregion

        #region Accessors/Mutators
        [EditorAttribute(typeof(FileNameEditor), typeof(UITypeEditor))]
        public string OutputZipFile
        {
            get { return m_OutputZipFile; }
            set { m_OutputZipFile = value; }
        }

        [Browsable(false)]
        public string ResourceRoot
        {
            get { return m_ResourceRoot; }
            set { m_ResourceRoot = value; }
        }

        public PackageMethod PackageMethod
        {
            get { return m_PackageMethod; }
            set { m_PackageMethod = value; }
        }

        public bool RunProcessors
        {
            get { return m_RunProcessors; }
            set { m_RunProcessors = value; }
        }

        /// <summary>
        /// Unlike the other flags, this one defaults to true.
        /// </summary>
        private bool m_AddSource = true;
        public bool AddSource
        {
            get { return m_AddSource; }
            set { m_AddSource = value; }
        }

        public bool UseJavaArchiver 
        {
            get { return m_UseJavaArchiver; }
            set { m_UseJavaArchiver = value; }
        }

        public bool AllowWhitespaceInFilenames
        {
            get { return m_allowWhitespaceInFilenames; }
            set { m_allowWhitespaceInFilenames = value; }
        }

        public List<string> IndividualBarSource
        {
            get 
            {
                // The list is created on first read, so every read after that returns the same
                // instance. Items added to it by a caller persist in these options.
                if (m_IndividualBarSources == null)
                {
                    m_IndividualBarSources = new List<string>();
                }
                return m_IndividualBarSources; 
            }
        }

        [EditorAttribute(typeof(FileNameEditor), typeof(UITypeEditor))]
        public string ArchiverPath
        {
            get { return m_ArchiverPath; }
            set { m_ArchiverPath = value; }
        }
        #endregion

        public bool CleanUpFiles
        {
            get { return m_CleanUpFiles; }
            set { m_CleanUpFiles = value; }
        }

        public string ZipCopyDirectory
        {
            get { return m_ZipCopyDirectory; }
            set { m_ZipCopyDirectory = value; }
        }
    }
}
