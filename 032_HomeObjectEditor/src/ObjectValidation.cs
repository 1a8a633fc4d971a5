using System.Collections.Generic;
using System.Windows.Forms;
using Belravel.Atf;
using Home.Plugin;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Runs the validation plug-ins over an object and reports what they found: to the output
    /// window and, when asked, in the results dialog.
    /// </summary>
    public static class ObjectValidation
    {
        /// <summary>
        /// Validates with the framework's configuration and input path. Returns true when the
        /// object has errors or fatal errors.
        /// </summary>
        public static bool Run(PluginFramework framework, string bannerText, IOutputWriter output, bool showDialog, bool allowProceed)
        {
            PluginResultsSet results = framework.ProcessPlugins();
            output.Write(OutputMessageType.Info, "Validating " + bannerText + "\n");
            OutputResults(output, results);
            if (showDialog)
            {
                Dictionary<string, PluginResultsSet> all = new Dictionary<string, PluginResultsSet>();
                all.Add(bannerText, results);
                DisplayResults(all, framework, allowProceed);
            }
            return HasErrors(results);
        }

        /// <summary>
        /// Writes every fatal, error, warning and message to the output window.
        /// </summary>
        public static void OutputResults(IOutputWriter output, PluginResultsSet results)
        {
            if (results == null)
            {
                return;
            }
            foreach (PluginResult result in results.Results)
            {
                foreach (PluginMessage message in result.Fatals)
                {
                    output.Write(OutputMessageType.Error, message.Message + "\n");
                }
                foreach (PluginMessage message in result.Errors)
                {
                    output.Write(OutputMessageType.Error, message.Message + "\n");
                }
                foreach (PluginMessage message in result.Warnings)
                {
                    output.Write(OutputMessageType.Warning, message.Message + "\n");
                }
                foreach (PluginMessage message in result.Messages)
                {
                    output.Write(OutputMessageType.Info, message.Message + "\n");
                }
            }
        }

        /// <summary>
        /// Shows the results when there is anything to show. Returns true when the caller may go
        /// on: nothing found, or the user chose to proceed (only offered with allowProceed).
        /// </summary>
        public static bool DisplayResults(Dictionary<string, PluginResultsSet> results, PluginFramework framework, bool allowProceed)
        {
            bool anything = false;
            foreach (PluginResultsSet set in results.Values)
            {
                foreach (PluginResult result in set.Results)
                {
                    anything |= result.Fatals.Count + result.Errors.Count + result.Warnings.Count > 0;
                }
            }
            if (!anything)
            {
                return true;
            }
            PluginResultForm form = new PluginResultForm();
            form.DisableProceedAnyway = !allowProceed;
            if (framework != null)
            {
                form.BindData(results, framework.LogFile);
            }
            else
            {
                form.BindData(results);
            }
            return form.ShowDialog() == DialogResult.OK;
        }

        private static bool HasErrors(PluginResultsSet results)
        {
            if (results == null)
            {
                return false;
            }
            foreach (PluginResult result in results.Results)
            {
                if (result.Fatals.Count > 0 || result.Errors.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
