/*
 * Describes one event type from the config: its name, the value type it carries, the type used for
 * its UI, and whether it is hidden from non-internal listings.
 */
using System;
namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Reperatoire event class. Defines a event type and name
    /// </summary>
    public class RepertoireEvent
    {
        public RepertoireEvent( string name )
        {
            m_name = name;
            m_type = null;
            m_uiType = null;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public Type Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public Type UIType
        {
            get { return m_uiType; }
            set { m_uiType = value; }
        }

        /// <summary>
        /// Defaults to false unless the config's internal attribute parses as true.
        /// </summary>
        public bool InternalOnly
        {
            get { return m_internalOnly; }
            set { m_internalOnly = value; }
        }

        private string m_name;
        private Type m_type;
        private Type m_uiType;
        private bool m_internalOnly;
    }
}
