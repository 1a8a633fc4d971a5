using System;
using Microsoft.Win32;

namespace PreLanvalioDiagnostics
{
    /// <summary>
    /// Pre-checks run before the tools themselves: which .NET Framework versions this machine has.
    /// </summary>
    public class Checker
    {
        private const string NdpKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

        /// <summary>
        /// True when an installed framework has the expected major version and at least its minor
        /// version: a "vX.Y" key under the framework setup key, or the runtime running this check.
        /// </summary>
        public static bool ExpectedVersionExists(Version expected)
        {
            if (Matches(Environment.Version, expected))
            {
                return true;
            }

            RegistryKey ndp = Registry.LocalMachine.OpenSubKey(NdpKey);
            if (ndp == null)
            {
                return false;
            }

            foreach (string name in ndp.GetSubKeyNames())
            {
                Version installed;
                if (name.StartsWith("v") && Version.TryParse(name.Substring(1), out installed) && Matches(installed, expected))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool Matches(Version installed, Version expected)
        {
            return installed.Major == expected.Major && installed.Minor >= expected.Minor;
        }
    }
}
