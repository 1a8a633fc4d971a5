/*
 * Parses the command line for a source ATGi file, a destination directory and four optional
 * switches, then hands them to an ATGiReferenceProcessor that does the copying. Main registers the
 * descriptors with the shared ArgParser and parses. On a parse error it prints the message and
 * usage and exits before any processing. Parsed values are read back by name, AutoSync forces
 * Perforce on, and an exception from processing is printed in red instead of propagating.
 */
using System;
using System.Collections.Generic;

using Home.Core.Args;

using ATGiReferenceLib;

namespace ATGiCopy
{
    class Program
    {
        static void Main(string[] args)
        {
            Home.Core.Config.SetInvariantCulture();

            ArgParser lArgParser = ArgParser.Instance;

            // SourceFile and Destination pass true in the fourth position, while the four bool
            // switches pass false. The names given here are the keys read back with GetArgument
            // below, so renaming one means changing both places.
            ArgDescriptor lSourceAtgiFileArgDesc = new ArgDescriptor("SourceFile", "sf", typeof(string), 
                                                                     true, string.Empty, "The source ATGi to Process");
            lArgParser.AddArgument(lSourceAtgiFileArgDesc);

            ArgDescriptor lDestinationArgDesc = new ArgDescriptor("Destination", "dest", typeof(string), 
                                                                  true, string.Empty, "The destination directory to copy to");
            lArgParser.AddArgument(lDestinationArgDesc);

            ArgDescriptor lPerforceArgDesc = new ArgDescriptor("UsePerforce", "up", typeof(bool), 
                                                               false, false, "Whether to integrate into perforce");
            lArgParser.AddArgument(lPerforceArgDesc);

            ArgDescriptor lAutoSyncDesc = new ArgDescriptor("AutoSync", "as", typeof(bool),
                                                               false, false, "Whether to auto sync latest from perforce ( requires the /UsePeforce flag to be set)");
            lArgParser.AddArgument(lAutoSyncDesc);

            ArgDescriptor lAutoZipDesc = new ArgDescriptor("Zip", "z", typeof(bool),
                                                               false, false, "Create a zip of the ATGi and references");
            lArgParser.AddArgument(lAutoZipDesc);

            ArgDescriptor lIgnoreErrorsDesc = new ArgDescriptor("IgnoreErrors", "ie", typeof(bool),
                                                                false, false, "Whether to keep going even if errors are encountered");
            lArgParser.AddArgument(lIgnoreErrorsDesc);

            try
            {
                // Any ArgParserException is handled by printing usage and returning, so the
                // processor is never created after a failed parse.
                lArgParser.Run(args);
            }
            catch (ArgParserException lException)
            {
                System.Console.WriteLine("ATGiCopy.exe (c) SOLROLIA 2007");
                System.Console.WriteLine("The following error occured :\n{0}", lException.Message);
                System.Console.WriteLine("\nUsage");
                IEnumerable<string> lUsage = lArgParser.GetUsage();
                foreach (string lString in lUsage)
                {
                    System.Console.WriteLine(lString);
                }
                return;
            }

            // Each cast must match the typeof given in that argument's descriptor. A mismatch
            // would throw here, outside both try blocks.
            string lSourceFile          = (string)lArgParser.GetArgument("SourceFile").Value;
            string lDestination         = (string)lArgParser.GetArgument("Destination").Value;
            bool   lUsePerforce         = (bool)lArgParser.GetArgument("UsePerforce").Value;
            bool   lAutoSync            = (bool)lArgParser.GetArgument("AutoSync").Value;
            bool   lAutoZip             = (bool)lArgParser.GetArgument("Zip").Value;
            bool   lIgnoreErrors        = (bool)lArgParser.GetArgument("IgnoreErrors").Value;

            // AutoSync implies Perforce: passing only AutoSync leaves UsePerforce at its false
            // default, but lUsePerforce becomes true here.
            if (lAutoSync)
            {
                lUsePerforce = true;
            }

            // Only trailing spaces are stripped, so "C:\out  " becomes "C:\out". Tabs and trailing
            // slashes are kept.
            lDestination = lDestination.TrimEnd(' ');

            ATGiReferenceProcessor lRefProcessor = new ATGiReferenceProcessor(lSourceFile, lAutoSync, lUsePerforce, lAutoZip);
            // IgnoreErrors is set after construction and must be in place before Process runs.
            lRefProcessor.IgnoreErrors = lIgnoreErrors;

            try
            {
                lRefProcessor.Process(lDestination);
            }
            catch (Exception lException)
            {
                // The previous colour is saved and restored so that only the error line is red.
                // Main then returns normally.
                ConsoleColor lBefore = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("Error : {0}", lException.Message);
                Console.ForegroundColor = lBefore;
            }
        }
    }
}
