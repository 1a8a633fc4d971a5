/*
 * Exercises the pipeline library using pipelines that XmlSerializer reads from inline XML. The
 * tests cover alias resolution, task failures, round trips of export settings files, sub-pipeline
 * arguments and parsing of validation output. The settings tests save to fixed temp file names and
 * load them back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Home.Core;
using PipelineLib;
using Xunit;

namespace PipelineLib.Tests
{
    public class PipelineLibTests
    {
        /// <summary>
        /// Every callback does nothing except OnExecuteTask, which returns true so that each task
        /// is allowed to run without any user interface.
        /// </summary>
        private class Listener : PipelineProgressListener
        {
            public override void OnBatchProgress(int index, int count) { }
            public override void OnPipelineProgress(int index, int count) { }
            public override bool OnExecuteTask(PipelineLib.Process proc, string group) { return true; }
            public override void OnExecutedTask(PipelineLib.Process proc, string group) { }
            public override void OnProcessOutput(object sender, DataReceivedEventArgs e) { }
        }

        // Reads a pipeline file the way PipelineServices.LoadPipelineFile does.
        private static HomePipeline Load(string xml)
        {
            return (HomePipeline)new XmlSerializer(typeof(HomePipeline)).Deserialize(new StringReader(xml));
        }

        [Fact]
        public void ResolverReplacesLongestAliasFirstAndReadsAliasFiles()
        {
            // $IN_FILE uses $IN in its value and also starts with $IN. Replacing the longer key
            // first turns $IN_FILE.ma into in/chair.ma. Replacing $IN first would give in_FILE.ma
            // instead.
            HomePipeline pipeline = Load("<PipelineSetClass><AliasSet><Alias key=\"$IN\" value=\"in\" /><Alias key=\"$IN_FILE\" value=\"$IN/chair\" /></AliasSet></PipelineSetClass>");
            Assert.Equal("in/chair.ma", pipeline.GetStringResolver().ResolveString("$IN_FILE.ma"));

            LinkedList<Dictionary<string, string>> list = new LinkedList<Dictionary<string, string>>();
            // Quotes keep "two words" as one value, and the later $A=3 is expected in the last
            // dictionary of the list.
            StringResolver.ParseAliasFile(new StringReader("$A=1 $B=\"two words\"\n$A=3"), ref list);
            Assert.Equal("two words", list.First.Value["$B"]);
            Assert.Equal("3", list.Last.Value["$A"]);
        }

        [Fact]
        public void FailingOrMissingProgramsStopThePipeline()
        {
            HomePipeline pipeline = Load(
                "<PipelineSetClass><ProcessSet>" +
                "<Process id=\"F\"><Description>False</Description><ProcessType>Run</ProcessType><Command>/bin/false</Command></Process>" +
                "<Process id=\"M\"><Description>Missing</Description><ProcessType>Run</ProcessType><Command>/no/such/program</Command></Process>" +
                "</ProcessSet><PipelineSet>" +
                "<Pipeline name=\"Fails\"><ProcessSet><Process id=\"F\" /></ProcessSet></Pipeline>" +
                "<Pipeline name=\"Missing\"><ProcessSet><Process id=\"M\" /></ProcessSet></Pipeline>" +
                "</PipelineSet></PipelineSetClass>");

            // The pipeline is looked up as "fails" though it is declared as Fails, so the lookup
            // is expected to ignore case. /bin/false exits with a nonzero code and gives the
            // failed message with the task's description; a path that cannot be started gives the
            // could-not-start message.
            Exception failed = Assert.Throws<PipelineExecutionException>(() => pipeline.GetNamedPipeline("fails").Execute(new StringResolver(), new Listener(), new ManualResetEvent(false)));
            Assert.Equal("The task 'False' failed.", failed.Message);
            Exception missing = Assert.Throws<PipelineExecutionException>(() => pipeline.GetNamedPipeline("Missing").Execute(new StringResolver(), new Listener(), new ManualResetEvent(false)));
            Assert.Equal("Could not start task 'Missing'", missing.Message);
        }

        [Fact]
        public void ExportSettingsRoundTripAndPickTickedGroups()
        {
            // Process P is used three times: in group Meshes, in group Lights, and once with no
            // group. Lights also carries a UI override with profile Internal.
            HomePipeline pipeline = Load("<PipelineSetClass><ProcessSet><Process id=\"P\" /></ProcessSet><PipelineSet><Pipeline name=\"Scene\">" +
                "<ProcessSet><Process id=\"P\" group=\"Meshes\" /><Process id=\"P\" group=\"Lights\" /><Process id=\"P\" /></ProcessSet>" +
                "<UiOverrides><UiOverride group=\"Lights\" profile=\"Internal\" uiEnabled=\"false\" /></UiOverrides></Pipeline></PipelineSet></PipelineSetClass>");
            string file = Path.Combine(Path.GetTempPath(), "pipelinelibtests.export.xml");
            ExportSettingsSet set = new ExportSettingsSet("Scene");
            set.Add(new ExportSettings("Full"));
            // After Lights is unticked and the set is reloaded, Meshes is expected as the only
            // group name, and the ungrouped step is not listed.
            set.CurrentSettings.SetGroupTicked("Lights", false);
            set.CurrentSettings.Aliases.Add("$QUALITY", "high");
            set.Save(file);

            ExportSettingsSet loaded = ExportSettingsSet.Load(file);
            Assert.Equal(new[] { "Meshes" }, loaded.CurrentSettings.GetGroupNames(loaded.Pipeline));
            Assert.Equal("high", loaded.CurrentSettings.Aliases["$QUALITY"].Value);
            // The profile string Internal is expected to map to ProfileType.kInternal.
            Assert.Equal(Config.ProfileType.kInternal, pipeline.GetNamedPipeline("Scene").UiOverrides[0].ProfileType);

            // A root element of another type makes Load throw InvalidOperationException with this
            // message.
            File.WriteAllText(file, "<Other />");
            Assert.Equal("Xml document does not conform to known types", Assert.Throws<InvalidOperationException>(() => ExportSettingsSet.Load(file)).Message);
        }

        [Fact]
        public void AnEmptySettingsSetLoadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "pipelinelibtests.empty.xml");
            // A set with no settings still saves, and loading it back keeps its pipeline id.
            new ExportSettingsSet("Scene").Save(file);
            ExportSettingsSet loaded = ExportSettingsSet.Load(file);
            Assert.Equal("Scene", loaded.PipelineId);
            Assert.Empty(loaded);
        }

        [Fact]
        public void SubPipelineStepKeepsEachArgument()
        {
            PipelineLib.Process step = new PipelineLib.Process();
            step.ProcessType = ProcessType.RunPipeline;
            // A leading caret is expected to turn into $ and the rest of the argument is resolved,
            // so ^A=$IN yields $A=in. The two arguments stay separate.
            step.Arguments.Add("^A=$IN");
            step.Arguments.Add("^B=2");
            StringResolver resolver = new StringResolver();
            resolver.Add("$IN", "in");
            Assert.Equal(new[] { "$A=in", "$B=2" }, step.Resolve(resolver).Arguments);
        }

        [Fact]
        public void ValidationEntryOfAnUnknownTypeIsAReport()
        {
            ProcessOutputParse parse = new ProcessOutputParse();
            List<string> entries = new List<string>();
            // The handler records the type and the message. An Info type, which the parser does
            // not know, comes out as Report.
            parse.ParsedOutput += (type, message, cause, detail, aliases) => entries.Add(type + ": " + message);
            parse.LogProcessOutput_SingleLine("<entry><type>Info</type><message>3 meshes</message></entry>");
            Assert.Equal(new[] { "Report: 3 meshes" }, entries);
        }
    }
}
