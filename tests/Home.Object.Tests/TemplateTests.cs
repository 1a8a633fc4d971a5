/*
 * Makes a template from a written object and creates a new object from it, and checks how a bad
 * template file is reported. The first test writes a furniture object, copies its four object
 * files and one resource into a temp contents folder, and saves them with the template's settings
 * into the template folder. It then deletes the source object, reloads the templates and creates
 * an object named desk from "table". The second test places a non-zip file among the templates and
 * expects the loader to throw.
 */
using System;
using System.IO;
using Home.Core;
using Home.Object;
using Home.Object.Templates;
using Home.Object.Templates.Exceptions;
using Xunit;

namespace Home.Object.Tests
{
    [Collection("ContentProject")]
    public class TemplateTests
    {
        [Fact]
        public void TemplateCreatesAnObjectWithItsFilesAndLocks()
        {
            ObjectManager om = ObjectManager.Instance;

            // The template's object: a furniture object with one model resource
            IObjectDef source = om.CreateObject();
            om.SetDefaultHeaderData(source, "Table", "A table", false);
            ObjectComponent furniture = source.CreateComponent("furniture");
            source.AddComponent(furniture);
            furniture.SetValue("model", "table.mdl", true);
            source.AddLocalResource(source.CreateLocalResource("model", "res/table.mdl"));
            source.Write();

            string contents = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The contents folder mirrors the template: the object files sit at its root and the
            // resource sits under res/, matching model.Path.
            Directory.CreateDirectory(Path.Combine(contents, "res"));
            File.WriteAllText(Path.Combine(contents, "res/table.mdl"), "model");
            Template template = new Template();
            template.Name = "table";
            template.DisplayName = "Table";
            template.TemplateVersion = "1.2";
            template.ResourceFolder = "furniture";
            // Each of these names is copied from the source object's folder, so Write must have
            // produced all four.
            template.ObjectFiles = new string[] { "object.xml", "resources.xml", "localisation.xml", "metadata.xml" };
            foreach (string file in template.ObjectFiles)
            {
                File.Copy(Path.Combine(source.Uri.LocalPath, file), Path.Combine(contents, file));
            }
            TemplateResourceFile model = new TemplateResourceFile();
            model.Name = "table.mdl";
            model.Path = "res/table.mdl";
            // With the object created below as desk, the assertions expect the resource at
            // furniture/desk/res/table.mdl, that is, the filled-in destination followed by the
            // file's template path.
            model.Destination = "furniture/[OBJECT_NAME]";
            template.ResourceFiles = new TemplateResourceFile[] { model };
            LockedItem locked = new LockedItem();
            locked.Type = LockedItem.ItemType.Resource;
            locked.ItemName = "table.mdl";
            // The created object's resource is expected to carry this hash as its Id (77u).
            locked.Hash = 77;
            template.LockedItems.Add(locked);
            TemplateManager.SaveTemplate(TemplateManager.TemplateFolder, contents, template);
            // The source object is gone before creation, so the new object's data can only come
            // from the saved template.
            om.DeleteObject(source.Uuid);

            // Loaded after saving so that "table" is known to CreateObjectFromTemplate.
            TemplateManager.LoadTemplates();
            IObjectDef made = TemplateManager.CreateObjectFromTemplate("table", "Desk", "A desk", "desk", "furniture/desk", false);

            om.ClearCache();
            IObjectDef back = om.GetObject(made.Uuid);
            Assert.Equal("table", back.GetComponent("header").GetData("template"));
            Assert.Equal("1.2", back.GetComponent("header").GetData("template_version"));
            Assert.Equal("table.mdl", back.GetComponent("furniture").GetData("model"));
            // en-GB was never set, so the name reads as the NotLocalised phrase followed by
            // "Desk".
            Assert.Equal(ApplicationLocalisation.Instance.GetPhrase("NotLocalised") + "Desk", back.GetName("en-GB"));
            ObjectLocalResource resource = (ObjectLocalResource)back.GetResource("table.mdl");
            Assert.Equal("furniture/desk/res/table.mdl", resource.File);
            Assert.Equal(77u, resource.Id);
            Assert.True(File.Exists(Path.Combine(PathUtils.GetProjectRoot(), "furniture/desk/res/table.mdl")));
            Assert.True(back.CreatedFromTemplate());
            Assert.False(TemplateManager.RequiresUpdate(back));
        }

        [Fact]
        public void AnUnreadableTemplateIsReportedAfterTheOthersLoad()
        {
            string broken = Path.Combine(TemplateManager.TemplateFolder, "broken.template");
            // Written into the shared template folder, so every later LoadTemplates call in this
            // process would meet it until it is deleted.
            File.WriteAllText(broken, "not a zip");
            try
            {
                // The exception comes after loading ends. It holds one error for the single bad
                // file, naming the file and the format problem, and the loaded templates are still
                // available afterwards.
                TemplateLoadException e = Assert.Throws<TemplateLoadException>(() => TemplateManager.LoadTemplates());
                Assert.Single(e.TemplateLoadErrors);
                Assert.Contains("broken.template", e.TemplateLoadErrors[0].Message);
                Assert.Contains("Template format not recognised", e.TemplateLoadErrors[0].Message);
                Assert.NotNull(TemplateManager.GetLoadedTemplates());
            }
            finally
            {
                // Deleted in finally, so the bad file is removed even when an assertion fails.
                File.Delete(broken);
            }
        }
    }
}
