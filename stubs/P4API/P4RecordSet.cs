// Stand-in for the Perforce client API (P4API): what one command gave back, its records and its error, warning and info lines. Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace P4API
{
    public class P4RecordSet : IEnumerable<P4Record>
    {
        private List<P4Record> m_records = new List<P4Record>();
        private List<string> m_errors = new List<string>();
        private List<string> m_warnings = new List<string>();
        private List<string> m_messages = new List<string>();

        public P4Record[] Records
        {
            get { return m_records.ToArray(); }
        }

        public string[] Errors
        {
            get { return m_errors.ToArray(); }
        }

        public string[] Warnings
        {
            get { return m_warnings.ToArray(); }
        }

        public string[] Messages
        {
            get { return m_messages.ToArray(); }
        }

        /// <summary>
        /// All error lines, one a line; String.Empty when the command gave no error.
        /// </summary>
        public string ErrorMessage
        {
            get { return String.Join("\n", m_errors.ToArray()); }
        }

        internal void AddRecord(P4Record record)
        {
            m_records.Add(record);
        }

        internal void AddError(string text)
        {
            m_errors.Add(text);
        }

        internal void AddWarning(string text)
        {
            m_warnings.Add(text);
        }

        internal void AddMessage(string text)
        {
            m_messages.Add(text);
        }

        public IEnumerator<P4Record> GetEnumerator()
        {
            return m_records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_records.GetEnumerator();
        }
    }
}
