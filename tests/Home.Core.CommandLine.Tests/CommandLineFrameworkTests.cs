/*
 * Tests CommandLineFramework's parsing of options and positional arguments using xUnit facts. Make
 * builds a fresh framework for each test. It has two validated positional arguments (an existing
 * file, then an existing directory), needs at least one argument, and registers an enum-checked
 * valued option plus two options written in short|long form. The first fact goes through Run. The
 * others call Parse, which runs Options.Parse before Arguments.Parse on the same list, passed by
 * ref, so the arguments step sees only what the options step leaves. Temporary files give the file
 * check something that exists, and each fact deletes them at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Home.Core.CommandLine;
using Home.Core.CommandLine.Exceptions;
using Xunit;

namespace Home.Core.CommandLine.Tests
{
    public class CommandLineFrameworkTests
    {
        /// <summary>
        /// Supplies the names EnumValidation accepts for -t; a value outside it, such as Lounge, is
        /// rejected with OptionValueTypeMisMatch.
        /// </summary>
        private enum Kind { Public, Club, Video_ }

        private static CommandLineFramework Make()
        {
            CommandLineFramework clf = new CommandLineFramework("tool", "test tool", new Version(1, 0));
            // Index 0 must name an existing file. Index 1 passes true to FilepathValidation, and
            // the facts show it then checks for a directory, throwing DirectoryNotFoundException
            // when the directory is missing.
            clf.Arguments.Register(0, "INPUT_FILE", "input", new FilepathValidation());
            clf.Arguments.Register(1, "OUTPUT_DIRECTORY", "output", new FilepathValidation(true));
            // Only one positional argument is required, so the output directory may be left out;
            // with none at all Parse throws IncorrectArgumentNumberProvided.
            clf.Arguments.RegisterMinimumCount(1);
            clf.Options.Register(new Option("t", "scene-type", "type", true, false, new EnumValidation(typeof(Kind))));
            // The trailing colon on count marks it as taking a value, as -count 7 and -n -5 show,
            // while zip takes none.
            clf.Options.Register("z|zip");
            clf.Options.Register("n|count:");
            return clf;
        }

        [Fact]
        public void ParsesOptionsAndValidatedArguments()
        {
            string file = Path.GetTempFileName();
            CommandLineFramework clf = Make();

            // Options come before, between and after the positional words, and long names are
            // given with a single dash.
            clf.Run(new[] { "-t", "Video", file, "-zip", "-count", "7", Path.GetTempPath() });

            Assert.Equal("Video", clf.Options.GetValue<string>("scene-type"));
            // Read by the short name n although it was given as -count, so either name reaches the
            // same option.
            Assert.Equal(7, clf.Options.GetValue<int>("n"));
            Assert.True(clf.Options.OptionProvided("z"));
            // v was never registered, and OptionProvided returns false instead of throwing.
            Assert.False(clf.Options.OptionProvided("v"));
            Assert.Equal(file, clf.Arguments[0]);
            Assert.Equal(Path.GetTempPath(), clf.Arguments[1]);
            File.Delete(file);
        }

        // The steps Run takes; Run itself would then print usage, naming the test host.
        private static CommandLineFramework Parse(params string[] args)
        {
            CommandLineFramework clf = Make();
            List<string> list = new List<string>(args);
            clf.Options.Parse(ref list);
            clf.Arguments.Parse(ref list);
            return clf;
        }

        [Fact]
        public void TakesANegativeNumberAsAnOptionValue()
        {
            string file = Path.GetTempFileName();
            // -5 starts with a dash yet is taken as n's value, and the file still lands at
            // argument 0.
            CommandLineFramework clf = Parse("-n", "-5", file);
            Assert.Equal(-5, clf.Options.GetValue<int>("n"));
            Assert.Equal(file, clf.Arguments[0]);
            File.Delete(file);
        }

        [Fact]
        public void RejectsBadValuesAndMissingArguments()
        {
            string file = Path.GetTempFileName();
            // -z alone leaves no positional argument, which is below the minimum of one.
            Assert.Throws<IncorrectArgumentNumberProvided>(() => Parse("-z"));
            // The existing file joined by a comma to a missing path still raises
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Parse(file + ",/no/such.file"));
            Assert.Throws<DirectoryNotFoundException>(() => Parse(file, "/no/such/dir"));
            Assert.Throws<OptionValueTypeMisMatch>(() => Parse("-t", "Lounge", file));
            // -t is the last word, so no value follows it.
            Assert.Throws<OptionValueNotProvided>(() => Parse(file, "-t"));
            // -z and -zip name the same option, so giving both counts as a duplicate.
            Assert.Throws<DuplicateOptionProvided>(() => Parse("-z", "-zip", file));
            // Indexing Options by a registered name that was not provided throws, unlike
            // OptionProvided, which returns false.
            Assert.Throws<InvalidOptionRequest>(() => Parse(file).Options["z"]);
            File.Delete(file);
        }
    }
}
