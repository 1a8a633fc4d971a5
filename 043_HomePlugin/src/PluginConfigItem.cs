/*
 * Records one configured plugin run: which plugin, which of its component keys to request, the
 * resource root, and whether warnings count as errors. Every field is readable and replaceable
 * through its property. PluginConfiguration creates these items and can overwrite the root and
 * warning flag across all of them.
 */
using System;
using System.Collections.Generic;

namespace Home.Plugin
{
    public class PluginConfigItem
    {
        private IPlugin         m_plugin;
        private List<object>    m_components;
        private string          m_resourceRoot;
        private bool            m_warningsAreErrors;

        /// <summary>
        /// Leaves warningsAreErrors false. The list reference is stored as given, so later changes
        /// to the caller's list show up here.
        /// </summary>
        public PluginConfigItem(IPlugin plugin, List<object> components, String resourceRoot)
        {
            m_plugin        = plugin;
            m_components    = components;
            m_resourceRoot  = resourceRoot;
            m_warningsAreErrors = false;
        }

        /// <summary>
        /// Same as the shorter constructor, but sets the warning flag explicitly.
        /// </summary>
        public PluginConfigItem(IPlugin plugin, List<object> components, String resourceRoot, bool warningsAreErrors)
        {
            m_plugin        = plugin;
            m_components    = components;
            m_resourceRoot  = resourceRoot;
            m_warningsAreErrors = warningsAreErrors;
        }

        public IPlugin Plugin
        {
            get
            {
                return m_plugin;
            }

            set
            {
                m_plugin = value;
            }
        }

        public List<object> Components
        {
            get
            {
                return m_components;
            }

            set
            {
                m_components = value;
            }
        }

        public string ResourceRoot
        {
            get
            {
                return m_resourceRoot;
            }

            set
            {
                m_resourceRoot = value;
            }
        }

        public bool WarningsAreErrors
        {
            get
            {
                return m_warningsAreErrors;
            }

            set
            {
                m_warningsAreErrors = value;
            }
        }
    }
}
