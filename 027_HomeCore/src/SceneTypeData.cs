/*
 * Holds three names for one scene type. They are set once in the constructor and exposed through
 * read-only properties with no checks, so null values pass through unchanged.
 */
namespace Home.Core
{
    public class SceneTypeData
    {
        private string m_name;
        private string m_displayName;
        private string m_exportName;

        public SceneTypeData(string name, string displayName, string exportName)
        {
            m_name = name;
            m_displayName = displayName;
            m_exportName = exportName;
        }

        public string Name { get { return m_name; } }
        public string DisplayName { get { return m_displayName; } }
        public string ExportName { get { return m_exportName; } }
    }

}
