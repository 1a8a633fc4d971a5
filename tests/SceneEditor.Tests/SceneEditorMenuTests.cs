/*
 * Two lazily built runs each start the editor twice under mono on a throwaway tools root, and the
 * tests read only their results. A Lazy field runs its work once, so the tests sharing s_runs or
 * s_adds reuse one pair of processes each. The embedded startup script and the test talk only
 * through the STEPS and OUT environment variables and the lines the script writes. Each tuple
 * holds the first start's lines, the saved project text read between the starts, and the second
 * start's lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// SceneEditor.exe started on a scene project made for the run, in a tools root of its own (the
/// built bin/, config/, schema/ and StyleSheets/ linked in). A startup script the editor runs
/// clicks the menu items of the commands named in STEPS (or of Add > a type, or File > Export To
/// Scene), as a user does, and writes the scene's game objects after each click; the saved project
/// is then opened by a second start.
/// </summary>
public class SceneEditorMenuTests
{
    /// <summary>
    /// The script runs on a one-second Windows Forms timer. Each tick first closes one modal dialog
    /// and logs it. Because that check comes before the `started` guard, a tick that fires while a
    /// clicked command holds a modal dialog open still closes it, letting the click return. Steps
    /// run only once: "select NAME" picks the first game object with that name, "add TYPE" clicks
    /// the add command whose menu text matches, "filemenu" and "export" are special, and any other
    /// step names a StandardCommand field. Empty steps are filtered out. An exception logs an
    /// "error" line, and OUT is still written before the application exits.
    /// </summary>
    private const string Script = @"
import clr
clr.AddReference('System.Windows.Forms'); clr.AddReference('SceneEditor'); clr.AddReference('Pridaren'); clr.AddReference('Belravel.Atf')
from System import Environment
from System.IO import File
from System.Windows.Forms import Application, Timer
from Belravel.Atf import Path
from Belravel.Atf.Applications import ICommandService, StandardCommand, StandardMenu
from Pridaren.Dom import DomDocument, DomObject
from Pridaren.Dom.Editors import StandardAddCommands
from Pridaren.Editors.Host import OutputService
from SceneEditor import LevelEditorApplication
lines = []
started = []
def folder():
    return DomDocument.ActiveDocument.RootDomObject.GetChild('gameObjectFolder')
def names():
    return ','.join([o.GetAttribute('name') for o in folder().GetChildren('gameObject')])
def tick(s, e):
    for f in list(Application.OpenForms):
        if f.Modal:
            lines.append('dialog ' + f.Text); f.Close(); return
    if started:
        return
    started.append(True)
    try:
        lines.append('opened ' + names())
        commands = LevelEditorApplication.Plugins.GetPlugin[ICommandService]()
        for step in filter(None, Environment.GetEnvironmentVariable('STEPS').split(';')):
            if step.startswith('select '):
                o = [o for o in folder().GetChildren('gameObject') if o.GetAttribute('name') == step[7:]][0]
                DomDocument.ActiveDocument.Selection.Set(Path[DomObject](o.GetPath()))
            elif step.startswith('add '):
                DomDocument.ActiveDocument.Selection.Set(Path[DomObject](folder().GetPath()))
                tags = LevelEditorApplication.Plugins.GetPlugin[StandardAddCommands]().GetPopupCommandTags(None, folder())
                [i for i in map(commands.GetCommandInfo, tags) if i.MenuText == step[4:]][0].MenuItem.PerformClick()
                lines.append(step + ' ' + names())
            elif step == 'filemenu':
                lines.append('File ' + ','.join([i.Text for i in commands.GetMenuInfo(StandardMenu.File).MenuItem.DropDownItems if i.Text]))
            elif step == 'export':
                [i for i in commands.GetMenuInfo(StandardMenu.File).MenuItem.DropDownItems if i.Text == 'Export To Scene'][0].PerformClick()
                lines.append('export ' + LevelEditorApplication.Plugins.GetPlugin[OutputService]().Text)
            else:
                commands.GetCommandInfo(getattr(StandardCommand, step)).MenuItem.PerformClick()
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
    private static readonly Lazy<Tuple<string[], string, string[]>> s_runs = new Lazy<Tuple<string[], string, string[]>>(
        () => RunEditor("select seat1;EditCopy;EditPaste;EditDelete;EditUndo;select door;EditCut;FileSave", ""));

    /// <summary>
    /// The second start runs "export", so its later lines carry the output window text, which the
    /// validation test reads.
    /// </summary>
    private static readonly Lazy<Tuple<string[], string, string[]>> s_adds = new Lazy<Tuple<string[], string, string[]>>(
        () => RunEditor("filemenu;add prefabInstanceType;add luaGameType;add collisionFileType;FileSave", "export"));

    private static Tuple<string[], string, string[]> RunEditor(string editSteps, string reopenSteps)
    {
        string repo = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test's base folder until a folder holds both bin/SceneEditor.exe and
        // config. The loop ends only when such a folder is found.
        while (!File.Exists(Path.Combine(repo, "bin", "SceneEditor.exe")) || !Directory.Exists(Path.Combine(repo, "config")))
        {
            repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
        }
        string root = Path.Combine(Path.GetTempPath(), "scene_menu_" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(root, "Project", "build", "scenes"));
        Directory.CreateDirectory(Path.Combine(root, "Scripts", "SceneEditor", "Startup"));
        // Each pair is source then link name. bin is linked again as bin64 and schema again as
        // Schema, so both spellings resolve on a case-sensitive file system.
        foreach (string[] link in new[] { new[] { "bin", "bin" }, new[] { "bin", "bin64" }, new[] { "config", "config" }, new[] { "schema", "schema" }, new[] { "schema", "Schema" }, new[] { "StyleSheets", "StyleSheets" } })
        {
            Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", Path.Combine(repo, link[0]), Path.Combine(root, link[1]))).WaitForExit();
        }
        File.WriteAllText(Path.Combine(root, "Scripts", "SceneEditor", "Startup", "menu.py"), Script);
        string scene = Path.Combine(root, "Project", "build", "scenes", "hall.scproj");
        // The project starts with door then seat1 in one folder, which is the order of the "opened
        // door,seat1" line.
        File.WriteAllText(scene,
            "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Hall\">" +
            "<gap:gameObjectFolder name=\"Game Objects\"><gap:gameObject xsi:type=\"spawnPointType\" name=\"door\"/>" +
            "<gap:gameObject xsi:type=\"seatType\" name=\"seat1\"/></gap:gameObjectFolder></gap:game>");
        try
        {
            string[] edited = Start(root, scene, editSteps);
            // The saved text is read between the two starts, so it shows what the edit run's
            // FileSave wrote.
            string saved = File.ReadAllText(scene);
            return Tuple.Create(edited, saved, Start(root, scene, reopenSteps));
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
        // Deleting old output first means a start that dies before writing returns an empty array
        // instead of stale lines.
        File.Delete(output);
        ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("bin/SceneEditor.exe \"{0}\"", scene));
        start.WorkingDirectory = root;
        start.UseShellExecute = false;
        // Pointing XDG_CONFIG_HOME inside the root keeps the editor's settings per run rather than
        // in the user's own config.
        start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "cfg");
        start.EnvironmentVariables["STEPS"] = steps;
        start.EnvironmentVariables["OUT"] = output;
        using (Process editor = Process.Start(start))
        {
            // A start that does not exit within two minutes is killed. The output file may then be
            // missing.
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
        // Trace of the expected lines: copying seat1 changes nothing, and pasting adds seat2.
        // Delete takes it away again and Undo brings it back. Cutting the selected door leaves
        // seat1,seat2, which FileSave keeps.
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
        // The second start has no steps, so its only line is the opened names, showing that the
        // cut and paste were saved.
        Assert.Equal(new[] { "opened seat1,seat2" }, s_runs.Value.Item3);
    }

    [Fact]
    public void AddedPrefabInstanceLuaGameAndCollisionFileSaveReopenAndValidate()
    {
        // Each added type gets a name with the suffix 1, appended after the existing objects.
        Assert.Equal("FileSave door,seat1,prefabInstance1,luaGame1,collisionFile1", s_adds.Value.Item1.Last());
        Assert.Equal("opened door,seat1,prefabInstance1,luaGame1,collisionFile1", s_adds.Value.Item3[0]);
        // The output text may span several lines once read back, so everything after the opened
        // line is joined before it is searched.
        string validation = string.Join("\n", s_adds.Value.Item3.Skip(1));
        Assert.Contains("Validation Results", validation);
        Assert.DoesNotContain("threw an exception", validation);
    }

    [Fact]
    public void FileMenuHoldsEachFileCommandOnce()
    {
        // Item1[0] is the opened line, so index 1 is the line the "filemenu" step wrote. Empty
        // item texts are left out of it.
        Assert.Equal("File New Scene Project,Open Scene Project...,Save,Save As...,Close,Explore...,Import...,Package Scene,Packager Options,Export To Scene", s_adds.Value.Item1[1]);
    }
}
