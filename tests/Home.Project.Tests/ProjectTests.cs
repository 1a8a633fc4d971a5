/*
 * Round-trip tests for ProjectWriter and ProjectReader on trees built in memory or written by
 * hand. They check which nodes reach the file and how they nest when read back. They also check
 * that an object whose file is absent comes back as a node marked missing and is counted as a
 * reader error.
 */
using System;
using System.IO;
using Home.Core;
using Home.Object;
using Xunit;

namespace Home.Project.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void MadeTreeIsWrittenAndReadBack()
        {
            // Reading ContentProject.Root builds the tools root and starts ObjectManager, so
            // ObjectManager.Instance below is ready to use.
            string file = Path.Combine(ContentProject.Root, "Project", "demo.hdkproj");
            IObjectDef sofa = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(sofa, "Sofa", "A sofa", true);
            // The sofa is written to disk so the reader finds it and names its node by the
            // object's name; the missing uuid has no file behind it.
            sofa.Write();
            string missing = "11111111-22222222-33333333-44444444";

            Project prj = new Project();
            prj.Location = file;
            prj.Root.Text = "Demo";
            GroupNode group = new GroupNode("Furniture");
            prj.Root.Nodes.Add(group);
            ObjectNode on = new ObjectNode(sofa.Uuid.ToString());
            on.Src = "build/objects/" + sofa.Uuid + "/editor.oxml";
            group.Nodes.Add(on);
            // A resource under the object, which the later assertion shows is not read back from
            // this file.
            on.Nodes.Add(new ResourceNode());
            // A read-only group is not written; its children move up into the parent.
            GroupNode fixedGroup = new GroupNode("Fixed");
            fixedGroup.ReadOnly = true;
            prj.Root.Nodes.Add(fixedGroup);
            fixedGroup.Nodes.Add(new FileNode("docs/readme.txt"));
            ObjectNode gone = new ObjectNode(missing);
            gone.Src = "build/objects/" + missing + "/editor.oxml";
            prj.Root.Nodes.Add(gone);
            new ProjectWriter().Save(prj);

            ProjectReader reader = new ProjectReader();
            Project back = reader.Read(file);
            Assert.Equal("Demo", back.Root.Text);
            // Top level on reading back: the Furniture group, readme.txt lifted out of the
            // read-only group, and the absent object shown as its uuid plus " missing".
            Assert.Equal(new[] { "Furniture", "readme.txt", missing + " missing" }, Array.ConvertAll(back.Root.Nodes.ToArrayOf(), n => n.Text));
            Node sofaBack = (Node)back.Root.Nodes[0].Nodes[0];
            Assert.IsType<ObjectNode>(sofaBack);
            Assert.Equal(sofa.GetName(Config.Instance.CurrentCulture.Name), sofaBack.Text);
            // Groups and resources inside an object belong to the local file, not this one.
            Assert.Empty(sofaBack.Nodes);
            // The single reader error comes from the absent object, whose node is the third at top
            // level.
            Assert.True(reader.HasErrors);
            Assert.Equal(1, reader.ErrorCount);
            Assert.True(((Node)back.Root.Nodes[2]).HasError);
            // Five equals the root, Furniture, the sofa, readme.txt and the missing object.
            Assert.Equal(5, back.CountAllNodesInProject());
        }

        [Fact]
        public void AFileWithAnEndTagKeepsTheFollowingNodesBesideIt()
        {
            string file = Path.Combine(ContentProject.Root, "Project", "files.hdkproj");
            // a.txt is closed with an explicit end tag and b.txt is self-closing; the test checks
            // that b.txt and c.txt are not nested inside a.txt.
            File.WriteAllText(file, "<hdkproj name=\"Files\"><group name=\"Docs\"><file src=\"docs/a.txt\"></file>" +
                "<file src=\"docs/b.txt\"/></group><file src=\"docs/c.txt\"/></hdkproj>");

            Project back = new ProjectReader().Read(file);
            Assert.Equal(new[] { "Docs", "c.txt" }, Array.ConvertAll(back.Root.Nodes.ToArrayOf(), n => n.Text));
            Assert.Equal(new[] { "a.txt", "b.txt" }, Array.ConvertAll(back.Root.Nodes[0].Nodes.ToArrayOf(), n => n.Text));
        }

        [Fact]
        public void AnObjectInAGroupOfAnObjectIsWrittenInsideIt()
        {
            // Neither object's file exists, so both come back marked missing, yet the inner object
            // must still be nested under the outer one through its group.
            string file = Path.Combine(ContentProject.Root, "Project", "nested.hdkproj");
            string outerUuid = "11111111-22222222-33333333-55555555";
            string innerUuid = "11111111-22222222-33333333-66666666";
            Project prj = new Project();
            prj.Location = file;
            prj.Root.Text = "Nested";
            ObjectNode outer = new ObjectNode(outerUuid);
            outer.Src = "build/objects/" + outerUuid + "/editor.oxml";
            prj.Root.Nodes.Add(outer);
            GroupNode group = new GroupNode("Parts");
            outer.Nodes.Add(group);
            ObjectNode inner = new ObjectNode(innerUuid);
            inner.Src = "build/objects/" + innerUuid + "/editor.oxml";
            group.Nodes.Add(inner);
            prj.Root.Nodes.Add(new FileNode("docs/readme.txt"));
            new ProjectWriter().Save(prj);

            Project back = new ProjectReader().Read(file);
            Assert.Equal(new[] { outerUuid + " missing", "readme.txt" }, Array.ConvertAll(back.Root.Nodes.ToArrayOf(), n => n.Text));
            Assert.Equal(new[] { innerUuid + " missing" }, Array.ConvertAll(back.Root.Nodes[0].Nodes.ToArrayOf(), n => n.Text));
        }
    }

    /// <summary>
    /// Copies a node Collection into a new array so the tests can map node texts with
    /// Array.ConvertAll.
    /// </summary>
    static class NodeListExtensions
    {
        public static Aga.Controls.Tree.Node[] ToArrayOf(this System.Collections.ObjectModel.Collection<Aga.Controls.Tree.Node> nodes)
        {
            Aga.Controls.Tree.Node[] array = new Aga.Controls.Tree.Node[nodes.Count];
            nodes.CopyTo(array, 0);
            return array;
        }
    }
}
