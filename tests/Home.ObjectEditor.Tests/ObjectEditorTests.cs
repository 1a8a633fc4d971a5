using System.ComponentModel;
using System.IO;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using Home.ObjectEditor;
using Home.ObjectEditor.Commands;
using Xunit;

namespace Home.ObjectEditor.Tests
{
    public class ObjectEditorTests
    {
        /// <summary>
        /// On a made tools root: the editor starts (command-line mode, no script), opens an
        /// object through its file commands, a resource edit made through the property grid
        /// adapter is saved by the file commands and is on disk when the object is read again.
        /// </summary>
        [Fact]
        public void ObjectIsOpenedEditedInTheGridAndSaved()
        {
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "objed_" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "templates"));
            Directory.CreateDirectory(Path.Combine(root, "Project/build/objects"));
            Directory.CreateDirectory(Path.Combine(root, "config"));
            File.Copy(Path.Combine(repo, "config/HomeToolsConfig.xml"), Path.Combine(root, "config/HomeToolsConfig.xml"));
            foreach (string xsd in Directory.GetFiles(Path.Combine(repo, "schema"), "*.xsd", SearchOption.AllDirectories))
            {
                string target = Path.Combine(root, "schema", xsd.Substring(Path.Combine(repo, "schema").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(xsd, target);
            }
            Primer.Initialise(Path.Combine(root, "Project"));
            PathUtils.ResetToolsRoot();
            Config.Instance = null;
            ObjectManager.Create(false);

            ObjectEditorApplication.Run(ApplicationMode.CommandLineScript, null, null);
            ObjectDocumentEditor editor = ObjectEditorApplication.Editor;
            Assert.NotNull(editor);

            IObjectDef made = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(made, "Chair", "A chair");
            made.AddLocalResource(made.CreateLocalResource("model", "models/chair.mdl"));
            made.Write();
            ObjectManager.Instance.CreateEditorFile(made.Uuid);

            ObjectEditorFileCommands fileCommands = editor.Plugins.GetPlugin<ObjectEditorFileCommands>();
            fileCommands.OpenObject(made.Uuid);
            Assert.Equal(made.Uuid, editor.LastSelectedObject.Uuid);
            ObjectDocument document = editor.GetDocumentForObject(editor.LastSelectedObject);
            Assert.NotNull(document);

            ObjectResource resource = editor.LastSelectedObject.Resources[0];
            ResourcePropertyGridAdapter adapter = new ResourcePropertyGridAdapter(resource);
            PropertyDescriptor file = adapter.GetProperties()["File"];
            Assert.False(file.IsReadOnly);
            file.SetValue(adapter.GetPropertyOwner(file), "models/table.mdl");
            Assert.True(fileCommands.Save(document));

            ObjectManager.Instance.ClearCache();
            IObjectDef back = ObjectManager.Instance.GetObject(made.Uuid);
            Assert.Equal("models/table.mdl", ((ObjectLocalResource)back.Resources[0]).File);
            Directory.Delete(root, true);
        }
    }
}
