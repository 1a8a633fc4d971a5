/*
 * Drives the project view controls over content project files written by hand. ContainerView must
 * load a project, warn about objects whose files are absent and give them a distinct image.
 * FolderView must list a folder entry as a folder, and SmartView.pv_CategoriseFile must pick
 * categories in the order shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Home.Object;
using Home.Project.Tests;
using Xunit;

namespace Home.Project.View.Tests
{
    public class ProjectViewTests
    {
        [Fact]
        public void ContainerShowsMadeProjectAndMarksMissingObject()
        {
            string file = Path.Combine(ContentProject.Root, "Project", "view.hdkproj");
            IObjectDef lamp = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(lamp, "Lamp", "A lamp", true);
            lamp.Write();
            string missing = "11111111-22222222-33333333-44444444";
            // The group Lights holds the lamp, which was just written to disk; the object at top
            // level uses a uuid with no file.
            File.WriteAllText(file, "<hdkproj name='Shop'><group name='Lights'><object src='build/objects/" + lamp.Uuid
                + "/editor.oxml'/></group><object src='build/objects/" + missing + "/editor.oxml'/></hdkproj>");

            ContainerView container = new ContainerView();
            string warning = null;
            // Only the last warning raised during LoadProject is kept; it must report one object.
            container.WriteWarning += delegate(string m) { warning = m; };
            container.LoadProject(file);

            Assert.True(container.ProjectLoaded);
            Assert.Contains("1 object(s)", warning);
            TreeViewAdv tree = container.ProjectView.Controls.OfType<TreeViewAdv>().Single();
            // ExpandAll makes AllNodes list every row, each of which carries its project Node in
            // Tag, in depth-first order.
            tree.ExpandAll();
            Node[] rows = tree.AllNodes.Select(n => (Node)n.Tag).ToArray();
            Assert.Equal(new[] { "Shop", "Lights", lamp.GetName(Home.Core.Config.Instance.CurrentCulture.Name), missing + " missing" }, rows.Select(n => n.Text));
            // The object on disk keeps the object image; the one whose file is gone is marked.
            Assert.Equal((int)ImageType.Object, rows[2].ImageIndex);
            Assert.Equal((int)ImageType.MissingFile, rows[3].ImageIndex);
            Assert.NotNull(rows[3].ToolTipText);
        }

        [Fact]
        public void FolderViewListsAFolderEntryAsAFolder()
        {
            string file = Path.Combine(ContentProject.Root, "Project", "folders.hdkproj");
            // The src ends in a slash, so it names a folder that FolderView shows as "build" with
            // image 0.
            File.WriteAllText(file, "<hdkproj name='Docs'><file src='build/docs/'/></hdkproj>");

            ContainerView container = new ContainerView();
            container.LoadProject(file);

            Func<Control, IEnumerable<Control>> all = null;
            // The lambda is declared null first so that it can call itself; it flattens the whole
            // control tree because FolderView is nested below the container.
            all = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));
            ListView folders = all(container).OfType<FolderView>().Single().Controls.OfType<ListView>().Single();
            ListViewItem build = Assert.Single(folders.Items.Cast<ListViewItem>());
            Assert.Equal("build", build.Text);
            Assert.Equal(0, build.ImageIndex);
        }

        [Fact]
        public void SmartViewCategorisesByNameThenTypeThenExtension()
        {
            SmartView view = new SmartView();
            // An editor.oxml path under objects wins over the "texture" type; the type wins over
            // an unknown extension; .safevolume.hkx is matched by name; and "a.b.png" with no type
            // falls to Uncategorized.
            Assert.Equal("Internal", view.pv_CategoriseFile(@"objects\a\editor.oxml", "texture"));
            Assert.Equal("Textures", view.pv_CategoriseFile("a.bin", "texture"));
            Assert.Equal("Safe Volumes", view.pv_CategoriseFile("seat.safevolume.hkx", ""));
            Assert.Equal("Uncategorized", view.pv_CategoriseFile("a.b.png", ""));
        }
    }
}
