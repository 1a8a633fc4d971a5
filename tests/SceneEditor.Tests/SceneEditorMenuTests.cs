using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// SceneEditor.exe started on a scene project made for the run, in a tools root of its own (the
/// built bin/, config/ and schema/ linked in). A startup script the editor runs clicks the menu
/// items of the commands named in STEPS, as a user does, and writes the scene's game objects
/// after each click; the saved project is then opened by a second start.
/// </summary>
public class SceneEditorMenuTests
{
    private const string Script = @"
import clr
clr.AddReference('System.Windows.Forms'); clr.AddReference('SceneEditor'); clr.AddReference('Pridaren'); clr.AddReference('Belravel.Atf')
from System import Environment
from System.IO import File
from System.Windows.Forms import Application, Timer
from Belravel.Atf import Path
from Belravel.Atf.Applications import ICommandService, StandardCommand
from Pridaren.Dom import DomDocument, DomObject
from SceneEditor import LevelEditorApplication
lines = []
started = []
def names():
    folder = DomDocument.ActiveDocument.RootDomObject.GetChild('gameObjectFolder')
    return ','.join([o.GetAttribute('name') for o in folder.GetChildren('gameObject')])
def tick(s, e):
    for f in list(Application.OpenForms):
        if f.Modal:
            lines.append('dialog ' + f.Text); f.Close(); return
    if started:
        return
    started.append(True)
    try:
        lines.append('opened ' + names())
        for step in filter(None, Environment.GetEnvironmentVariable('STEPS').split(';')):
            if step.startswith('select '):
                folder = DomDocument.ActiveDocument.RootDomObject.GetChild('gameObjectFolder')
                o = [o for o in folder.GetChildren('gameObject') if o.GetAttribute('name') == step[7:]][0]
                DomDocument.ActiveDocument.Selection.Set(Path[DomObject](o.GetPath()))
            else:
                LevelEditorApplication.Plugins.GetPlugin[ICommandService]().GetCommandInfo(getattr(StandardCommand, step)).MenuItem.PerformClick()
                lines.append(step + ' ' + names())
    except Exception as ex:
        lines.append('error ' + str(ex))
    timer.Stop()
    File.WriteAllLines(Environment.GetEnvironmentVariable('OUT'), lines)
    Application.Exit()
timer = Timer(); timer.Interval = 1000; timer.Tick += tick; timer.Start()
";

    /// <summary>
    /// The runs: the lines the edit run wrote, the saved project's text, the lines the second
    /// start wrote.
    /// </summary>
    private static readonly Lazy<Tuple<string[], string, string[]>> s_runs = new Lazy<Tuple<string[], string, string[]>>(RunEditor);

    private static Tuple<string[], string, string[]> RunEditor()
    {
        string repo = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "bin", "SceneEditor.exe")) || !Directory.Exists(Path.Combine(repo, "config")))
        {
            repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
        }
        string root = Path.Combine(Path.GetTempPath(), "scene_menu_" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(root, "Project", "build", "scenes"));
        Directory.CreateDirectory(Path.Combine(root, "Scripts", "SceneEditor", "Startup"));
        foreach (string[] link in new[] { new[] { "bin", "bin" }, new[] { "bin", "bin64" }, new[] { "config", "config" }, new[] { "schema", "schema" }, new[] { "schema", "Schema" } })
        {
            Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", Path.Combine(repo, link[0]), Path.Combine(root, link[1]))).WaitForExit();
        }
        File.WriteAllText(Path.Combine(root, "Scripts", "SceneEditor", "Startup", "menu.py"), Script);
        string scene = Path.Combine(root, "Project", "build", "scenes", "hall.scproj");
        File.WriteAllText(scene,
            "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Hall\">" +
            "<gap:gameObjectFolder name=\"Game Objects\"><gap:gameObject xsi:type=\"spawnPointType\" name=\"door\"/>" +
            "<gap:gameObject xsi:type=\"seatType\" name=\"seat1\"/></gap:gameObjectFolder></gap:game>");
        try
        {
            string[] edited = Start(root, scene, "select seat1;EditCopy;EditPaste;EditDelete;EditUndo;select door;EditCut;FileSave");
            string saved = File.ReadAllText(scene);
            return Tuple.Create(edited, saved, Start(root, scene, ""));
        }
        finally
        {
            // rm leaves the linked folders alone.
            Process.Start("rm", string.Format("-rf \"{0}\"", root)).WaitForExit();
        }
    }

    /// <summary>
    /// Starts the editor on the scene and returns what its startup script wrote.
    /// </summary>
    private static string[] Start(string root, string scene, string steps)
    {
        string output = Path.Combine(root, "out.txt");
        File.Delete(output);
        ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("bin/SceneEditor.exe \"{0}\"", scene));
        start.WorkingDirectory = root;
        start.UseShellExecute = false;
        start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "cfg");
        start.EnvironmentVariables["STEPS"] = steps;
        start.EnvironmentVariables["OUT"] = output;
        using (Process editor = Process.Start(start))
        {
            if (!editor.WaitForExit(120000))
            {
                editor.Kill();
            }
        }
        return File.Exists(output) ? File.ReadAllLines(output) : new string[0];
    }

    [Fact]
    public void EditMenuCopiesPastesDeletesAndUndoes()
    {
        Assert.Equal(new[]
        {
            "opened door,seat1",
            "EditCopy door,seat1",
            "EditPaste door,seat1,seat2",
            "EditDelete door,seat1",
            "EditUndo door,seat1,seat2",
            "EditCut seat1,seat2",
            "FileSave seat1,seat2",
        }, s_runs.Value.Item1);
    }

    [Fact]
    public void SavedSceneProjectReopensWithItsEdits()
    {
        Assert.Contains("xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\"", s_runs.Value.Item2);
        Assert.Equal(new[] { "opened seat1,seat2" }, s_runs.Value.Item3);
    }
}
