using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Home.ObjectEditor.Tests
{
    /// <summary>
    /// ObjectEditor.exe in script mode in a tools root of its own (the built bin/, config/ and
    /// schema/ linked in): the script makes an object with two resources, opens it, picks nodes
    /// of the object tree and clicks the menu items of the commands named in STEPS, as a user
    /// does, writing the object's resources after each click and as read again from disk.
    /// </summary>
    public class ObjectEditorMenuTests
    {
        private const string Script = @"
import clr
clr.AddReference('System.Windows.Forms'); clr.AddReference('Home.Object'); clr.AddReference('Home.ObjectEditor'); clr.AddReference('Belravel.Atf')
from System import Environment
from System.IO import File
from System.Windows.Forms import Application
from Belravel.Atf.Applications import ICommandService, StandardCommand
from Home.Object import ObjectManager
from Home.ObjectEditor import ObjectEditorApplication
from Home.ObjectEditor.Commands import ObjectEditorFileCommands
editor = ObjectEditorApplication.Editor
lines = []
def resources(o):
    return ','.join(sorted([r.Name for r in o.Resources]))
try:
    made = ObjectManager.Instance.CreateObject()
    ObjectManager.Instance.SetDefaultHeaderData(made, 'Chair', 'A chair')
    made.AddLocalResource(made.CreateLocalResource('model', 'models/chair.mdl'))
    made.AddLocalResource(made.CreateLocalResource('file', 'docs/notes.txt'))
    made.Write()
    ObjectManager.Instance.CreateEditorFile(made.Uuid)
    editor.Plugins.GetPlugin[ObjectEditorFileCommands]().OpenObject(made.Uuid)
    editor.BindOpenObjects()
    ObjectEditorApplication.Host.MainForm.Show()
    Application.DoEvents()
    o = editor.LastSelectedObject
    for step in Environment.GetEnvironmentVariable('STEPS').split(';'):
        if step.startswith('select '):
            editor.TreeLister.SelectedNode = [n for n in editor.TreeLister.AllNodes if n.Tag.Text == step[7:]][0]
            editor.TreeLister.Select()  # a click makes the tree the active control
        else:
            editor.Plugins.GetPlugin[ICommandService]().GetCommandInfo(getattr(StandardCommand, step)).MenuItem.PerformClick()
            lines.append(step + ' ' + resources(o))
        Application.DoEvents()
    ObjectManager.Instance.ClearCache()
    lines.append('read again ' + resources(ObjectManager.Instance.GetObject(made.Uuid)))
except Exception as ex:
    lines.append('error ' + str(ex))
File.WriteAllLines(Environment.GetEnvironmentVariable('OUT'), lines)
";

        /// <summary>
        /// The lines the script wrote, from one start of the editor.
        /// </summary>
        private static readonly Lazy<string[]> s_lines = new Lazy<string[]>(RunEditor);

        /// <summary>
        /// A tools root in a new temp folder with this checkout's bin, config and schema linked in.
        /// </summary>
        private static string MakeToolsRoot(string prefix)
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "bin", "ObjectEditor.exe")) || !Directory.Exists(Path.Combine(repo, "config")))
            {
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            }
            string root = Path.Combine(Path.GetTempPath(), prefix + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "Project", "build", "objects"));
            Directory.CreateDirectory(Path.Combine(root, "templates"));
            foreach (string folder in new[] { "bin", "config", "schema" })
            {
                Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", Path.Combine(repo, folder), Path.Combine(root, folder))).WaitForExit();
            }
            return root;
        }

        private static string[] RunEditor()
        {
            string root = MakeToolsRoot("objed_menu_");
            string script = Path.Combine(root, "menu.py");
            File.WriteAllText(script, Script);
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("bin/ObjectEditor.exe -s \"{0}\"", script));
            start.WorkingDirectory = root;
            start.UseShellExecute = false;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "cfg");
            start.EnvironmentVariables["STEPS"] = "select notes.txt;EditCut;EditUndo;select notes.txt;EditCut;FileSave";
            start.EnvironmentVariables["OUT"] = Path.Combine(root, "out.txt");
            try
            {
                using (Process editor = Process.Start(start))
                {
                    if (!editor.WaitForExit(120000))
                    {
                        editor.Kill();
                    }
                }
                return File.Exists(start.EnvironmentVariables["OUT"]) ? File.ReadAllLines(start.EnvironmentVariables["OUT"]) : new string[0];
            }
            finally
            {
                // rm leaves the linked folders alone.
                Process.Start("rm", string.Format("-rf \"{0}\"", root)).WaitForExit();
            }
        }

        [Fact]
        public void EditMenuCutRemovesAResourceAndUndoRestoresIt()
        {
            Assert.Equal(new[] { "EditCut chair.mdl", "EditUndo chair.mdl,notes.txt", "EditCut chair.mdl" }, s_lines.Value.Take(3));
        }

        [Fact]
        public void SaveObjectFromTheFileMenuWritesTheObject()
        {
            Assert.Equal(new[] { "FileSave chair.mdl", "read again chair.mdl" }, s_lines.Value.Skip(3));
        }

        /// <summary>
        /// A script that raises ends the run with exit code 1 and the error on the error output,
        /// rather than opening the editor's window.
        /// </summary>
        [Fact]
        public void ScriptThatRaisesEndsTheRunWithAnError()
        {
            string root = MakeToolsRoot("objed_raise_");
            File.WriteAllText(Path.Combine(root, "raise.py"), "raise ValueError('no chairs here')\n");
            ProcessStartInfo start = new ProcessStartInfo("mono", "bin/ObjectEditor.exe -s raise.py");
            start.WorkingDirectory = root;
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "cfg");
            try
            {
                using (Process editor = Process.Start(start))
                {
                    System.Threading.Tasks.Task<string> error = editor.StandardError.ReadToEndAsync();
                    bool ended = editor.WaitForExit(60000);
                    if (!ended)
                    {
                        editor.Kill();
                    }
                    Assert.True(ended && editor.ExitCode == 1, "the editor did not end with exit code 1");
                    Assert.Contains("no chairs here", error.Result);
                }
            }
            finally
            {
                // rm leaves the linked folders alone.
                Process.Start("rm", string.Format("-rf \"{0}\"", root)).WaitForExit();
            }
        }
    }
}
