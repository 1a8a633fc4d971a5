using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace HomeReport
{
    /// <summary>
    /// The entries of one report, with its filter switches (true shows the category) and the
    /// counts last shown.
    /// </summary>
    public class ReportEntries : ArrayList
    {
        public bool m_bFilterErrors = true;
        public bool m_bFilterWarnings = true;
        public bool m_bFilterComments = true;

        public uint m_errors;
        public uint m_warnings;
        public uint m_comments;
    }

    /// <summary>
    /// One ReportEntries per subject (a report file path or report text), in the order first
    /// seen, which is the order of the tab pages. One subject is current.
    /// </summary>
    public class ReportEntriesServer
    {
        private List<string> m_subjects = new List<string>();
        private List<ReportEntries> m_reportEntries = new List<ReportEntries>();
        private ReportEntries m_noSubject = new ReportEntries();
        private int m_index;

        /// <summary>
        /// Makes the subject current, adding it after the others when it is new.
        /// </summary>
        public void SetSubject(string subject)
        {
            m_index = m_subjects.IndexOf(subject);
            if (m_index < 0)
            {
                m_subjects.Add(subject);
                m_reportEntries.Add(new ReportEntries());
                m_index = m_subjects.Count - 1;
            }
        }

        /// <summary>
        /// An index with no subject leaves the current one as it is.
        /// </summary>
        public void SetSubject(int index)
        {
            if (index >= 0 && index < m_subjects.Count)
            {
                m_index = index;
            }
        }

        /// <summary>
        /// Null until a subject is set.
        /// </summary>
        public string GetSubject()
        {
            return m_subjects.Count > 0 ? m_subjects[m_index] : null;
        }

        /// <summary>
        /// A report file gives its file name; report text gives "Report".
        /// </summary>
        public string GetShortSubject()
        {
            string subject = GetSubject();
            if (subject == null)
            {
                return "";
            }
            if (subject.TrimStart().StartsWith("<") || subject.TrimStart().StartsWith("\""))
            {
                return "Report";
            }
            return Path.GetFileName(subject);
        }

        public ArrayList GetEntries()
        {
            return GetReportEntries();
        }

        public ReportEntries GetReportEntries()
        {
            return m_subjects.Count > 0 ? m_reportEntries[m_index] : m_noSubject;
        }

        public int GetIndex()
        {
            return m_index;
        }

        /// <summary>
        /// The image index of the current subject's worst category: 0 errors, 1 warnings,
        /// 2 otherwise; read from the counts last shown.
        /// </summary>
        public int SeverestErrorType
        {
            get { return Severity(GetReportEntries()); }
        }

        private static int Severity(ReportEntries entries)
        {
            if (entries.m_errors > 0)
                return 0;
            if (entries.m_warnings > 0)
                return 1;
            return 2;
        }

        /// <summary>
        /// The subject with the worst category, then the most errors, then the most warnings;
        /// on a tie the current one.
        /// </summary>
        public int MostTroubledSubject
        {
            get
            {
                int best = m_index;
                for (int i = 0; i < m_reportEntries.Count; i++)
                {
                    ReportEntries a = m_reportEntries[i];
                    ReportEntries b = m_reportEntries[best];
                    int bySeverity = Severity(b) - Severity(a);
                    if (bySeverity > 0
                        || (bySeverity == 0 && (a.m_errors > b.m_errors
                        || (a.m_errors == b.m_errors && a.m_warnings > b.m_warnings))))
                    {
                        best = i;
                    }
                }
                return best;
            }
        }
    }
}
