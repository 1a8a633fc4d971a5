using System;
using System.ComponentModel;
using System.Diagnostics;
using Pridaren.Editors.Plugins;
using Home.Core;

namespace Home.Editors.Help
{
    /// <summary>
    /// Opens the help page kept for a named control: the page of that name under the help wiki
    /// (config/HomeToolsConfig.xml Help/@WikiUrl, where [LANVALIORoot] is the tools root).
    /// </summary>
    public class ContextSensitiveHelpPlugin : PluginBase
    {
        /// <summary>
        /// Opens the help page for the named control. Returns false when no wiki is set or no
        /// program here opens the page.
        /// </summary>
        public bool TryLoadHelpForNamedControl(string controlName)
        {
            string wikiUrl = Config.Instance.WikiUrlRoot;
            if (string.IsNullOrEmpty(wikiUrl))
            {
                return false;
            }
            try
            {
                Process.Start(wikiUrl.Replace("[LANVALIORoot]", PathUtils.GetToolsRoot()).TrimEnd('/') + "/" + controlName);
                return true;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
