/*
 * Runs ObjectValidator through PluginFramework on an object seeded with faults inside a made tools
 * root. The test expects specific errors, a warning and a message, and that each is logged with
 * category Object. A second run on a folder that is not an object must give a single fatal.
 */
using System;
using System.IO;
using System.Xml;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using Home.Plugin;
using Home.Validation.Object;
using Xunit;

namespace Home.Validation.Object.Tests
{
    public class ObjectValidatorTests
    {
        /// <summary>
        /// A made tools root (lower-case names: the build paths are lower-cased) with the
        /// repository's config and schemas, and the ObjectManager started on its content project.
        /// </summary>
        private static string MakeToolsRoot()
        {
            // Primer is first initialised without a path so that GetToolsRoot finds the repository
            // to copy from.
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "objval_" + Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "bin", "config", "templates", "project/build/objects" })
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
            }
            // The project path is lower-cased to match the made "project" folder.
            File.WriteAllText(Path.Combine(root, "config/HomeToolsConfig.xml"),
                File.ReadAllText(Path.Combine(repo, "config/HomeToolsConfig.xml")).Replace("[LANVALIORoot]/Project", "[LANVALIORoot]/project"));
            File.Copy(Path.Combine(repo, "config/PostValidate.xml"), Path.Combine(root, "config/PostValidate.xml"));
            foreach (string xsd in Directory.GetFiles(Path.Combine(repo, "schema"), "*.xsd", SearchOption.AllDirectories))
            {
                string target = Path.Combine(root, "schema", xsd.Substring(Path.Combine(repo, "schema").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(xsd, target);
            }

            // The cached tools root and Config are reset after Primer moves, so
            // ObjectManager.Create reads the made config.
            Primer.Initialise(root);
            PathUtils.ResetToolsRoot();
            Config.Instance = null;
            ObjectManager.Create(false);
            return root;
        }

        [Fact]
        public void SeededFaultsGiveFatalErrorAndWarningAndAreLogged()
        {
            string root = MakeToolsRoot();
            ObjectManager om = ObjectManager.Instance;
            IObjectDef o = om.CreateObject();
            om.SetDefaultHeaderData(o, "Chair", "A chair", true);
            // Seeded faults: portable in a furniture object, a model resource with no file, and
            // fr-FR and de-DE names marked with UnlocalisedTag.
            o.AddComponent(o.CreateComponent("furniture"));
            o.AddComponent(o.CreateComponent("portable"));
            o.AddLocalResource(o.CreateLocalResource("model", "props/chair.mdl"));
            foreach (string language in new[] { "fr-FR", "de-DE" })
            {
                o.GetLocalisedItem("kName").SetLocalisedPhrase(language, SafeObjectAccess.UnlocalisedTag + " Chair");
            }
            o.Write();

            string build = PathUtils.GetBuildFolder();
            string objectPath = Path.Combine(ObjectManager.ObjectFolder, o.Uuid.ToString());
            ObjectValidator validator = new ObjectValidator();
            PluginConfiguration config = new PluginConfiguration();
            // The validator runs all its ComponentKeys with the build folder as the resource root.
            config.Add(validator, validator.ComponentKeys, build);
            PluginFramework framework = new PluginFramework(objectPath, config);
            framework.EnableLogging = true;
            framework.LogFile = Path.Combine(objectPath, "validations.xml");

            PluginResult result = Assert.Single(framework.ProcessPlugins().Results);

            Assert.Empty(result.Fatals);
            Assert.Contains(result.Errors, m => m.Message == "Furniture object type cannot contain a portable component");
            Assert.Contains(result.Errors, m => m.Message == "Resource 'chair.mdl' (model) refers to a missing file 'props/chair.mdl'");
            Assert.Contains(result.Errors, m => m.Message.StartsWith("Model File: Cannot load"));
            Assert.Contains(result.Warnings, m => m.Message.StartsWith("The name of object '") && m.Message.EndsWith("Chair' is not localised"));
            Assert.Contains(result.Messages, m => m.Message == "Object type: Furniture");

            XmlDocument log = new XmlDocument();
            log.Load(framework.LogFile);
            // Every error and warning must appear in the log with category Object.
            Assert.Equal(result.Errors.Count, log.SelectNodes("/validations/error[@category='Object']").Count);
            Assert.Equal(result.Warnings.Count, log.SelectNodes("/validations/warning[@category='Object']").Count);

            // A folder that names no object is a fatal.
            framework.InputPath = Path.Combine(root, "project/build");
            result = Assert.Single(framework.ProcessPlugins().Results);
            Assert.Equal("'" + framework.InputPath + "' is not an object path", Assert.Single(result.Fatals).Message);
            log.Load(framework.LogFile);
            Assert.Equal(1, log.SelectNodes("/validations/fatal[@category='Object']").Count);
            Directory.Delete(root, true);
        }
    }
}
