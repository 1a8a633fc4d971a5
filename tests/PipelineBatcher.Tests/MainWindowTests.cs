/*
 * Tests the batcher's main window and its script generator using a config with one asset list, one
 * pipeline list and one task list. The first test writes that config to the default location,
 * opens the window, and clicks its tool-strip buttons to write the batch script and to save. It
 * then checks the script and the saved config. The second test builds Data in code and checks
 * escaping and task naming.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PipelineBatcher.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// The {0} in ProjectRoot is filled with the temp root. The second pipeline and the first
        /// task have no enable element, and the test expects both to be skipped. Repeat 2 should
        /// list HomeExport twice.
        /// </summary>
        private const string Config =
            "<Data><AssetLists><AssetList><Name>Props</Name><List><Asset><SearchPath>props/</SearchPath><Regexp>.*</Regexp><Enable>true</Enable></Asset></List></AssetList></AssetLists>" +
            "<PipelineLists><PipelineList><Name>Export</Name><List><Pipeline><DccCommand>HomeExport</DccCommand><Repeat>2</Repeat><Enable>true</Enable></Pipeline>" +
            "<Pipeline><DccCommand>HomeSkipped</DccCommand><Repeat>1</Repeat></Pipeline></List></PipelineList></PipelineLists>" +
            "<TaskLists><TaskList><Name>Nightly</Name><List><Task><CatalogueName>Props</CatalogueName><PipelineName>Export</PipelineName></Task>" +
            "<Task><CatalogueName>Props</CatalogueName><PipelineName>Export</PipelineName><Enabled>true</Enabled></Task></List></TaskList></TaskLists>" +
            "<Settings><ProjectRoot>{0}/</ProjectRoot><MayaScriptPath>scripts/</MayaScriptPath></Settings></Data>";

        /// <summary>
        /// Takes the first tool strip that is not a status strip, since StatusStrip derives from
        /// ToolStrip, and clicks the item whose text equals the caption. First throws if no item
        /// matches.
        /// </summary>
        private static void Click(Form window, string caption)
        {
            window.Controls.OfType<ToolStrip>().First(t => !(t is StatusStrip)).Items.Cast<ToolStripItem>().First(i => i.Text == caption).PerformClick();
        }

        [Fact]
        public void LoadsSavesAndWritesTheBatchScript()
        {
            string root = Path.Combine(Path.GetTempPath(), "batchertests");
            Directory.CreateDirectory(Path.Combine(root, "scripts"));
            // The config sits beside the running program (here the test host), so it is removed after.
            File.WriteAllText(DataIO.GetDefaultConfigFile(), string.Format(Config, root));
            try
            {
                using (MainWindow window = new MainWindow())
                {
                    window.Show();
                    Assert.Equal("Props", MainWindow.Data.AssetLists[0].Name);
                    Click(window, "Write script");
                    Click(window, "Save");
                }

                // Write script is expected to put tempBatch.mel in the configured script folder,
                // root/scripts.
                string script = File.ReadAllText(Path.Combine(root, "scripts/tempBatch.mel"));
                // The disabled first task still takes index 0.
                Assert.Contains("global proc BatchTask_0_1()", script);
                Assert.DoesNotContain("BatchTask_0_0", script);
                Assert.Contains("\"" + root + "/props/\"", script);
                // The two HomeExport lines come from Repeat 2; each is indented six spaces and
                // ends in \n.
                Assert.Contains("      \"HomeExport\",\n      \"HomeExport\"\n", script);
                Assert.DoesNotContain("HomeSkipped", script);
                // Paths read back relative stay as they were.
                Assert.Contains("<MayaScriptPath>scripts/</MayaScriptPath>", File.ReadAllText(DataIO.GetDefaultConfigFile()));
            }
            finally
            {
                File.Delete(DataIO.GetDefaultConfigFile());
            }
        }

        [Fact]
        public void EscapesValuesForMelAndWritesTasksWhoseListsAreGone()
        {
            Data data = new Data();
            AssetList props = new AssetList();
            props.Name = "Props";
            props.List.Add(new Asset { Regexp = @".*\.ma", Comment = "the \"old\" set", Enable = true });
            data.AssetLists.Add(props);
            TaskList tasks = new TaskList();
            // Both tasks name lists that data does not hold. The test still expects a call for the
            // second task, BatchTask_0_1, so a missing list does not drop the task.
            tasks.List.Add(new Task { CatalogueName = "Props", PipelineName = "Renamed", Enabled = true });
            tasks.List.Add(new Task { CatalogueName = "Renamed", PipelineName = "Renamed", Enabled = true });
            data.TaskLists.Add(tasks);

            string script = ScriptGenerator.MakeScript(data);
            // MEL reads \\ as one backslash and \" as a quote.
            Assert.Contains("      \".*\\\\.ma\"\n", script);
            Assert.Contains("      \"the \\\"old\\\" set\"\n", script);
            Assert.Contains("   BatchTask_0_1();\n", script);
        }
    }
}
