/*
 * Wraps a SaveFileDialog behind IFileSaveDialog, exposing the options a caller sets before
 * ShowDialog and the FileName it reads afterwards. Every property passes straight through to the
 * one dialog created per instance, which is reused across calls, so settings carry over between
 * shows.
 */
using System;
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
    public class CustomFileSaveDialog : IFileSaveDialog
    {
        /// <summary>
        /// Holds the SaveFileDialog even though it is named m_openFileDialog; it is the class's
        /// only state and is never replaced.
        /// </summary>
        private SaveFileDialog m_openFileDialog;

        public CustomFileSaveDialog()
        {
            m_openFileDialog = new SaveFileDialog();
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
        /// A one-based index into the pairs in Filter; after an OK result it reports which filter
        /// the user picked.
        /// </summary>
        public int FilterIndex
        {
            get
            {
                return m_openFileDialog.FilterIndex;
            }

            set
            {
                m_openFileDialog.FilterIndex = value;
            }
        }

        public DialogResult ShowDialog()
        {
            return m_openFileDialog.ShowDialog();
        }

        /// <summary>
        /// When true, the dialog refuses to close on names that are not valid file names.
        /// </summary>
        public bool ValidateNames
        {
            get
            {
                return m_openFileDialog.ValidateNames;
            }

            set
            {
                m_openFileDialog.ValidateNames = value;
            }
        }
    }
}
