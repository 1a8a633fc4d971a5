/*
 * Runs a launcher preset by executing the tasks of its setups against a shared macro table and a
 * single Process. The constructor loads the config and registers two built-in macros; RunLaunch
 * adds the caller's aliases, builds the setup order and calls RunSetup for each id, which calls
 * DoTask for each task. Tasks add macros or edit the process start info, so whatever an earlier
 * task sets is seen by every later one, across setups. A LaunchTask starts that process and waits
 * for it, and the first nonzero result from any step ends the run and is returned.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using Home.Core;

namespace Launcher
{
    public class Launch
    {
        /// <summary>
        /// Set once in the constructor; RunLaunch and RunSetup resolve launcher and setup ids
        /// against it.
        /// </summary>
        private ConfigWrapper m_configWrapper;
        /// <summary>
        /// Keys are full placeholders such as "$(name)", and values are substituted by
        /// ResolveUtils.ResolveString wherever a task value is resolved.
        /// </summary>
        private Dictionary<string, string> m_macros = new Dictionary<string, string>();
        /// <summary>
        /// One process object serves the whole run, so environment variables set by earlier tasks
        /// are still present when a later LaunchTask starts it.
        /// </summary>
        private Process m_process = new Process();
        
        public Launch(string filePath)
        {
            // Load launcher configuration.
            m_configWrapper = Parse.LoadConfigWrapperFromFile(filePath);

            // Our macros are enclosed by parenthesis.
            AddMacro("LanvalioToolsRoot", PathUtils.GetToolsRoot());
            // Both built-in macros exist before any alias or task is processed, so every task
            // value can refer to them.
            AddMacro("LanvalioProjectRoot", PathUtils.GetProjectRoot());
        }

        /// <summary>
        /// Wraps the bare name, so AddMacro("Ver", "2") stores "$(Ver)" -&gt; "2"; the indexer
        /// overwrites, so a later macro with the same name replaces the earlier value.
        /// </summary>
        private void AddMacro(string key, string value)
        {
            m_macros[string.Format("$({0})", key)] = value;
        }

        // Runs the preset's setups, after any custom setups and aliases supplied by the caller.
        public int RunLaunch(string presetId, string[] customSetups, Dictionary<string, string> aliases)
        {
            // Caller supplied aliases are used as additional macros.
            foreach (string key in aliases.Keys)
            {
                // Add throws if an alias matches a built-in macro such as "$(LanvalioToolsRoot)".
                m_macros.Add(key, aliases[key]);
            }

            // Do preset setups first, then do user setups.
            if (!m_configWrapper.Launchers.ContainsKey(presetId))
            {
                string data = string.Format("Unknown launcher ID: '{0}'", presetId);
                MessageBox.Show(data, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Program.LauncherLogger.Fatal(data);
                // Returns before any setup runs, so nothing is launched for an unknown id.
                return 1;
            }

            string chosenPresetString = m_configWrapper.Launchers[presetId].Setups;
            // Splits on spaces and drops empty pieces, so "A  B " gives ["A", "B"].
            string[] presetArray = chosenPresetString.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            List<String> setupExecutionOrderList = new List<string>();
            // Custom setups are queued ahead of the preset's: with custom ["X"] and preset "A B"
            // the order is X, A, B.
            setupExecutionOrderList.AddRange(customSetups);
            setupExecutionOrderList.AddRange(presetArray);

            foreach (string setup in setupExecutionOrderList)
            {
                Program.LauncherLogger.InfoFormat("Running setup: {0}", setup);
                int retValue = RunSetup(setup);
                if (retValue != 0)
                {
                    // The nonzero value, a missing setup's 1 or a launched program's exit code,
                    // propagates out of RunLaunch unchanged.
                    return retValue;
                }
            }

            return 0;
        }

        private int RunSetup(string setupId)
        {
            if (!m_configWrapper.Setups.ContainsKey(setupId))
            {
                Program.LauncherLogger.ErrorFormat("Could not find setup: {0}", setupId);
                // An unknown setup id stops the whole run, not just this setup.
                return 1;
            }

            foreach (TaskBase task in m_configWrapper.Setups[setupId].Tasks)
            {
                int retValue = DoTask(task);
                if (retValue != 0)
                {
                    return retValue;
                }
            }

            // The macro table is logged only after all of this setup's tasks succeed.
            foreach (string key in m_macros.Keys)
            {
                Program.LauncherLogger.InfoFormat("Macros: {0} -> {1}", key, m_macros[key]);
            }

            return 0;
        }

        public int DoTask(TaskBase task)
        {
            // Matching uses exact runtime types, so a subclass of one of these task classes, or a
            // plain TaskBase, matches no branch and falls through to return 0.
            Type type = task.GetType();

            if (type == typeof(SetEnvTask))
            {
                SetEnvTask setEnv = task as SetEnvTask;
                // ResolveString replaces every macro key repeatedly until a pass changes nothing,
                // or stops after more than a thousand passes: with "$(a)" -> "$(b)" and "$(b)" ->
                // "x", "$(a)/bin" resolves to "x/bin".
                string value = ResolveUtils.ResolveString(setEnv.Value, m_macros);
                // Overwrites any existing value; the variable name itself is not macro-resolved.
                m_process.StartInfo.EnvironmentVariables[setEnv.Name] = value;

                Program.LauncherLogger.InfoFormat("SetEnvTask: {0} -> {1}", setEnv.Name, value);
                return 0;
            }

            if (type == typeof(AppendEnvTask))
            {
                AppendEnvTask appendEnv = task as AppendEnvTask;
                string value = ResolveUtils.ResolveString(appendEnv.Value, m_macros);
                if (m_process.StartInfo.EnvironmentVariables.ContainsKey(appendEnv.Name))
                {
                    // A "PATH" of "C:\a" with value "C:\b" becomes "C:\a;C:\b"; when the variable
                    // is absent it is set without a leading separator.
                    m_process.StartInfo.EnvironmentVariables[appendEnv.Name] += ";" + value;
                }
                else
                {
                    m_process.StartInfo.EnvironmentVariables[appendEnv.Name] = value;
                }

                Program.LauncherLogger.InfoFormat("AppendEnvTask: {0} -> {1} = {2}", appendEnv.Name, value, m_process.StartInfo.EnvironmentVariables[appendEnv.Name]);
                return 0;
            }

            if (type == typeof(StringMacroTask))
            {
                StringMacroTask macro = task as StringMacroTask;
                // The replacement text is stored unresolved; it is expanded later, when some other
                // value containing the placeholder is resolved.
                AddMacro(macro.Search, macro.Replace);

                Program.LauncherLogger.InfoFormat("StringMacroTask: {0} -> {1}", macro.Search, macro.Replace);
                return 0;
            }

            if (type == typeof(RegistryMacroTask))
            {
                RegistryMacroTask regMacro = task as RegistryMacroTask;
                string regkey = ResolveUtils.ResolveString(regMacro.RegKey, m_macros);
                string datakey = ResolveUtils.ResolveString(regMacro.DataKey, m_macros);
                string defaultValue = ResolveUtils.ResolveString(regMacro.DefaultValue, m_macros);

                // The as cast gives null when the result is not a string; a null macro value makes
                // String.Replace remove the placeholder rather than substitute text.
                string data = Registry.GetValue(regkey, datakey, defaultValue) as string;

                AddMacro(regMacro.Search, data);
                
                Program.LauncherLogger.InfoFormat("RegistryMacroTask: {0} -> {1}", regMacro.Search, data);
                return 0;
            }

            if (type == typeof(WriteFile))
            {
                WriteFile write = task as WriteFile;
                string filename = ResolveUtils.ResolveString(write.FileName, m_macros);
                string content = ResolveUtils.ResolveString(write.Content, m_macros);

                // Creates the file or overwrites it completely.
                File.WriteAllText(filename, content);

                Program.LauncherLogger.InfoFormat("WriteFile: {0} -> {1}", filename, content);
                return 0;
            }

            if (type == typeof(LaunchTask))
            {
                LaunchTask launch = task as LaunchTask;

                // Environment variables in StartInfo only take effect when the shell is not used
                // to start the program.
                m_process.StartInfo.UseShellExecute = false;
                m_process.StartInfo.FileName = ResolveUtils.ResolveString(launch.Exe, m_macros);
                m_process.StartInfo.Arguments = ResolveUtils.ResolveString(launch.Args, m_macros);

                try
                {
                    Program.LauncherLogger.InfoFormat("LaunchTask: {0} -> {1}", m_process.StartInfo.FileName, m_process.StartInfo.Arguments);
                    // Output all env blocks, helpful with debug.
                    foreach (string key in m_process.StartInfo.EnvironmentVariables.Keys)
                    {
                        Program.LauncherLogger.InfoFormat("LaunchTask: Environment: {0} -> {1}", key, m_process.StartInfo.EnvironmentVariables[key]);
                    }
                    m_process.Start();
                    // Blocks until the child exits, so its exit code decides whether later tasks
                    // and setups run.
                    m_process.WaitForExit();
                    return m_process.ExitCode;
                }
                catch (Win32Exception)
                {
                    MessageBox.Show(string.Format("Error occurred when attempting to launch '{0}'",
                        m_process.StartInfo.FileName), "Launcher Error");

                    // Start throws Win32Exception when the executable cannot be started, for
                    // example when the resolved path does not exist.
                    return 1;
                }
            }

            return 0;
        }
    }
}
