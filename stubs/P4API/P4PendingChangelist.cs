// Stand-in for the Perforce client API (P4API): a numbered pending changelist that files are reopened into and that is then submitted. Written from this project's callers.
namespace P4API
{
    public class P4PendingChangelist
    {
        private int m_number;
        private P4Connection m_connection;

        internal P4PendingChangelist(int number, string description, P4Connection connection)
        {
            m_number = number;
            m_connection = connection;
        }

        public int Number
        {
            get { return m_number; }
        }

        /// <summary>
        /// Submits the files opened in this changelist.
        /// </summary>
        public P4RecordSet Submit()
        {
            return m_connection.Run("submit", "-c", m_number.ToString());
        }
    }
}
