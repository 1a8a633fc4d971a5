using System;
using System.Collections.Generic;

namespace SceneEditor
{
    /// <summary>
    /// Entry point: "-unittest" runs the scripting DLLs' tests, "-functionaltest folder" runs the
    /// scripts in the folder, a file name opens that file, and no argument opens the editor.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            List<string> rest = new List<string>(args);
            ApplicationMode mode = rest.Count > 0 ? ApplicationMode.LaunchedWithFile : ApplicationMode.Normal;
            if (rest.Count > 0 && rest[0] == "-unittest")
            {
                mode = ApplicationMode.UnitTesting;
                rest.RemoveAt(0);
            }
            else if (rest.Count > 0 && rest[0] == "-functionaltest")
            {
                mode = ApplicationMode.FunctionalTesting;
                rest.RemoveAt(0);
            }
            // Run changes into the native bin folder, so a file named from where the editor was
            // started is made absolute first.
            if (mode == ApplicationMode.LaunchedWithFile)
            {
                rest[0] = System.IO.Path.GetFullPath(rest[0]);
            }
            LevelEditorApplication.Run(mode, rest.ToArray());
        }
    }
}
