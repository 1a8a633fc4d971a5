namespace Belravel.Live.Client
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Use of this Live event arguments implies the raw bytes of an item are
    /// available for copying and use.
    /// </summary>
    public class LiveItemEventArgs : EventArgs
    {
        /// <summary>
        /// The array is kept as given, not copied, so handlers share the same bytes.
        /// </summary>
        internal LiveItemEventArgs(Byte[] data)
        {
            this.m_data = data;
        }

        public Byte[] Data
        {
            get
            {
                return this.m_data;
            }
        }

        private Byte[] m_data;
    }
}
