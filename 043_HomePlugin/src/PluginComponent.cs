/*
 * Describes one plugin component: an opaque key that plugins match against requested keys, plus a
 * display name and description. The name and description can be changed later while the key stays
 * fixed.
 */
namespace Home.Plugin
{
    public class PluginComponent
    {
        /// <summary>
        /// The key is kept as an object, so a value type passed in is boxed and later matched by
        /// Equals.
        /// </summary>
        public PluginComponent(object key, string name, string description)
        {
            m_key = key;
            m_name = name;
            m_description = description;
        }

        public object Key
        {
            get
            {
                return m_key;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }

            set
            {
                m_description = value;
            }
        }

        private object m_key;
        private string m_name;
        private string m_description;
    }
}
