/*
 * Describes one file as seen by source control: its name, a head revision and a current revision
 * kept as strings, and a status value. Instances are collected in SourceControlResult.Entries.
 */
namespace Home.SCM
{
    public class FileProperties
    {
        public enum SourceControlStatus
        {
            kNone,
            kCheckedIn,
            kCheckedOut,
            kNotLatest,
        }

        private string m_headRevision;
        private string m_currentRevision;
        private string m_name;
        private FileProperties.SourceControlStatus m_status;

        public string HeadRevision
        {
            get { return m_headRevision; }
            set { m_headRevision = value; }
        }

        public string CurrentRevision
        {
            get { return m_currentRevision; }
            set { m_currentRevision = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public FileProperties.SourceControlStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        public FileProperties()
        {
            // These defaults make a fresh instance read as an unnamed file with no revisions and
            // no status, rather than holding nulls.
            m_status = FileProperties.SourceControlStatus.kNone;
            m_name = "";
            m_headRevision = "";
            m_currentRevision = "";
        }
    }
}
