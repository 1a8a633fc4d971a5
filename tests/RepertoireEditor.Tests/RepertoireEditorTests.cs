/*
 * Starts the repertoire editor's own entry point on a separate STA thread and polls the open forms
 * until its main form appears. It then marshals onto that form's thread to create a repertoire
 * document through the shell's file commands and fill its circuit from a small XML export. The
 * document is saved, closed and reopened, and its behaviour names are read back. The form is
 * closed last so the UI thread can end before the saved file and the names are checked. The
 * `failure` variable is written on the UI thread and read by the polling loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Runtime;
using Xunit;
using Repertoire = Home.Editors.RepertoireEditor.Runtime.Repertoire;
using Editor = LanvalioApi.RepertoireEditor.RepertoireEditor;

public class RepertoireEditorTests
{
    [Fact]
    public void ComposedShellOpensAndLoadsARepertoireDocument()
    {
        // The editor runs from the tools root's bin folder, where ../config and ../schema are.
        Home.Core.FileUtils.Primer.Initialise();
        Environment.CurrentDirectory = Path.Combine(Home.Core.PathUtils.GetToolsRoot(), "bin");

        // The program's own Main composes the shell and runs the main form on its thread.
        Exception failure = null;
        // An exception thrown by Main is kept in `failure`, which ends the wait early and becomes
        // the assertion message instead of being lost with the thread.
        Thread ui = new Thread(() => { try { typeof(Program).Assembly.EntryPoint.Invoke(null, null); } catch (Exception e) { failure = e; } });
        // Windows Forms needs a single-threaded apartment, so this must be set before Start.
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Form main = null;
        // Polls at most 300 times with a 100 ms sleep, so about 30 seconds. It stops as soon as
        // the main form is found or Main has thrown.
        for (int i = 0; i < 300 && main == null && failure == null; i++)
        {
            Thread.Sleep(100);
            main = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Text.StartsWith("RepertoireEditor v"));
        }
        Assert.True(main != null, failure?.ToString());

        string exported = Path.Combine(Path.GetTempPath(), "rep_" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(exported, "<repertoire version='1.00.00'><behaviours><behaviour><name>idle</name><initial_state>stand</initial_state>" +
            "<state><name>stand</name><animation type='skeletal'>stand_anim</animation></state></behaviour></behaviours><actions/><transitions/></repertoire>");
        string path = Path.Combine(Path.GetTempPath(), "rep_" + Guid.NewGuid().ToString("N") + ".repertoire_circuit");
        // The document and its controls belong to the UI thread, so the whole create, import, save
        // and reopen sequence runs there through Invoke.
        string[] behaviours = (string[])main.Invoke(new Func<string[]>(() =>
        {
            // The scripting API holds the shell's file commands; their document client is the editor.
            var commands = (RepertoireFileCommands)typeof(Editor).GetField("m_fileCommands", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            IDocumentClient client = commands.RepertoireClient;
            IDocument created = client.Open(new Uri(path));
            // The imported repertoire is written into the Circuit adapted from the freshly opened
            // document, so the save below writes the imported content.
            RepertoireAdapter.Import(null, Repertoire.Import(exported, RepertoireConfig.GetInstance()), null, ((Document)created).As<Circuit>());
            client.Save(created, new Uri(path));
            client.Close(created);
            // Reopening after Close forces the content to come back from the saved file. Single()
            // then requires exactly one open repertoire.
            client.Open(new Uri(path));
            return Editor.GetOpenRepertoires().Single().GetBehaviours().Select(b => b.Name).ToArray();
        }));
        // Close is also marshalled to the UI thread. Join waits at most 10 seconds, so the test
        // continues even if the thread does not end.
        main.Invoke(new System.Action(main.Close));
        ui.Join(10000);

        Assert.True(File.Exists(path));
        Assert.Equal(new[] { "idle" }, behaviours);
    }
}
