/*
 * Holds a category type and name pair. Both are fixed at construction and exposed read-only.
 */
using System;
using static Home.Plugin.PluginFramework;

namespace Home.Plugin
{
    [Serializable]
    public class PluginCategory
    {
        #region Atributes
        private string m_name;
        private CategoryType m_type;
        #endregion

        /// <summary>
        /// Neither argument is checked, so the name may be null or empty; note the type comes first
        /// in the argument order.
        /// </summary>
        public PluginCategory(CategoryType type, string name)
        {
            m_name = name;
            m_type = type;
        }
        #region Accessors
        public CategoryType Type
        {
            get
            {
                return m_type;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        #endregion
    }

}
