/*
 * Gives plugins a shared registry of components plus name, description and resource-root state,
 * leaving Run to subclasses. A subclass calls RegisterComponent, here from its constructor.
 * Callers read the keys back through ComponentKeys before passing a chosen subset to Run.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using static Home.Plugin.PluginFramework;

#endregion

namespace Home.Plugin
{
    /// <summary>
    /// Abstract base IPlugin class.
    /// </summary>
    [Serializable]
    public abstract class PluginBase : IPlugin
    {
        #region Methods
        public PluginBase()
        {
            m_name = "";
            m_description = "";
            m_resourceRoot = "";
            m_components = new List<PluginComponent>();
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Builds a new list on each call, holding the keys in registration order. A component
        /// registered twice appears twice, since RegisterComponent does not check for duplicates.
        /// </summary>
        public List<object> ComponentKeys
        {
            get
            {
                List<object> keys = new List<object>();
                // go through each of the registered components and add their keys
                foreach (PluginComponent comp in m_components)
                {
                    keys.Add(comp.Key);
                }
                return keys;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made through it alter the registry.
        /// </summary>
        public List<PluginComponent> Components
        {
            get
            {
                return m_components;
            }
        }

        /// <summary>
        /// Gets the name of the plugin.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Gets the description of the plugin.
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
        }       
        #endregion

        public abstract PluginResult Run(string inputPath, string resourceRoot, List<object> components);

        #region protectedMembers

        protected void RegisterComponent(PluginComponent comp)
        {
            m_components.Add(comp);
        }
        #endregion

        #region Private members
        private string m_name;
        private string m_description;
        private List<PluginComponent> m_components;
        /// <summary>
        /// Protected so Run implementations can keep the resource root passed to them; it starts
        /// empty.
        /// </summary>
        protected string m_resourceRoot;

        #endregion
    }

}
