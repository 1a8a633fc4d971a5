/*
 * Keeps command-line settings in one shared instance, reached through the static Get property and
 * seeded with built-in defaults for description, executable path and title. Parse empties the file
 * and action lists, then walks the arguments. Each recognized flag takes the next argument as its
 * value, and unrecognized tokens are skipped. Callers read the properties after Parse has run.
 */
using System;
using System.Collections.Generic;

namespace SourceControlDialog
{
    class CmdLineOptions
    {
        private List<string> _files = new List<string>();
        private List<int> _actions = new List<int>();
        private string _description = "<description>";
        private string _sourceControlExe = @"D:/Online/Hub/Tools/Utilities/PerforceManager.exe";
        private string _appTitle = @"Checkin/Checkout Review";
        private bool _silent;

        internal static CmdLineOptions Get
        {
            get { return _singleton; }
            set { _singleton = value; }
        }
        public string AppTitle { get { return _appTitle; } set { _appTitle = value; } }
        public List<string> Files { get { return _files; } set { _files = value; } }
        public List<int> Actions { get { return _actions; } set { _actions = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public string SourceControlExe { get { return _sourceControlExe; } set { _sourceControlExe = value; } }
        public bool Silent { get { return _silent; } set { _silent = value; } }

        /// <summary>
        /// Settings not named in args keep their earlier values; only the two lists are reset.
        /// </summary>
        public void Parse( string[] args )
        {
            _files.Clear();
            _actions.Clear();

            for (int i = 0; i < args.Length; i++)
            {
                string token = args[i];

                // Each case's ++i steps past the consumed value, so the loop never reads that
                // value as a flag.
                switch (token)
                {
                    case "-f": _files.Add( args[++i] ); break;
                    // Values are read as 16-bit integers, so non-numeric text or anything outside
                    // -32768..32767 throws before the value is widened to int.
                    case "-a": _actions.Add( ( int ) Convert.ToInt16( args[++i] ) ); break;
                    case "-desc": _description = args[ ++i ]; break;
                    case "-exe": _sourceControlExe = args[ ++i ]; break;
                    case "-title" : _appTitle = args[++i]; break;
                    // Only the exact text "1" enables silent mode; "true" or "0" set it false.
                    case "-silent": _silent = args [ ++i ] == "1"; break;
                    default: break;
                }
            }
        }

        private static CmdLineOptions _singleton = new CmdLineOptions();
    }
}
