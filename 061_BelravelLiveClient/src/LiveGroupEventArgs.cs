using System;

namespace Belravel.Live.Client
{
    /// <summary>
    /// Group event arguments.
    /// </summary>
    public class LiveGroupEventArgs : EventArgs
    {
        /// <summary>
        /// Child associated with event.
        /// </summary>
        private ILiveNode m_child;

        /// <summary>
        /// CTOR.
        /// </summary>
        public LiveGroupEventArgs(ILiveNode child)
        {
            // The child is stored as passed. It may already be invalid by the time a
            // ChildDestroyed handler reads it.
            m_child = child;
        }
        
        /// <summary>
        /// Get the child associated with this event.
        /// </summary>
        public ILiveNode Child
        {
            get
            {
                return m_child;
            }
        }
    }
}
