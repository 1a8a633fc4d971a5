/*
 * Builds, once per test assembly, a content project under the temp folder and starts the object
 * manager on it. It exposes the paths and the object id that the asset tests read. The static
 * constructor deletes any earlier copy, writes the build files through Write and copies the scene
 * to its project file. It then registers the object-file persister and schema resolver, sets the
 * project path, and creates one object with two local resources, recording its UUID and editor
 * file path. Since this runs in a static constructor, it happens on first use of the class, and
 * the ObjectManager and Config state it sets is shared by every test in the process.
 */
using System.IO;
using Belravel.Atf;
using Home.Core;
using Home.Object;
using Pridaren.Dom;

namespace Home.Assets.Tests
{
    /// <summary>
    /// A made content project under the temp folder: Build/ with one object (a texture and a
    /// script) and one scene (a texture, a script, its description with a thumbnail, its
    /// project file), with the process's ObjectManager started on it as ap starts it.
    /// </summary>
    public static class ContentProject
    {
        public static string Build;
        public static string ObjectEditorFile;
        public static string Uuid;
        public static string Scene;

        static ContentProject()
        {
            if (!Home.Core.FileUtils.Primer.IsInitialised)
            {
                Home.Core.FileUtils.Primer.Initialise();
            }
            // The folder is named after the test assembly, so each assembly that uses this class
            // gets its own project.
            string project = Path.Combine(Path.GetTempPath(), "HomeAssetsTests", typeof(ContentProject).Assembly.GetName().Name);
            if (Directory.Exists(project))
            {
                Directory.Delete(project, true);
            }
            // Must be set before the Write calls below, which build their paths from it.
            Build = Path.Combine(project, "Build");
            Write("textures/chair.dds", "DDS chair");
            Write("scripts/chair.lua", "print('chair')");
            Write("textures/floor.dds", "DDS floor");
            Write("scripts/room.lua", "print('room')");
            Write("scenes/small.png", "PNG small");
            Scene = Write("scenes/room.scene",
                "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\" name=\"Room\" scene_version=\"1_0_1\">" +
                "<gap:assetFolder name=\"Assets\"><gap:asset name=\"floor\" source=\"file://resource_root/build/textures/floor.dds\"/>" +
                "<gap:asset name=\"script\" source=\"file:///resource_root/build/scripts/room.lua\" script_type=\"lua\"/></gap:assetFolder></gap:game>");
            // The project file is a byte-for-byte copy of the scene.
            File.Copy(Scene, Path.ChangeExtension(Scene, ".scproj"));
            // The small image uses the [BUILD_ROOT] prefix to reach scenes/small.png, which is
            // written above.
            Write("scenes/room.sdc", "<XML lanvalio_version=\"1.0.0\"><SDC_VERSION>2</SDC_VERSION><LANGUAGE REGION=\"en-GB\"><NAME>Room</NAME>" +
                "<SMALL_IMAGE>[BUILD_ROOT]scenes/small.png</SMALL_IMAGE></LANGUAGE></XML>");

            // Schemas come from the real tools root, not from the temp project.
            string schema = Path.Combine(PathUtils.GetToolsRoot(), "schema");
            // Registered before the object manager is created and the object is written.
            DomPersister.RegisterPersister(new ObjectFilePersister("oxml"));
            DomSchemaRegistry.SchemaResolver = new FileStreamResolver(schema);
            Config.Instance.ProjectPath = project;
            ObjectManager.Create(Path.Combine(Build, "objects"), project, schema, false);
            IObjectDef chair = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(chair, "Chair", "A chair", true);
            chair.AddLocalResource(chair.CreateLocalResource("texture", "textures/chair.dds"));
            chair.AddLocalResource(chair.CreateLocalResource("script", "scripts/chair.lua"));
            chair.Write();
            Uuid = chair.Uuid.ToString();
            ObjectEditorFile = Path.Combine(Build, "objects", Uuid, ObjectManager.EditorFilename);
        }

        /// <summary>
        /// Creates any missing parent folders, overwrites an existing file and returns the full
        /// path, which the constructor keeps for Scene.
        /// </summary>
        public static string Write(string relative, string text)
        {
            string path = Path.Combine(Build, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }
    }
}
