/*
 * Node carrying a save timestamp, which starts at the time of construction.
 */
using System;

namespace Home.Project
{
    [Serializable]
    public class MetaData : Node
    {
        public MetaData()
        {
        }

        public override object Clone()
        {
            return new MetaData();
        }

        private DateTime m_saveDateTime = DateTime.Now;
        public DateTime SaveDate
        {
            // Read back in UTC; a stored value of unspecified kind is treated as local time.
            get { return m_saveDateTime.ToUniversalTime(); }
            set { m_saveDateTime = value; }
        }
    }
}
