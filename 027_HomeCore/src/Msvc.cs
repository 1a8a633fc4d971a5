/*
 * Copies six attributes of one XML node into read-only strings when it is constructed, so later
 * edits to the node are not seen. Each absent attribute becomes an empty string, so callers can
 * compare or show the properties without testing for a missing attribute.
 */
using System.Xml;

namespace Home.Core
{
    /// <summary>
    /// One MSVC runtime the tools need, read from a Diagnostics/MSVC node of HomeToolsConfig.xml.
    /// </summary>
    public class Msvc
    {
        private string m_description;
        private string m_msvcVersion;
        private string m_redistPlatform;
        private string m_redistVersion;
        private string m_lanvalioPlatform;
        private string m_uri;

        public Msvc(XmlNode node)
        {
            m_description = GetValue(node, "description");
            m_msvcVersion = GetValue(node, "msvcVersion");
            m_redistPlatform = GetValue(node, "redistPlatform");
            m_redistVersion = GetValue(node, "redistVersion");
            m_lanvalioPlatform = GetValue(node, "lanvalioPlatform");
            m_uri = GetValue(node, "uri");
        }

        /// <summary>
        /// Names match case-sensitively, as XML attribute names do. A node whose Attributes is
        /// null, such as a text node, would throw here.
        /// </summary>
        private static string GetValue(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            return attr == null ? string.Empty : attr.Value;
        }

        public string Description { get { return m_description; } }
        public string MsvcVersion { get { return m_msvcVersion; } }
        public string RedistPlatform { get { return m_redistPlatform; } }
        public string RedistVersion { get { return m_redistVersion; } }
        public string LanvalioPlatform { get { return m_lanvalioPlatform; } }
        public string Uri { get { return m_uri; } }
    }
}
