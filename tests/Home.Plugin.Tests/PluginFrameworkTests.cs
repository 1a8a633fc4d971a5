/*
 * Tests that PluginFramework runs every configured plugin, returns one result per plugin in the
 * order they were added, and writes each result's messages to an XML log. Two ExamplePlugin
 * instances and a plugin that always throws are run together. The test then compares the log
 * entries in order and checks that ProcessPlugins throws once LogFile is cleared while logging
 * stays on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Home.Plugin;
using Xunit;

namespace Home.Plugin.Tests
{
    public class PluginFrameworkTests
    {
        /// <summary>
        /// Run always throws, so the framework's handling of a failing plugin is exercised; the
        /// test expects that failure to come back as a fatal message that carries the exception
        /// text.
        /// </summary>
        private class ThrowingPlugin : PluginBase
        {
            public override PluginResult Run(string inputPath, string resourceRoot, List<object> components)
            {
                throw new InvalidOperationException("seeded fault");
            }
        }

        [Fact]
        public void ProcessPluginsWritesValidationsLog()
        {
            string log = Path.Combine(Path.GetTempPath(), "plugin_test_validations.xml");
            ExamplePlugin example = new ExamplePlugin();
            PluginConfiguration config = new PluginConfiguration();
            // The first example runs with its full ComponentKeys list and produces the first five
            // log entries checked below.
            config.Add(example, example.ComponentKeys, "/tmp");
            // The second example runs only kWarning and passes true as the fourth argument; its
            // single warning appears in the log as an error that still reads "A Warning".
            config.Add(new ExamplePlugin(), new List<object> { ExamplePlugin.ExamplePluginComponents.kWarning }, "/tmp", true);
            config.Add(new ThrowingPlugin(), new List<object>(), "/tmp");
            PluginFramework framework = new PluginFramework("/tmp/input", config) { EnableLogging = true, LogFile = log };

            PluginResultsSet results = framework.ProcessPlugins();

            Assert.Equal(3, results.Results.Count);
            // The second item's warning was moved to the errors.
            Assert.Empty(results.Results[1].Warnings);
            Assert.Equal(PluginResult.PluginLevel.Error, results.Results[1].Errors[0].Level);
            Assert.StartsWith("Plugin  threw an exception seeded fault", results.Results[2].Fatals[0].Message);

            XmlDocument doc = new XmlDocument();
            doc.Load(log);
            List<string> lines = new List<string>();
            foreach (XmlElement e in doc.DocumentElement.ChildNodes)
            {
                // Each entry is reduced to element name, category attribute and the text before
                // the first colon, for example "error|None|A Warning".
                lines.Add(e.Name + "|" + e.GetAttribute("category") + "|" + e.InnerText.Split(':')[0]);
            }
            // Seven entries in plugin order: five from the first example, one from the second and
            // the fatal from ThrowingPlugin.
            Assert.Equal(new[] { "fatal|None|A Fatal Error", "error|None|An Error", "warning|None|A Warning",
                "message|None|A Message", "message|Internal|Category Message", "error|None|A Warning",
                "fatal|None|Plugin  threw an exception seeded fault" }, lines);
            File.Delete(log);

            framework.LogFile = null;
            // EnableLogging is still true here, so a null LogFile makes ProcessPlugins throw
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => framework.ProcessPlugins());
        }
    }
}
