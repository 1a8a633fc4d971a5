/*
 * Checks the installed Python and PS3 target manager versions for the diagnostics requirements.
 * Each check method matches the Requirement.Test signature, ignores its args and runs an external
 * program through QueryHelpers.GetProcStdOut. It then parses the first line of that program's
 * output into a Version and passes only when that equals the recommended version from Config. On
 * failure it fills InfoMessage with help text, and the Python check also sets AppendMessage.
 * PythonInstallPath separately reads the Python 2.6 install folder from the registry.
 */
using System;
using Microsoft.Win32;
using LanvalioDiagnosticsDialog.Requirements;
using Home.Core;

namespace LanvalioDiagnosticsDialog.Queries
{
    public class QueryMisc
    {
        /// <summary>
        /// Returns the default value of the PythonCore 2.6 InstallPath key, or null when that key
        /// exists under neither hive.
        /// </summary>
        public static string PythonInstallPath()
        {
            RegistryKey keyWin32        = Registry.CurrentUser;
            RegistryKey keyWin64        = Registry.LocalMachine;
            RegistryKey keyPythonWin32  = keyWin32.OpenSubKey(@"Software\Python\PythonCore\2.6\InstallPath");
            RegistryKey keyPythonWin64  = keyWin64.OpenSubKey(@"Software\Python\PythonCore\2.6\InstallPath");
            // The current-user key wins, and the local-machine key is used only when the
            // current-user one is missing.
            RegistryKey keyPython       = keyPythonWin32 ?? keyPythonWin64;

            if (keyPython == null)
                { return null; }
            
            // GetValue("") reads the key's unnamed default value, and if that value is absent the
            // cast yields null.
            return (string) keyPython.GetValue("");
        }
        
        /// <summary>
        /// Runs python -V, then parses and compares its output; the args are not read.
        /// </summary>
        public static RequirementResult PythonInstalled(string[] args)
        {
            string pythonOutput = QueryHelpers.GetProcStdOut("python", "-V", true); // Send "Python -V" command (note capitalised 'v').
            Version pythonVersion = ParsePythonVersionString(pythonOutput);
            
            bool result = (pythonVersion == Home.Core.Config.Instance.PythonRecVer);

            RequirementResult r = new RequirementResult();
            r.Result = result;

            if (!result)
            {
                // The short message goes to AppendMessage and the longer setup guide below goes to
                // InfoMessage; both are set only on failure.
                r.AppendMessage = String.Format("Python missing from 'PATH' - see info for help.");
            }

            if (!result)
            {
                // Create message.
                string info  = "";
                info        += "Python setup is required to run specific LANVALIO scripts.\n";
                info        += "\n";
                info        += "== Setup Instructions ==\n";
                info        += "1. Python 2.6.6 must be installed.\n";
                info        += "2. Installation folder exists on PATH environment variable.\n";
                info        += "   (This is a standard Python procedure; if you need help, see 'Editing the PATH' or ask your systems administrator.)\n";
                info        += "\n";
                info        += "== To verify your setup ==\n";
                info        += "- Open a new commandline prompt: 'Start > Run > cmd'\n";
                info        += "- Run this command: 'python -V'\n";
                info        += "- A correct setup will report: 'Python 2.6.6'\n";
                info        += "- An incorrect setup will respond with an error message, or report a different Python.\n";
                info        += "\n";
                info        += "\n";
                info        += "\n";
                info        += "== Warnings on editing your PATH ==\n";
                info        += "- Locate your Python install location first.\n";
                info        += "- Edit with caution, especially regarding accidentally deleting original data.\n";
                info        += "- If you are unsure at any point, seek help from your systems administrator.\n";
                info        += "\n";
                info        += "== Editing the PATH on Windows 7 ==\n";
                info        += "1 Computer > Right-Click > Properties\n";
                info        += "2 Advanced System Settings > Advanced > Environment Variables\n";
                info        += "3 System variables > Path > Edit...\n";
                info        += "4 Variable value > Add a semi-colon and your Python installation path to the end of the original value.\n";
                info        += "e.g. <Original Value>;C:\\Pythonxx\n";
                info        += "5 Click OK. Optionally exit all related dialogs.\n";
                info        += "6 Close and run the LanvalioDiagnostic tool again to confirm your setup.\n";
                info        += "\n";
                info        += "== Editing the PATH on Windows XP ==\n";
                info        += "1 My Computer > Right-Click > Properties\n";
                info        += "2 Advanced > Environment Variables\n";
                info        += "3 System variables > Path > Edit...\n";
                info        += "4 Variable value > Add a semi-colon and your Python installation path to the end of the original value.\n";
                info        += "e.g. <Original Value>;C:\\Pythonxx\n";
                info        += "5 Click OK. Optionally exit all related dialogs.\n";
                info        += "6 Close and run the LanvalioDiagnostic tool again to confirm your setup.\n";

                r.InfoMessage = info;
            }

            return r;
        }

        /// <summary>
        /// Grab Python Version.
        /// Given "Python 2.6.4\r\n" this returns the parsed string: "2.6.4".
        /// </summary>
        /// <param name="pythonOutput">"Python -V" result (note capital 'V'). Example: "Python 2.6.6\r\n".</param>
        /// <returns>The python version parsed from the given output. <c>null</c> if the version could not be parsed.</returns>
        public static Version ParsePythonVersionString(string pythonOutput)
        {
            // Splits only on CRLF: "Python 2.6.6" followed by CRLF gives "Python 2.6.6" and an
            // empty string, and output with no CRLF stays a single element.
            string[] brokenStack = pythonOutput.Split(new string[]{"\r\n"}, StringSplitOptions.None);
            string pyVersion = brokenStack[0]; // Expecting the first component to contain the version.

            // The prefix check is case-sensitive, and any other first line, such as an error
            // message, returns null.
            if (!pyVersion.StartsWith("Python "))
                { return null; } // Was error text (not <required/> version)

            // At this point we can assume version exists, i.e. Python is installed.
            Version parsedVersionString;
            try
            {
                string pyVersionNumber = pyVersion.Substring("Python ".Length);
                // The Version constructor needs two to four numeric parts, so "2.7rc1" or a bare
                // "3" throws, and the catch turns that into null.
                parsedVersionString = new Version(pyVersionNumber);
            }
            catch (Exception)
            {
                // "Python -V" was valid, but we couldn't extract a valid version number from it.
                parsedVersionString = null;
            }

            return parsedVersionString;
        }

        /// <summary>
        /// Runs ps3run.exe from the bin folder under SN_PS3_PATH and compares the version it prints
        /// with Config's TmRecVer.
        /// </summary>
        public static RequirementResult Ps3TmInstalled(string[] args)
        {
            string SNPS3Path = System.Environment.GetEnvironmentVariable("SN_PS3_PATH");
            // An unset SN_PS3_PATH is null and concatenates as empty, so the path is then just
            // \bin\ps3run.exe.
            string BELRAVEL_PS3_EXE = SNPS3Path + "\\bin\\ps3run.exe";
            
            string tmExeStdOut = QueryHelpers.GetProcStdOut(BELRAVEL_PS3_EXE, "", false);
            Version tmExeVersion = ParseTmVersionString(tmExeStdOut);

            bool isPresent = (tmExeVersion != null);
            bool isCorrectVersion = (tmExeVersion == Config.Instance.TmRecVer);
            // "None" is reported when no version could be parsed, and the Version is formatted
            // only when one is present.
            string tmInstalledVersion = (isPresent) ? tmExeVersion.ToString() : "None";


            RequirementResult r = new RequirementResult();
            r.Result = isCorrectVersion;
            // On failure InfoMessage shows the installed and required versions on two lines;
            // AppendMessage is left unset.
            if (!isCorrectVersion)
            {
                string info = "";
                info += String.Format("Version installed: {0}\n", tmInstalledVersion);
                info += String.Format("Version required: {0}\n", Config.Instance.TmRecVer);
                r.InfoMessage = info;
            }

            return r;
        }

        public static Version ParseTmVersionString(string ps3RunExeStdout)
        {
            // Null or empty output returns null before any splitting.
            if (String.IsNullOrEmpty(ps3RunExeStdout))
                { return null; }

            string[] brokenStack = ps3RunExeStdout.Split(new string[]{"\r\n"}, StringSplitOptions.None);
            string ps3RunVersion = brokenStack[0]; // Expecting the first component to contain the version.

            if (!ps3RunVersion.StartsWith("PS3RUN v"))
                { return null; } // Was error text (not <required/> version)

            // For example, a first line "PS3RUN v3.1.0 (build)" becomes "3.1.0 (build)" once the
            // prefix is removed, and splitting on spaces keeps "3.1.0".
            string ps3RunVerNum = ps3RunVersion.Substring("PS3RUN v".Length);
            string[] trimmedVerParts = ps3RunVerNum.Split(new char[]{' '});
            ps3RunVerNum = trimmedVerParts[0];
            
            Version parsedVersionString;
            try
            {
                // Text that Version cannot parse leaves null, which Ps3TmInstalled reports as
                // None.
                parsedVersionString = new Version(ps3RunVerNum);
            }
            catch (Exception)
            {
                // No version text found.
                parsedVersionString = null;
            }

            return parsedVersionString;
        }
    }
}
