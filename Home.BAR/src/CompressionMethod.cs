using System;

namespace Home.BAR
{
    /// <summary>
    /// How a file's data is stored. The deflate methods differ only in level; a file that does
    /// not get smaller is stored as None whatever method was asked for.
    /// </summary>
    public enum CompressionMethod : byte
    {
        None = 0,
        Fast = 1,
        OptimalMedium = 2,
        Maximum = 3
    }

    /// <summary>
    /// A progress or warning line from an archive being written.
    /// </summary>
    public class BARMessageEventArgs : EventArgs
    {
        private string m_message;

        public BARMessageEventArgs(string message)
        {
            m_message = message;
        }

        public string Message
        {
            get { return m_message; }
        }
    }
}
