/*
 * Runs the launcher from throwaway XML configs in which the launcher tool chains an Env setup and
 * a Run setup. The tests check exit codes, environment tasks and macro resolution. The constructor
 * primes the working directory and sets the program's logger, because Launch needs both before it
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Launcher;
using Xunit;

namespace Launcher.Tests
{
    public class LaunchTests
    {
        public LaunchTests()
        {
            // Program.Main primes the working directory and sets the launcher's logger before any
            // launch; the tests do the same.
            Home.Core.FileUtils.Primer.Initialise();
            // LauncherLogger is a static property on Launcher.Program and is set by reflection. It
            // is set again for each test, because xUnit creates a new class instance per test.
            typeof(Launch).Assembly.GetType("Launcher.Program").GetProperty("LauncherLogger")
                .SetValue(null, log4net.LogManager.GetLogger("LauncherTests"));
        }

        /// <summary>
        /// Each call writes a new randomly named temp file. The xsi prefix is declared so that
        /// tasks can name their type with xsi:type.
        /// </summary>
        private static string MakeConfig(string tasks)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(path,
                "<Config xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Setups>" + tasks +
                "</Setups><Launchers><Launcher id=\"tool\"><Setups>Env Run</Setups></Launcher></Launchers></Config>");
            return path;
        }

        [Fact]
        public void RunsSetupsWithEnvironmentAndMacrosAndReturnsTheProgramsExitCode()
        {
            string outFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The macro task defines Greeting from $(who), which RunLaunch is given as "there".
            // SetEnv followed by Append on LT_LIST is expected to give a;b, and the shell's exit 7
            // becomes the launch's result.
            string config = MakeConfig(
                "<Setup id=\"Env\"><Tasks>" +
                "<Task xsi:type=\"StringMacroTask\" search=\"Greeting\" replace=\"hi $(who)\" />" +
                "<Task xsi:type=\"SetEnvTask\" name=\"LT_GREETING\" value=\"$(Greeting)\" />" +
                "<Task xsi:type=\"SetEnvTask\" name=\"LT_LIST\" value=\"a\" />" +
                "<Task xsi:type=\"AppendEnvTask\" name=\"LT_LIST\" value=\"b\" />" +
                "</Tasks></Setup>" +
                "<Setup id=\"Run\"><Tasks><Task xsi:type=\"LaunchTask\" exe=\"/bin/sh\" " +
                "args=\"-c &quot;echo $LT_GREETING $LT_LIST &gt; " + outFile + "; exit 7&quot;\" /></Tasks></Setup>");

            int exitCode = new Launch(config).RunLaunch("tool", new string[0],
                new Dictionary<string, string> { { "$(who)", "there" } });

            Assert.Equal(7, exitCode);
            Assert.Equal("hi there a;b", File.ReadAllText(outFile).Trim());
        }

        [Fact]
        public void AMissingSetupStopsTheLaunchWithOne()
        {
            // Only Run is defined, so the Env setup that tool names is missing and the launch
            // returns 1.
            string config = MakeConfig("<Setup id=\"Run\"><Tasks><Task xsi:type=\"LaunchTask\" exe=\"/bin/false\" /></Tasks></Setup>");

            Assert.Equal(1, new Launch(config).RunLaunch("tool", new string[0], new Dictionary<string, string>()));
        }

        [Fact]
        public void MacrosResolveThroughEachOtherAndASelfReferenceStops()
        {
            Dictionary<string, string> macros = new Dictionary<string, string>
            {
                { "$(a)", "<$(b)>" }, { "$(b)", "B" }, { "$(loop)", "x$(loop)" }
            };

            Assert.Equal("<B>", ResolveUtils.ResolveString("$(a)", macros));
            // $(loop) expands into itself. The test only expects at least three x's, so resolution
            // must stop rather than recurse without end.
            Assert.StartsWith("xxx", ResolveUtils.ResolveString("$(loop)", macros));
        }
    }
}
