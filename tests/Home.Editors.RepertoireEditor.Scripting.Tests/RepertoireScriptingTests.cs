/*
 * Drives the repertoire editor's scripting end to end. One test starts the editor in-process on an
 * STA thread, types into its Python console, and reads the output and the menu bar. Another
 * launches the editor under mono in FunctionalTesting mode against a temp folder holding one
 * script. A third compiles every example script named by a LanvalioExample attribute on the
 * registered API types.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class RepertoireScriptingTests
{
    /// <summary>
    /// Depth-first search that checks the parent before its children and returns the first match,
    /// or null when nothing matches.
    /// </summary>
    static Control Find(Control parent, Func<Control, bool> match)
    {
        return match(parent) ? parent : parent.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);
    }

    // Types a line into the shell's Python console and presses Enter, as a user does.
    static string Type(TextBox console, string line)
    {
        console.AppendText(line);
        // OnKeyDown is protected on Control, so reflection is the only way to raise it from
        // outside.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(console, new object[] { new KeyEventArgs(Keys.Enter) });
        return console.Text;
    }

    [Fact]
    public void ScriptsSeeThePublishedApiItsHelpAndAddMenus()
    {
        Home.Core.FileUtils.Primer.Initialise();
        Environment.CurrentDirectory = Path.Combine(Home.Core.PathUtils.GetToolsRoot(), "bin");
        // WinForms needs a single-threaded apartment, so the editor's entry point runs on its own
        // STA thread while the test thread waits.
        Thread ui = new Thread(() => typeof(Home.Editors.RepertoireEditor.Program).Assembly.EntryPoint.Invoke(null, null));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Form main = null;
        // Polls for up to 300 × 100 ms = 30 s until the main window has a handle and is visible.
        for (int i = 0; i < 300 && main == null; i++)
        {
            Thread.Sleep(100);
            main = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.IsHandleCreated && f.Visible && f.Text.StartsWith("RepertoireEditor v"));
        }

        // Control.Invoke runs the console work on the UI thread that owns the controls and hands
        // the three strings back.
        string[] outputs = (string[])main.Invoke(new Func<string[]>(() =>
        {
            TextBox console = (TextBox)Find(main, c => c is TextBox && c.Text.StartsWith(">>> "));
            string help = Type(console, "help RepertoireEditor");
            // The console keeps its whole history, so cutting off the help text leaves only the
            // output of this command.
            string run = Type(console, "from LanvalioApi.RepertoireEditor.UserInterface import MenuManager as M; M.CreateMenu('Tools').AddMenuItem(M.CreateMenuItem('Hello'))").Substring(help.Length);
            return new[] { help, run, string.Join(",", main.MainMenuStrip.Items.Cast<ToolStripItem>().Select(m => m.Text)) };
        }));
        main.Invoke(new Action(main.Close));
        ui.Join(10000);

        // The help command documents the published class; the script's menu joins the main menu bar.
        Assert.Contains("Details: \tThe main class for repertoire editor", outputs[0]);
        Assert.DoesNotContain("Error", outputs[1]);
        Assert.Contains("Tools", outputs[2].Split(','));
    }

    [Fact]
    public void FunctionalTestingRunsTheScriptsOfTheFolderNamed()
    {
        Home.Core.FileUtils.Primer.Initialise();
        string folder = Path.Combine(Path.GetTempPath(), "ft_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string ran = Path.Combine(folder, "ran.txt");
        // The script records whether testManager is defined in its scope, then ends the editor
        // process with exit code 0.
        File.WriteAllText(Path.Combine(folder, "check.py"), "with open(r'" + ran + "', 'w') as f: f.write(str(testManager is not None))\nimport System\nSystem.Environment.Exit(0)\n");
        var start = new System.Diagnostics.ProcessStartInfo("mono", string.Format("bin/RepertoireEditor.exe -m FunctionalTesting \"{0}\"", folder));
        start.WorkingDirectory = Home.Core.PathUtils.GetToolsRoot();
        start.UseShellExecute = false;
        using (var editor = System.Diagnostics.Process.Start(start))
        {
            // The editor gets 60 s to exit and is killed after that, so a hung run fails the
            // assertion instead of blocking the test.
            if (!editor.WaitForExit(60000))
            {
                editor.Kill();
            }
        }
        Assert.Equal("True", File.Exists(ran) ? File.ReadAllText(ran) : "not run");
    }
}

public class RepertoireExampleTests
{
    [Fact]
    public void EveryExampleTheApiNamesIsEmbeddedAndCompiles()
    {
        var python = new Belravel.Atf.Applications.PythonService();
        var scripting = new Home.Editors.RepertoireEditor.Scripting.RepertoireScripting(python, null, null, null, null, null, null);
        Assembly api = typeof(Home.Editors.RepertoireEditor.Scripting.RepertoireScripting).Assembly;
        scripting.LoadAssemblyTypes(api);

        // The test service throws when an example an attribute names is not embedded.
        Assert.Empty(new Home.Editors.RepertoireEditor.Scripting.Interface.RepertoireScriptingTestService(python, scripting).CompileExamples());
        // Each example file path on the attributes is resolved to an embedded resource of the API
        // assembly, and its contents are compiled as a file.
        foreach (var example in scripting.RegisteredTypes[api].SelectMany(t => t.GetCustomAttributes(typeof(Home.Scripting.Attributes.LanvalioExampleAttribute), false)).Cast<Home.Scripting.Attributes.LanvalioExampleAttribute>())
        {
            python.CompileCommandAsFile(Home.Core.Embedded.EmbeddedHelper.ReadEmbeddedContents(api, Home.Core.Embedded.EmbeddedHelper.ResolveResourceOfName(api, example.Filepath)), true);
        }
    }
}
