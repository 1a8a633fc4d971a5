/*
 * Drives the scene editor's plug-ins inside a host service. Editor loads the two scene schemas and
 * adds the level editor and scene editor plug-ins. Open writes a small project with the given game
 * objects into the temp folder and opens it, and GameObjects returns that folder's objects. Each
 * test builds its own plug-in dictionary and calls InitializeAll after adding plug-ins and before
 * opening a document. The tests then check object interfaces, saved text, dialogs, shipped
 * resource files, save events and command registration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Belravel.Atf.Applications;
using Home.Core;
using Home.Scene.Interfaces;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using SceneEditor;
using SceneEditor.Dialogs;
using SceneEditor.Settings;
using SceneEditor.Sound;
using Xunit;

// The scene editor's plug-ins share the DOM's static state (schemas, the active document).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneEditorJobTests
{
    // The scene editor's plug-ins as the program adds them, on the host's own.
    internal static SceneConfigEditor Editor(PluginDictionary plugins)
    {
        // The primer is initialised before the schema paths are built from the tools root.
        Home.Core.FileUtils.Primer.Initialise();
        foreach (string schema in new[] { "scene.xsd", "sceneeditor.xsd" })
        {
            DomSchemaRegistry.Load(Path.Combine(PathUtils.GetToolsRoot(), "schema", schema));
        }
        SceneConfigEditor editor = new SceneConfigEditor("scene", "scproj");
        plugins.Add(new LevelEditorPlugin());
        plugins.Add(editor);
        return editor;
    }

    internal static DomDocument Open(SceneConfigEditor editor, string objects)
    {
        string project = Path.Combine(Path.GetTempPath(), "SceneEditorJobTests");
        // Config's ProjectPath is set to the same temp folder the project file is written under.
        Config.Instance.ProjectPath = project;
        string path = Path.Combine(project, "build", "scenes", "jobs.scproj");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // objects is pasted as raw XML into the single Game Objects folder, so callers pass
        // well-formed gameObject elements or an empty string.
        File.WriteAllText(path,
            "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Jobs\">" +
            "<gap:gameObjectFolder name=\"Game Objects\">" + objects + "</gap:gameObjectFolder></gap:game>");
        return editor.Open(new Uri(path));
    }

    internal static IList<DomObject> GameObjects(DomDocument document)
    {
        // Reads the gameObject children of the root's gameObjectFolder; Open always writes exactly
        // one such folder.
        return document.RootDomObject.GetChild("gameObjectFolder").GetChildren("gameObject");
    }

    [Fact]
    public void HubGamesOpenWithTheirTrigger()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneEditorJobTests").Plugins;
        SceneConfigEditor editor = Editor(plugins);
        // Called after all plug-ins are added and before any document is opened.
        plugins.InitializeAll();
        string[] kinds = { "luaGameType", "poolGameType", "chessGameType", "draughtsGameType" };
        DomDocument document = Open(editor, string.Concat(kinds.Select(kind => "<gap:gameObject xsi:type=\"" + kind + "\" name=\"" + kind + "\"/>")));

        foreach (DomObject game in GameObjects(document))
        {
            // Each of the four hub game types, wrapped as HubGame, has exactly one child, named
            // Trigger.
            Assert.Equal(new[] { "Trigger" }, game.CreateInterface<HubGame>().GetChildren().Select(child => (string)child.GetAttribute("name")));
        }
    }

    [Fact]
    public void VideoScreenCornersAreSavedAsTheirText()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneEditorJobTests").Plugins;
        SceneConfigEditor editor = Editor(plugins);
        plugins.InitializeAll();
        DomDocument document = Open(editor, "<gap:gameObject xsi:type=\"videoScreenType\" name=\"screen\"/>");
        // Only the interface is created before writing; the saved file is then expected to hold
        // its corner points.
        GameObjects(document)[0].CreateInterface<VideoScreen>();
        document.Write();

        // What the scene validator reads of each corner (SceneValidator.IsScreenQuad).
        XmlDocument saved = new XmlDocument();
        saved.Load(document.MasterCollection.Uri.LocalPath);
        // Corner 3 is stored as the text "-0.8 0.45 0": three numbers separated by spaces.
        Assert.Equal("-0.8 0.45 0", saved.SelectSingleNode("//*[local-name()='point'][@index='3']").InnerText);
    }

    [Fact]
    public void SceneSettingsIsAGameObjectNamedAndHoldingAgeRatings()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneEditorJobTests").Plugins;
        Editor(plugins);
        plugins.InitializeAll();
        // Built directly, outside any document. Wrapped as a GameObject, the added age-rating
        // child must appear under AgeRatingElement.
        DomObject sceneObject = new DomObject(SceneSettings.Type);
        sceneObject.SetAttribute("name", "Scene Settings");
        GameObject sceneGameObject = sceneObject.CreateInterface<GameObject>();
        sceneGameObject.AddChild(new DomObject(AgeRatingSettings.Type));

        Assert.Single(sceneGameObject.GetChildren<AgeRatingSettings>(SceneSettings.AgeRatingElement));
    }

    [Fact]
    public void EditSceneTypeAndLaunchOptionsFormsLoadTheirResources()
    {
        // Maps each supported scene type to its display name; the first key is passed as the
        // current type.
        Dictionary<SceneType, string> sceneTypes = Config.Instance.SupportedSceneTypes.ToDictionary(type => type.Key, type => type.Value.DisplayName);
        using (SceneTypeDialog dialog = new SceneTypeDialog(sceneTypes, sceneTypes.Keys.First()))
        using (TargetOptions options = new TargetOptions())
        {
            // Constructing both forms without an exception is the check.
            Assert.NotNull(dialog);
            Assert.NotNull(options);
        }
    }

    [Fact]
    public void NewSceneContentIsShipped()
    {
        // Expects five named default environment files, plus non-empty intermediate environment
        // and shared texture folders, under the tools root's resources.
        string resources = Path.Combine(PathUtils.GetToolsRoot(), "resources");
        foreach (string file in new[] { "default.mdl", "default.hkx", "default.probe", "default.atmos", "default_env.dds" })
        {
            Assert.True(File.Exists(Path.Combine(resources, "build/tools/environments/default", file)), file);
        }
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(resources, "intermediate/tools/environments/default")));
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(resources, "build/tools/generic_shared_textures")));
    }

    [Fact]
    public void ScriptsHearTheSceneBeingSaved()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneEditorJobTests").Plugins;
        SceneConfigEditor editor = Editor(plugins);
        SceneFileCommands files = new SceneFileCommands();
        plugins.Add(files);
        plugins.Add(new OutputService());
        // The plug-ins the program hands on to its parts and scripts (LevelEditorApplication.InitPlugins).
        typeof(LevelEditorApplication).GetField("m_plugins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, plugins);
        plugins.InitializeAll();
        DomDocument document = Open(editor, "");
        List<string> saving = new List<string>();
        // Records each scene path passed to OnSaving; the event is static, so the handler stays
        // subscribed after this test.
        LanvalioApi.SceneEditor.SceneEditor.OnSaving += scene => saving.Add(scene.FilePath);
        document.Dirty = true;

        // With the document marked dirty, one save must raise exactly one saving event, carrying
        // the document's path.
        files.Save(document);

        Assert.Equal(new[] { document.PathName }, saving);
    }

    [Fact]
    public void SoundListerRegistersAddShoutCastUriAndOutlivesTheLastDocument()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneEditorJobTests").Plugins;
        SceneConfigEditor editor = Editor(plugins);
        plugins.Add(new DomPropertyEditor());
        plugins.Add(new BankLister());
        plugins.InitializeAll();
        // The tag is value 0 of BankLister's non-public nested Command enum, reached by
        // reflection.
        object tag = Enum.ToObject(typeof(BankLister).GetNestedType("Command", BindingFlags.NonPublic), 0);

        // That tag must be registered in the command service with the menu text Add ShoutCast URI.
        Assert.Equal("Add ShoutCast URI", plugins.GetPlugin<ICommandService>().GetCommandInfo(tag).MenuText);
        Open(editor, "");
        // Every open document is closed through its own editor, and no active document may remain
        // afterwards.
        foreach (DomDocument document in DomDocument.OpenDocuments)
        {
            document.Editor.Close(document);
        }
        Assert.Null(DomDocument.ActiveDocument);
    }
}
