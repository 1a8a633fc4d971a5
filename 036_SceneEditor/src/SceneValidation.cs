/*
 * Runs a plugin-based validation framework and reports its results. The last framework and results
 * are kept in static fields, so ShowResults can replay them without validating again. Run
 * processes the plugins, stores both, and calls ShowResults with output enabled. ShowResults can
 * write every message to the output device, and then either shows a modal results form or decides
 * without asking. In both cases it returns whether the caller may proceed, and only the first
 * PluginResult's errors and fatals decide that.
 */
using System;
using System.Windows.Forms;
using Belravel.Atf;
using Pridaren.Utilities;
using Home.Plugin;
using Home.Plugin.Controls;

namespace SceneEditor
{
    public static class SceneValidation
    {
        /// <summary>
        /// One form is reused across calls and recreated only after it has been disposed.
        /// </summary>
        private static PluginResultForm m_validationResultsForm = new PluginResultForm();
        private static PluginResultsSet m_lastResults = null;
        private static PluginFramework m_lastFramework = null;

        /// <summary>
        /// Returns true when the caller may continue.
        /// </summary>
        public static bool Run(PluginFramework framework, bool showFormOnError, bool disableProceedAnyway)
        {

            m_lastFramework = framework;

            m_lastResults = framework.ProcessPlugins();

            return ShowResults(true, showFormOnError, disableProceedAnyway);
        }

        public static bool ShowResults(bool useOutputService, bool showFormOnError, bool disableProceedAnyway)
        {
            // Before any Run has stored results, ShowResults prints nothing and returns true.
            if (m_lastFramework != null && m_lastResults != null)
            {
                if (useOutputService)
                {
                    OutputResults(m_lastResults);
                }

                if (showFormOnError)
                {
                    if (m_validationResultsForm.IsDisposed)
                    {
                        m_validationResultsForm = new PluginResultForm();
                    }

                    m_validationResultsForm.DisableProceedAnyway = disableProceedAnyway;

                    DialogResult r = DialogResult.OK;
                    // The dialog opens only when the first result has errors or fatals; otherwise
                    // r stays OK. For example, if Results[0] is clean and Results[1] has an error,
                    // no dialog is shown and true is returned.
                    if (m_lastResults.Results.Count > 0 && (m_lastResults.Results[0].Errors.Count > 0 || m_lastResults.Results[0].Fatals.Count > 0))
                    {
                        if (m_lastFramework.EnableLogging)
                        {
                            m_validationResultsForm.BindData(m_lastResults, m_lastFramework.LogFile);
                        }
                        else
                        {
                            m_validationResultsForm.BindData(m_lastResults);
                        }

                        r = m_validationResultsForm.ShowDialog();
                    }

                    // Any dialog result other than OK, such as Cancel, tells the caller not to
                    // proceed.
                    if (r != DialogResult.OK)
                        return false;
                    
                    return true;
                }
                else
                {

                    // This is the same gate as the dialog path, without asking the user: errors or
                    // fatals in the first result block the caller.
                    if (m_lastResults.Results.Count > 0 && (m_lastResults.Results[0].Errors.Count > 0 || m_lastResults.Results[0].Fatals.Count > 0))
                    {
                        return false;
                    }

                    return true;
                }
            }

            return true;
        }
        /// <summary>
        /// Writes fatals and errors as Error, warnings as Warning and other messages as Info,
        /// between two banner lines. It reads m_lastFramework for the configuration name, so it is
        /// only called after Run has set that field.
        /// </summary>
        private static void OutputResults(PluginResultsSet results)
        {
            OutDevice.OutLine(OutputMessageType.Info, "------------------------------------------------------------------  Validation Results  -----------------------------------------------------------------\n");
            if (!String.IsNullOrEmpty(m_lastFramework.Configuration.ConfigName))
            {
                OutDevice.OutLine(OutputMessageType.Info, "Validation for: " + m_lastFramework.Configuration.ConfigName);
            }
            // Only the first result is checked for messages. If it is empty, "No validation
            // errors" is printed even when later results hold messages.
            if (results.Results.Count > 0 && results.Results[0].All.Count > 0)
            {
                foreach (PluginResult pr in results.Results)
                {
                    foreach (PluginMessage fatal in pr.Fatals)
                    {
                        OutDevice.OutLine(OutputMessageType.Error, "Validation - Fatal: " + fatal.Message);
                    }
                    foreach (PluginMessage error in pr.Errors)
                    {
                        OutDevice.OutLine(OutputMessageType.Error, "Validation: " + error.Message);
                    }
                    foreach (PluginMessage warning in pr.Warnings)
                    {
                        OutDevice.OutLine(OutputMessageType.Warning, "Validation: " + warning.Message);
                    }
                    foreach (PluginMessage message in pr.Messages)
                    {
                        OutDevice.OutLine(OutputMessageType.Info, "Validation: " + message.Message);
                    }
                }
            }
            else
            {
                OutDevice.OutLine(OutputMessageType.Info, "No validation errors");
            }

         
            OutDevice.OutLine(OutputMessageType.Info, "-----------------------------------------------------------------------------------------------------------------------------------------------------------" + "\n");
        }
    }
}
