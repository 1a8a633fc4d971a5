/*
 * Collects PluginConfigItem entries under a configuration name and offers bulk setters that push a
 * resource root or warning flag onto every item. Add wraps its arguments in a new item and appends
 * it, so items keep insertion order. Three static read-only properties expose fixed namespace
 * strings shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Home.Plugin
{
    public class PluginConfiguration
    {
        /// <summary>
        /// These are static and never reassigned in this class, so every instance reports the same
        /// values.
        /// </summary>
        private static string ms_gapNamespace    = "gap";
        private static string ms_objectNamespace = "http://home.soltaza.net/schema/object";
        private static string ms_sceneNamespace  = "http://home.soltaza.net/schema/sceneeditor/1_3_0";

        private List<PluginConfigItem> m_pluginItems;
        /// <summary>
        /// The getter returns an empty string until a name is set.
        /// </summary>
        private string m_configName = string.Empty;

        public PluginConfiguration()
        {
            m_pluginItems = new List<PluginConfigItem>();
        }

        public void Add(IPlugin plugin, List<object> components, String resourceRoot)
        {
            m_pluginItems.Add(new PluginConfigItem(plugin, components, resourceRoot));
        }

        public void Add(IPlugin plugin, List<object> components, String resourceRoot, bool warningsAreErrors)
        {
            m_pluginItems.Add(new PluginConfigItem(plugin, components, resourceRoot, warningsAreErrors));
        }

        public List<PluginConfigItem> PluginItems
        {
            get
            {
                return m_pluginItems;
            }

            // Replaces the whole list; a null value would make the Add methods and bulk setters
            // throw.
            set
            {
                m_pluginItems = value;
            }
        }

        public string ConfigName
        {
            get
            {
                return m_configName;
            }

            set
            {
                m_configName = value;
            }
        }

        public static string GameObjectNamespace
        {
            get
            {
                return ms_gapNamespace;
            }
        }

        public static string ObjectNamespace
        {
            get
            {
                return ms_objectNamespace;
            }
        }

        public static string SceneNamespace
        {
            get
            {
                return ms_sceneNamespace;
            }
        }

        /// <summary>
        /// This is setter-only and applies the flag to items present now. Items added afterwards
        /// keep the value given to Add, which is false by default.
        /// </summary>
        public bool WarningsAreErrors
        {
            set
            {
                foreach (var item in m_pluginItems)
                {
                    item.WarningsAreErrors = value;
                }
            }
        }

        /// <summary>
        /// Like WarningsAreErrors, this overwrites the root only on items already in the list.
        /// </summary>
        public string ResourceRoot
        {
            set
            {
                foreach (var item in m_pluginItems)
                {
                    item.ResourceRoot = value;
                }
            }
        }

    }
}
