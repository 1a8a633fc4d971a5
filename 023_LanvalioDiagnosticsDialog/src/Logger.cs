/*
 * Keeps a log writer and path in static fields that every caller shares through three internal
 * static methods.
 */
using System.IO;

namespace LanvalioDiagnosticsDialog
{
    class Logger
    {
        static StreamWriter ms_logWriter;
        static string       ms_logPath;

        internal static void StartNewFile()
        {
        }

        internal static void WriteLine(string text)
        {
        }

        internal static void SaveAndShowFile()
        {
        }
    }
}
