/*
 * Starts the object editor as a command-line script run when arguments are given, otherwise as the
 * GUI.
 */
using System;
using Home.Core.CommandLine;
using Home.ObjectEditor;

namespace ObjectEditor.Application
{
    internal static class Program
    {   
        [STAThread]
        static void Main()
        {
            string[] Arguments = Environment.GetCommandLineArgs();

            // GetCommandLineArgs puts the executable path first, so a length above 1 means the
            // user passed at least one argument.
            if( Arguments.Length > 1 ) {

                CommandLineFramework Framework = new CommandLineFramework( "", "", new Version( 0, 0, 0, 0 ) );           
                // Claims that leading executable path as positional argument 0.
                Framework.Arguments.Register( 0, "CallingExecutable", "CallingExecutable" );
                Framework.Options.Register( new Option( "t", "testing", true ) );
                Framework.Options.Register( new Option( "s", "script", "Path to script file", true ) );

                try {

                    Framework.Run( Arguments );

                    // Options not given stay null and are passed on as null.
                    string TestProject = null;
                    string ScriptFile = null;
                    if( Framework.Options.OptionProvided( "t" ) ) TestProject = Framework.Options.GetValue<string>( "t" );
                    if( Framework.Options.OptionProvided( "s" ) ) ScriptFile = Framework.Options.GetValue<string>( "s" );
                   
                    ObjectEditorApplication.Run( ApplicationMode.CommandLineScript, TestProject, ScriptFile );

                } catch( Exception E ) {
                    Console.Error.WriteLine( E.Message );
                    // Parse or run errors become a message on stderr and a nonzero exit status
                    // instead of an unhandled exception.
                    Environment.ExitCode = 1;
                }

            } else {
                ObjectEditorApplication.Run( ApplicationMode.GUI, "" );
            }
        }
    }
}
