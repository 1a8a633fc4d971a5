using System;
using System.Diagnostics;
using Microsoft.Win32;
using Home.Core;
using System.IO;

namespace LanvalioDiagnosticsDialog.Queries
{
    class QueryHelpers
    {
        /// <summary>
        /// Returns "" if the process cannot start or reading fails. Stdout is read to the end
        /// before stderr, so a child that fills the stderr pipe first can block both sides.
        /// </summary>
        internal static string GetProcStdOut(string runFile, string args, bool appendStderr)
        {
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(runFile, args);
                start.CreateNoWindow = true;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = appendStderr;
                start.UseShellExecute = false;

                Process proc = Process.Start(start);
                string ret = proc.StandardOutput.ReadToEnd();
                if (appendStderr)
                {
                    ret += proc.StandardError.ReadToEnd();
                }

                return ret;
            }
            catch (Exception)
            {
                // just swallow it and return empty instead
            }

            return "";
        }

        /// <summary>
        /// Returns null when either the key or the value is missing; otherwise the value as text
        /// through ToString.
        /// </summary>
        public static string GetRegistryValueString(RegistryKey root, string keyName, string valueName)
        {
            RegistryKey keyDotNet = root.OpenSubKey(keyName);
            if (keyDotNet == null)
            {
                return null; // key not found
            }

            object objDotNetSp = keyDotNet.GetValue(valueName);
            if (objDotNetSp == null)
            {
                return null; // value not found
            }

            return objDotNetSp.ToString();
        }

        /// <summary>
        /// The registry value must give the install root; bin\mayabatch.exe under it is run with -v
        /// and its stdout is searched for the substring with a case-sensitive match.
        /// </summary>
        public static bool MayaBatchOutputContains(
            RegistryKey root, string keyName, string valueName, string substring)
        {
            string modulesPath = GetRegistryValueString(root, keyName, valueName);
            if (string.IsNullOrEmpty(modulesPath))
            {
                return false; // Couldn't find valid Maya install path
            }

            // 'mayabatch.exe -v' is useful because it is closest to the
            // Maya standalone product we're building against, and if we
            // let it run using the full Maya.exe, the user would be forced
            // to wait for the Maya logo animation ot complete.
            string mayaFile = Path.Combine(modulesPath, @"bin\mayabatch.exe");
            string runOutput = GetProcStdOut(mayaFile, "-v", false);
            // If the run fails, the output is "" and the check is false unless substring is itself
            // "".
            return runOutput.Contains(substring);
        }
    }
}
