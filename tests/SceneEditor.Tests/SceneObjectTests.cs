using System.IO;
using System.Linq;
using Home.Core;
using Pridaren.Dom;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using SceneEditor;
using Xunit;

// The scene objects' own behaviour: what attaching makes.
public class SceneObjectTests
{
    private static void Register()
    {
        Home.Core.FileUtils.Primer.Initialise();
        foreach (string schema in new[] { "scene.xsd", "sceneeditor.xsd" })
        {
            DomSchemaRegistry.Load(Path.Combine(PathUtils.GetToolsRoot(), "schema", schema));
        }
        PluginDictionary plugins = new ApplicationHostService("SceneObjectTests").Plugins;
        plugins.Add(new LevelEditorPlugin());
        plugins.Add(new SceneConfigEditor("scene", "scproj"));
        plugins.InitializeAll();
    }

    [Fact]
    public void NewBowlingGameHasFourNamedSeats()
    {
        Register();
        BowlingGame game = new DomObject(BowlingGame.Type).CreateInterface<BowlingGame>();

        Assert.Equal(new[] { "Seat 0", "Seat 1", "Seat 2", "Seat 3" }, game.GetChildren().Select(seat => (string)seat.GetAttribute("name")));
    }
}
