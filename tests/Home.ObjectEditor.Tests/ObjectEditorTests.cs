using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using Home.ObjectEditor;
using Home.ObjectEditor.Commands;
using Xunit;

namespace Home.ObjectEditor.Tests
{
    public class ObjectEditorTests : IClassFixture<ObjectEditorTests.Started>
    {
        /// <summary>
        /// The editor runs once a process: it is started for the class on a made tools root,
        /// removed at the end.
        /// </summary>
        public class Started : IDisposable
        {
            public readonly string Root = StartEditor();

            public void Dispose()
            {
                Directory.Delete(Root, true);
            }
        }

        /// <summary>
        /// On a made tools root: the editor starts (command-line mode, no script) and opens an
        /// object; a header value and a resource's file are edited in the property grid after
        /// picking them in the object tree, as a user types them, and File > Save Object writes
        /// both to disk, where they are when the object is read again.
        /// </summary>
        [Fact]
        public void ObjectIsOpenedEditedInTheGridAndSaved()
        {
            ObjectDocumentEditor editor = ObjectEditorApplication.Editor;
            Assert.NotNull(editor);

            IObjectDef made = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(made, "Chair", "A chair");
            made.AddLocalResource(made.CreateLocalResource("model", "models/chair.mdl"));
            made.Write();
            ObjectManager.Instance.CreateEditorFile(made.Uuid);

            ListView browser = editor.ObjectBrowser.BrowserList;
            editor.ObjectBrowser.RefreshSync();
            IntPtr handle = browser.Handle;
            browser.Items.Cast<ListViewItem>().First(i => (string)i.Tag == made.Uuid.ToString()).Selected = true;
            Application.DoEvents();
            Assert.Equal(made.Uuid, editor.LastSelectedObject.Uuid);

            EditInGrid(editor, "Header", "Author", "carol");
            EditInGrid(editor, editor.LastSelectedObject.Resources[0].Name, "File", "models/table.mdl");
            Assert.True(editor.LastSelectedObject.Dirty);
            Assert.True(editor.Context.CommandQueue.CanUndo);

            ToolStripMenuItem file = (ToolStripMenuItem)ObjectEditorApplication.Host.MainForm.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == "File");
            file.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Save Object").PerformClick();

            ObjectManager.Instance.ClearCache();
            IObjectDef back = ObjectManager.Instance.GetObject(made.Uuid);
            Assert.Equal("carol", back.GetComponent("header").GetData("author"));
            Assert.Equal("models/table.mdl", ((ObjectLocalResource)back.Resources[0]).File);
        }

        /// <summary>
        /// Two objects with different authors picked together in the browser: Author set once for
        /// both in the grid, then undone, gives each object its own author back.
        /// </summary>
        [Fact]
        public void UndoOfAnEditOnTwoObjectsRestoresEachOnesValue()
        {
            ObjectDocumentEditor editor = ObjectEditorApplication.Editor;
            IObjectDef[] made = OpenNewObjects(editor, "alice", "bob");
            editor.Refresh();

            EditInGrid(editor, "Header", "Author", "carol");
            editor.Context.CommandQueue.Undo();
            Assert.Equal(new object[] { "alice", "bob" }, made.Select(o => o.GetComponent("header").GetData("author")));
        }

        /// <summary>
        /// Two objects open together, packaged from File > Package Object: their archives are
        /// built in turn, and each completes as packaged for its own object.
        /// </summary>
        [Fact]
        public void PackagingTwoOpenObjectsPackagesEachOne()
        {
            ObjectDocumentEditor editor = ObjectEditorApplication.Editor;
            IObjectDef[] made = OpenNewObjects(editor, "alice", "bob");
            ObjectEditorFileCommands commands = editor.Plugins.GetPlugin<ObjectEditorFileCommands>();
            List<object> packaged = new List<object>();
            commands.OnObjectPackaged += (s, e) => packaged.Add(s);

            ToolStripMenuItem file = (ToolStripMenuItem)ObjectEditorApplication.Host.MainForm.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == "File");
            file.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Package Object").PerformClick();
            for (int i = 0; i < 600 && packaged.Count < 2; ++i)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(made.OrderBy(o => o.Uuid.ToString()), packaged.Cast<IObjectDef>().OrderBy(o => o.Uuid.ToString()));
        }

        /// <summary>
        /// Makes an object for each author given and picks them all together in the browser.
        /// </summary>
        private static IObjectDef[] OpenNewObjects(ObjectDocumentEditor editor, params string[] authors)
        {
            IObjectDef[] made = authors.Select(a => ObjectManager.Instance.CreateObject()).ToArray();
            for (int i = 0; i < made.Length; ++i)
            {
                ObjectManager.Instance.SetDefaultHeaderData(made[i], "Chair", "A chair");
                made[i].GetComponent("header").SetValue("author", authors[i]);
                made[i].Odc.Dirty = true; // so that Write writes object.odc too
                made[i].Write();
                ObjectManager.Instance.CreateEditorFile(made[i].Uuid);
            }
            editor.ObjectBrowser.RefreshSync();
            IntPtr handle = editor.ObjectBrowser.BrowserList.Handle;
            foreach (ListViewItem item in editor.ObjectBrowser.BrowserList.Items)
            {
                item.Selected = made.Any(o => (string)item.Tag == o.Uuid.ToString());
            }
            Application.DoEvents();
            return made;
        }

        /// <summary>
        /// Makes a tools root in a new temp folder and starts the editor on it (command-line
        /// mode, no script); returns the root.
        /// </summary>
        private static string StartEditor()
        {
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "objed_" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "templates"));
            Directory.CreateDirectory(Path.Combine(root, "Project/build/objects"));
            Directory.CreateDirectory(Path.Combine(root, "config"));
            // The packager is given the build folder lower-cased.
            Process.Start("ln", string.Format("-s Project \"{0}\"", Path.Combine(root, "project"))).WaitForExit();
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
            return root;
        }

        /// <summary>
        /// Picks the node in the object tree, then sets the grid row as the grid does when a value
        /// is typed and Enter pressed (Mono's grid entry SetValue).
        /// </summary>
        private static void EditInGrid(ObjectDocumentEditor editor, string node, string label, string value)
        {
            editor.TreeLister.SelectedNode = editor.TreeLister.AllNodes.First(n => ((Node)n.Tag).Text == node);
            GridItem item = editor.PropertyGrid.SelectedGridItem;
            while (item.Parent != null)
            {
                item = item.Parent;
            }
            Func<GridItem, IEnumerable<GridItem>> all = null;
            all = g => g.GridItems.Cast<GridItem>().SelectMany(c => new[] { c }.Concat(all(c)));
            item = all(item).First(g => g.Label == label);
            editor.PropertyGrid.SelectedGridItem = item;
            object[] args = { value, null };
            Assert.True((bool)item.GetType().GetMethod("SetValue").Invoke(item, args), (string)args[1]);
        }
    }
}
