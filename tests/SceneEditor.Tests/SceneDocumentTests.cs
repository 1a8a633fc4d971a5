/*
 * Loads the two scene schemas from the tools root and initialises a SceneConfigEditor inside a
 * plugin dictionary. It then opens a document holding one video screen game object through a
 * helper from the job tests. The screen's "Trigger Radius" property is set through its property
 * descriptors, and after Write the saved master collection file is checked for the attribute.
 */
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
            // The schemas are loaded before the editor is created and the document opened, since
            // the DOM types come from them.
            DomSchemaRegistry.Load(Path.Combine(PathUtils.GetToolsRoot(), "schema", schema));
        }
        PluginDictionary plugins = new PluginDictionary();
        SceneConfigEditor editor = new SceneConfigEditor("scene", "scproj");
        plugins.Add(editor);
        plugins.InitializeAll();

        DomDocument document = SceneEditorJobTests.Open(editor, "<gap:gameObject xsi:type=\"videoScreenType\" name=\"screen\"/>");
        DomObject screen = document.RootDomObject.GetChild("gameObjectFolder").GetChild("gameObject");
        // The descriptor is matched by display name. If no descriptor has that name, nothing is
        // set and the final assertion fails.
        foreach (PropertyDescriptor property in screen.CreateInterface<VideoScreenProperties>().GetPropertyDescriptors())
        {
            if (property.DisplayName == "Trigger Radius")
            {
                property.SetValue(screen, 7.5f);
            }
        }
        document.Write();

        // The check reads the file behind the master collection's URI, so it sees what Write put
        // on disk.
        Assert.Contains("trigger_radius=\"7.5\"", File.ReadAllText(document.MasterCollection.Uri.LocalPath));
    }
}
