using System;
using System.ComponentModel;
using System.IO;
using Home.Core;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Plugins;
using SceneEditor;
using Xunit;

public class SceneDocumentTests
{
    [Fact]
    public void EditedVideoScreenPropertyIsSavedInTheSceneProject()
    {
        Home.Core.FileUtils.Primer.Initialise();
        foreach (string schema in new[] { "scene.xsd", "sceneeditor.xsd" })
        {
            DomSchemaRegistry.Load(Path.Combine(PathUtils.GetToolsRoot(), "schema", schema));
        }
        PluginDictionary plugins = new PluginDictionary();
        SceneConfigEditor editor = new SceneConfigEditor("scene", "scproj");
        plugins.Add(editor);
        plugins.InitializeAll();

        string project = Path.Combine(Path.GetTempPath(), "SceneEditorTests");
        Config.Instance.ProjectPath = project;
        string path = Path.Combine(project, "build", "scenes", "room.scproj");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path,
            "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Room\">" +
            "<gap:gameObjectFolder name=\"Game Objects\"><gap:gameObject xsi:type=\"videoScreenType\" name=\"screen\"/></gap:gameObjectFolder></gap:game>");

        DomDocument document = editor.Open(new Uri(path));
        DomObject screen = document.RootDomObject.GetChild("gameObjectFolder").GetChild("gameObject");
        foreach (PropertyDescriptor property in screen.CreateInterface<VideoScreenProperties>().GetPropertyDescriptors())
        {
            if (property.DisplayName == "Trigger Radius")
            {
                property.SetValue(screen, 7.5f);
            }
        }
        document.Write();

        Assert.Contains("trigger_radius=\"7.5\"", File.ReadAllText(path));
    }
}
