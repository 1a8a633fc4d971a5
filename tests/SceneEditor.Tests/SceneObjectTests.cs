/*
 * A bowling game must get four seats and save its player count. Register loads the schemas and
 * initialises a set of plug-ins it then drops. Drag subclasses the scale point manipulator so it
 * can set the manipulator's protected fields and call TranslateNode directly, and Points records
 * the position the manipulator reports.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belravel.Atf.VectorMath;
using Home.Core;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Pridaren.Games.Viewers;
using SceneEditor;
using SceneEditor.Graphics;
using Xunit;

// The scene objects' own behaviour: what attaching makes and how their points are dragged.
public class SceneObjectTests
{
    /// <summary>
    /// Does the same set-up as SceneEditorJobTests.Editor, but the plug-in dictionary is dropped
    /// after InitializeAll.
    /// </summary>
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
    public void NewBowlingGameHasFourNamedSeatsAndSavesItsPlayerCounts()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneObjectTests").Plugins;
        SceneConfigEditor editor = SceneEditorJobTests.Editor(plugins);
        plugins.InitializeAll();
        DomDocument document = SceneEditorJobTests.Open(editor, "<gap:gameObject xsi:type=\"bowlingGameType\" name=\"bowling\"/>");
        BowlingGame game = SceneEditorJobTests.GameObjects(document)[0].CreateInterface<BowlingGame>();

        // Four seats, named Seat 0 to Seat 3.
        Assert.Equal(new[] { "Seat 0", "Seat 1", "Seat 2", "Seat 3" }, game.GetChildren().Select(seat => (string)seat.GetAttribute("name")));
        // The player counts it sets are a hub game's, and are saved with it.
        document.Write();
        // The raw saved text must hold four player slots.
        Assert.Contains("num_player_slots=\"4\"", File.ReadAllText(document.MasterCollection.Uri.LocalPath));
    }

    // Records where the manipulator puts the point.
    private class Points : IPointManipulatable
    {
        /// <summary>
        /// The last position passed to PointUpdated; it stays at zero if the manipulator never
        /// calls it.
        /// </summary>
        public Vec3F Moved;
        /// <summary>
        /// One point, named "0", matching the selected point name that Drag sets.
        /// </summary>
        public IList<string> ManipulatablePoints { get { return new[] { "0" }; } }
        public void PointUpdated(string point, Vec3F newPosition) { Moved = newPosition; }
        /// <summary>
        /// Every point is reported at the origin.
        /// </summary>
        public Vec3F GetPointPosition(string point) { return new Vec3F(); }
        public void ResetToValidShape() { }
    }

    private class Drag : ScalePointManipulator
    {
        /// <summary>
        /// Sets the manipulator's node, bound object and selected point, translates by worldDrag,
        /// and returns where the point was moved to.
        /// </summary>
        public Vec3F Point(IRenderableNode node, Vec3F worldDrag)
        {
            Points points = new Points();
            m_node = node;
            m_boundObject = points;
            m_selectedPointName = "0";
            TranslateNode(worldDrag);
            return points.Moved;
        }
    }

    [Fact]
    public void ScalePointDragUnderAScaledParentMovesThePointInItsOwnSpace()
    {
        Register();
        DomObject group = new DomObject(Home.Scene.Interfaces.GameObjectGroup.Type);
        // The parent scales by 2 on every axis.
        group.CreateInterface<IRenderableNode>().Transform = Matrix4F.CreateScale(new Vec3F(2, 2, 2));
        DomObject screen = new DomObject(Home.Scene.Interfaces.GameObject.Type);
        group.AddChild("gameObject", screen);

        Vec3F moved = new Drag().Point(screen.CreateInterface<IRenderableNode>(), new Vec3F(2, 0, 0));

        // A world drag of 2 along x under a parent scaled by 2 comes to 2 / 2 = 1 in the point's
        // own space.
        Assert.Equal(new Vec3F(1, 0, 0), moved);
    }
}
