/*
 * Console entry point that reads a build folder and a comma-separated list of object and scene
 * paths from the command line. It can also zip the results. It sorts the paths by suffix into
 * scene and object lists, registers the oxml persister and the schema resolver, and creates the
 * ObjectManager. It then passes both lists to Library.Collect and prints each path that comes
 * back. When -z is given, the same paths are written to a zip at the default or -f path.
 */
using System;
using System.Collections.Generic;

using System.Reflection;
using System.IO;

using Belravel.Atf;
using Pridaren.Dom;

using Home.Collect;
using Home.Core;
using Home.Object;

using Home.Core.CommandLine;

namespace Home.Collect.Console
{
    class Program
    {
        static void Main( string[] args )
        {
            string ApplicationId = "Home.Collect.Console";
            string VersionString = ApplicationId;
            Version ApplicationVer = new Version( 0, 0, 0, 0 );

            // Arguments and options are registered before Run parses args, and they are only read
            // after it.
            CommandLineFramework cmdLine = new CommandLineFramework( ApplicationId, VersionString, ApplicationVer );
            {
                cmdLine.Arguments.Register( (int)Cmd.Build, "build", "Path to build folder" );
                cmdLine.Arguments.Register( (int)Cmd.Files, "files", "Path(s) to *.oxml or *.scene files seperated by comma" );

                cmdLine.Options.Register( new Option( "z", "zip", "Zip up the files?", false ) );
                cmdLine.Options.Register( new Option( "f", "file", "Path of zip file to create", true ) );

                cmdLine.Run( args );
            }

            // Arguments are looked up by the same Cmd values used to register them. A missing
            // argument is caught by the empty-string checks below, which print a message and exit.
            string buildFolder = cmdLine.Arguments[ (int)Cmd.Build ];
            string files = cmdLine.Arguments[ (int)Cmd.Files ];
            if ( string.IsNullOrEmpty( buildFolder ) )
            {
                System.Console.WriteLine( "Build folder not specified" );
                return;
            }
            if ( string.IsNullOrEmpty( files ) )
            {
                System.Console.WriteLine( "Objects/Scenes not specified" );
                return;
            }

            bool zip = false;
            if ( cmdLine.Options.OptionProvided( "z" ) )
            {
                zip = true;
            }

            // The zip defaults to results.zip next to the running executable, and -f replaces it.
            // The path is checked only when -f is given, and only for syntax.
            string zipFilePath = Path.Combine( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ), "results.zip" );
            if ( cmdLine.Options.OptionProvided( "f" ) )
            {
                zipFilePath = cmdLine.Options.GetValue<string>( "f" );
                if ( IsValidFileName( zipFilePath ) == false )
                {
                    System.Console.WriteLine( "Output filename is not valid" );
                    return;
                }
            }

            List<string> objectFiles = new List<string>();
            List<string> sceneFiles = new List<string>();

            List<string> paths = new List<string>();
            // The split does not trim, so "a.oxml, b.scene" yields " b.scene" with a leading
            // space.
            paths.AddRange( files.Split( ',' ) );
            foreach ( string path in paths )
            {
                // Suffixes are compared in lowercase with no dot, so "b.SCENE" and "myscene" both
                // count as scenes. A path matching no suffix is silently dropped.
                if ( path.ToLower().EndsWith( "scene" ) || path.ToLower().EndsWith( "scproj" ) )
                {
                    sceneFiles.Add( path );
                }
                if ( path.ToLower().EndsWith( "oxml" ) )
                {
                    objectFiles.Add( path );
                }
            }

            ObjectManager.Instance = null;
            {
                // The mod project parent is the build folder's parent: for C:\mod\build it is
                // C:\mod.
                string modProjParent = new DirectoryInfo( buildFolder ).Parent.FullName;
                string libraryPath = Path.Combine( buildFolder, "objects" );

                Home.Core.FileUtils.Primer.Initialise();

                DomPersister.RegisterPersister( new ObjectFilePersister( "oxml" ) );
                {
                    // Schemas are read from the tools root. If that folder is missing, an
                    // exception ends the run before any collection happens.
                    string schemaDirectory = Path.Combine( PathUtils.GetToolsRoot(), "schema" );
                    if ( Directory.Exists( schemaDirectory ) == false )
                    {
                        throw new Exception( string.Format( "Schema directory {0} doesn't exist", schemaDirectory ) );
                    }
                    DomSchemaRegistry.SchemaResolver = new FileStreamResolver( schemaDirectory );
        
                    ObjectManager.Create( libraryPath, modProjParent, schemaDirectory, false );
                    {
                        Library Collect = new Library( System.Console.Out );
                        {
                            // Collection runs only after the persister, the schema resolver and
                            // the ObjectManager have been set up above.
                            List<string> filepaths = Collect.Collect( buildFolder, sceneFiles, objectFiles );
                            System.Console.WriteLine( string.Format( "Files found in: {0}", buildFolder ) );
                            foreach ( string file in filepaths )
                            {
                                System.Console.WriteLine( file );
                            }

                            if ( zip )
                            {
                                //Zip up the files that have been found.

                                System.Console.WriteLine( string.Format( "Adding files to zip: {0}", zipFilePath ) );
                                Collect.CreateZip( zipFilePath, filepaths, null, null );
                            }
                            System.Console.WriteLine( "Done." );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Constructing a FileInfo checks only the path's form, not whether the file exists.
        /// ArgumentException (which also covers ArgumentNullException), PathTooLongException and
        /// NotSupportedException make it return false. Any other exception propagates to the
        /// caller.
        /// </summary>
        private static bool IsValidFileName( string fileName )
        {
            bool result =  false;
	        try
	        {
	            FileInfo someFile = new FileInfo( fileName );
                result = true;
	        }
	        catch( ArgumentException )
            {
            }
            catch( PathTooLongException )
            {
            }
            catch ( NotSupportedException )
            {
            }
            return result;
        }

    }
}
