/*
 * Collects the outcome of one provider operation: separate lists of error, warning and information
 * messages, a list of FileProperties entries, and an optional provider-specific object.
 */
using System.Collections.Generic;

namespace Home.SCM
{
    public class SourceControlResult
    {
        private object m_customData;  // An instance of sublcass specific data.
        public List<string> m_errors;
        private List<string> m_warnings;
        private List<string> m_info;
        private List<FileProperties> m_entries;  // For file listing.

        public object CustomData
        {
            get { return m_customData; }
            set { m_customData = value; }
        }

        /// <summary>
        /// The lists are created once in the constructor and their properties have no setters, so
        /// providers fill them by adding to the returned lists.
        /// </summary>
        public IList<string> Errors
        {
            get { return m_errors; }
        }

        public bool HasErrors
        {
            get { return m_errors.Count > 0; }
        }

        public IList<string> Warnings
        {
            get { return m_warnings; }
        }

        public bool HasWarnings
        {
            get { return m_warnings.Count > 0; }
        }

        public IList<string> Information
        {
            get { return m_info; }
        }

        public IList<FileProperties> Entries
        {
            get { return m_entries; }
        }

        public bool Success
        {
            // Warnings count as failure too: one warning and no errors makes Success false.
            // Information messages never affect it.
            get { return !HasErrors && !HasWarnings; }
        }

        public SourceControlResult()
        {
            m_errors = new List<string>();
            m_warnings = new List<string>();
            m_info = new List<string>(); 
            m_entries = new List<FileProperties>();
        }
    }
}
