/*
 * Runs the preset tool's entry point in-process with console output captured, then checks the
 * compression preset XML it writes. Fields within a group are separated by '|' and written as
 * key+value, and groups are separated by ';'. The output lists tolerance sets and joint sets
 * ordered by group number, after the default entries.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using NonAvatarAnimCompPreset;
using Xunit;

namespace NonAvatarAnimCompPreset.Tests
{
    public class PresetTests
    {
        /// <summary>
        /// Console.Out is restored in finally so a throwing run cannot leave the writer installed.
        /// The captured text is returned for the error checks.
        /// </summary>
        private static string Run(params string[] args)
        {
            StringWriter output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(GetArgs).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(old);
            }
            return output.ToString();
        }

        [Fact]
        public void WritesPresetSortedByGroupWithJointRules()
        {
            string path = Path.GetTempFileName();
            // A German culture is set so the test shows that numbers are still written with a dot,
            // as in 0.001.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // Keys are given in mixed case, and the Arm,Leg, list ends in a comma. Group 2 has
            // comp 5 and enable true; group 1 has comp 0, include true and the joint Root.
            Run("-i", "Num+2|Enable+true|Include+false|Comp+5|Joints+Arm,Leg,; num+1|enable+false|include+true|comp+0|joints+Root", "-o", path);

            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("c", "http://www.atg.development.scee.net/schemas/2006_10_05/compressionPreset");
            XmlNodeList tolerances = doc.SelectNodes("/c:compressionPreset/c:toleranceSet", ns);
            Assert.Equal(new[] { "DefaultCompression", "group1", "group2" }, new[] { tolerances[0], tolerances[1], tolerances[2] }.Select(n => n.Attributes["name"].Value));
            // Group 1 (comp 0) is expected to give 0.001 and group 2 (comp 5) to give 0.005, with
            // bitpack true coming from group 2's enable.
            Assert.Equal("0.001", tolerances[1].FirstChild.Attributes["absolute"].Value);
            Assert.Equal("0.005", tolerances[2].FirstChild.Attributes["absolute"].Value);
            Assert.Equal("true", tolerances[2].FirstChild.Attributes["bitpack"].Value);
            // With include true, group 1's Root becomes a below rule anchored as ^Root$. Group 2
            // has exactly two joint entries, so the trailing comma adds none.
            Assert.Equal("^Root$", doc.SelectSingleNode("//c:jointSet[@name='group1']/c:below/@name", ns).Value);
            Assert.Equal(2, doc.SelectNodes("//c:jointSet[@name='group2']/c:joint", ns).Count);
            Assert.Equal(".*", doc.SelectSingleNode("//c:jointSet[@name='default' and @tolerance='DefaultCompression']/c:joint/@name", ns).Value);
            File.Delete(path);
        }

        [Fact]
        public void MalformedGroupIsRejectedWithoutOutput()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A num that is not a number, a missing comp field and an enable that is not a boolean
            // each print the error, and no output file is created.
            Assert.Contains("Input arguments are not correct.", Run("-i", "num+x|enable+true|include+false|comp+5|joints+Arm", "-o", path));
            Assert.Contains("Input arguments are not correct.", Run("-i", "num+1|enable+true|include+false|joints+Arm", "-o", path));
            Assert.Contains("Input arguments are not correct.", Run("-i", "num+1|enable+yes|include+false|comp+5|joints+Arm", "-o", path));
            Assert.False(File.Exists(path));
        }
    }
}
