using System;

using System.ComponentModel;

namespace Home.Object.Search
{
    /// <summary>
    /// Progress event used for finders
    /// </summary>
    public class FinderProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="percentageComplete"></param>
        /// <param name="userState"></param>
        public FinderProgressChangedEventArgs(ObjectInfo[] infos, int percentageComplete, object userState) : base(percentageComplete, userState)
        {
            // The array is stored as passed, with no copy or null check.
            this.m_infos = infos;
        }

        private ObjectInfo[] m_infos;

        public ObjectInfo[] Infos
        {
            get { return m_infos; }
        }
    }

    /// <summary>
    /// Async complete event
    /// </summary>
    public class FinderCompleteEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Error, cancellation and user state go to the base unchanged.
        /// </summary>
        public FinderCompleteEventArgs(Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Refresh event
    /// </summary>
    public class FinderRefreshedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries no data. Only the event itself matters.
        /// </summary>
        public FinderRefreshedEventArgs() : base()
        {
        }
    }


}
