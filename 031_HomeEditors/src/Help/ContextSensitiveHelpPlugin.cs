using System;
using System.Diagnostics;
using System.IO;
using Pridaren.Editors.Plugins;
using Home.Core;

namespace Home.Editors.Help
{
    /// <summary>
    /// Opens the help page kept for a named control. The pages live under the tools root's Help
    /// folder, one per control name (e.g. Help/SceneEditorHelp.html).
    /// </summary>
    public class ContextSensitiveHelpPlugin : PluginBase
    {
        /// <summary>
        /// Opens the help page for the named control. Returns false when no page is kept for it.
        /// </summary>
        public bool TryLoadHelpForNamedControl(string controlName)
        {
            string helpFolder = Path.Combine(PathUtils.GetToolsRoot(), "Help");
            foreach (string extension in new string[] { ".html", ".htm", ".chm", ".pdf" })
            {
                string helpFile = Path.Combine(helpFolder, controlName + extension);
                if (File.Exists(helpFile))
                {
                    Process.Start(helpFile);
                    return true;
                }
            }
            return false;
        }
    }
}
