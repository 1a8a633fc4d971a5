/*
 * Wraps an OpenFileDialog behind IFileOpenDialog so callers can set options, show the dialog and
 * read FileName through the interface. Each property reads or writes the wrapped dialog directly,
 * so values set before ShowDialog apply to that call.
 */
using System;
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
    /// <summary>
    /// Has no access modifier, so it is internal and only code in this assembly can create it.
    /// </summary>
    class CustomFileOpenDialog : IFileOpenDialog
    {
        private OpenFileDialog m_openFileDialog;

        public CustomFileOpenDialog()
        {
            m_openFileDialog = new OpenFileDialog();
        }

        public bool RestoreDirectory
        {
            get
            {
                return m_openFileDialog.RestoreDirectory;
            }
            set
            {
                m_openFileDialog.RestoreDirectory = value;
            }
        }

        public String Filter
        {
            get
            {
                return m_openFileDialog.Filter;
            }
            set
            {
                m_openFileDialog.Filter = value;
            }
        }

        public String Title
        {
            get
            {
                return m_openFileDialog.Title;
            }
            set
            {
                m_openFileDialog.Title = value;
            }
        }

        public String FileName
        {
            get
            {
                return m_openFileDialog.FileName;
            }
            set
            {
                m_openFileDialog.FileName = value;
            }
        }

        /// <summary>
        /// Blocks until the user closes the dialog; after an OK result, FileName holds the chosen
        /// path.
        /// </summary>
        public DialogResult ShowDialog()
        {
            return m_openFileDialog.ShowDialog();
        }
    }
}
