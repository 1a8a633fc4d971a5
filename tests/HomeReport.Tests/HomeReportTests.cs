/*
 * Drives the exporter report viewer through a subclass that exposes its protected filter buttons,
 * click handler, selection timer handler and report parser. The first test loads a four-entry log
 * next to a running DCC host and checks the counts and the filtering. It then selects a row and
 * fires the timer, so the selection reaches the host's scene file. The second test feeds a second
 * report into a viewer that already shows one.
 */
using System.IO;
using DccLink.Tests;
using Xunit;

namespace HomeReport.Tests
{
    public class HomeReportTests
    {
        /// <summary>
        /// Exists only to reach protected members of HomeReportForm; its handlers are called with a
        /// null sender and null event args.
        /// </summary>
        class Viewer : HomeReportForm
        {
            public Viewer(string[] args) : base(args) { }
            public string Counts { get { return m_btFilterErrors.Text + m_btFilterWarnings.Text + m_btFilterComments.Text; } }
            public void ToggleErrors() { m_btFilterErrors_Click(null, null); }
            public void SelectionTimerFires() { m_tLazySelection_Elapsed(null, null); }
            /// <summary>
            /// Calls ParseReport with true, the way a report arrives while the viewer already shows
            /// another.
            /// </summary>
            public void SecondStart(string log) { ParseReport(log, true); }
        }

        [Fact]
        public void ShowsAnExporterLogWithItsCountsAndSelectsEntriesInTheDcc()
        {
            string log = Path.GetTempFileName();
            // The four entries are an error with a cause and an alias, a warning with text after
            // the prefix, a warning that is only the prefix, and a None entry. The expected result
            // is one of each count and three rows.
            File.WriteAllText(log, "<HomeExporterLog>"
                + "<Entry><Type>Error</Type><Message>Locked normals</Message><Cause>|r|wall</Cause><Aliases>Normals</Aliases></Entry>"
                + "<Entry><Type>Warning</Type><Message>Imogen:No UVs</Message><Cause>|r|floor</Cause></Entry>"
                + "<Entry><Type>Warning</Type><Message>Imogen:</Message></Entry>"
                + "<Entry><Type>None</Type><Message>Exported 2 meshes</Message></Entry></HomeExporterLog>");
            using (DccHostRun host = new DccHostRun("<Scene><Mesh name='|r|wall' selected='0' /><Mesh name='|r|floor' selected='1' /></Scene>"))
            {
                Viewer viewer = new Viewer(new[] { "-dcc=" + host.Id, "-reportFile=" + log });
                // an entry left empty once the prefix is cut is dropped; type None is a comment
                Assert.Equal("Errors (1)Warnings (1)Comments (1)", viewer.Counts);
                Assert.Equal(3, viewer.CurrentListView.Items.Count);
                Assert.Equal("No UVs", viewer.CurrentListView.Items[1].SubItems[1].Text);

                // hiding errors leaves their count
                viewer.ToggleErrors();
                Assert.Equal(2, viewer.CurrentListView.Items.Count);
                Assert.Equal("Errors (1)Warnings (1)Comments (1)", viewer.Counts);

                viewer.ToggleErrors();
                // The form is shown before rows are selected. SubItems[2] holds each entry's
                // cause, so only the |r|wall row ends up selected.
                viewer.Show();
                foreach (System.Windows.Forms.ListViewItem item in viewer.CurrentListView.Items)
                    item.Selected = item.SubItems[2].Text == "|r|wall";
                Assert.Equal(1, viewer.CurrentListView.SelectedItems.Count);
                // Firing the timer handler directly sends the selected cause to the DCC, and the
                // scene file then marks |r|wall as selected.
                viewer.SelectionTimerFires();
                Assert.True(host.SceneHas("|r|wall\" selected=\"1\""));
            }
            File.Delete(log);
        }

        [Fact]
        public void ASecondReportKeepsTheShownTabCurrent()
        {
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            File.WriteAllText(first, "<HomeExporterLog><Entry><Type>Error</Type><Message>Locked normals</Message></Entry></HomeExporterLog>");
            File.WriteAllText(second, "<HomeExporterLog><Entry><Type>None</Type><Message>a</Message></Entry><Entry><Type>None</Type><Message>b</Message></Entry></HomeExporterLog>");
            Viewer viewer = new Viewer(new[] { "-reportFile=" + first });
            viewer.SecondStart(second);
            // the first report is the more troubled one and stays shown; counts and list are its own
            Assert.Equal("Errors (1)Warnings (0)Comments (0)", viewer.Counts);
            Assert.Equal("Locked normals", viewer.CurrentListView.Items[0].SubItems[1].Text);
            File.Delete(first);
            File.Delete(second);
        }
    }
}
