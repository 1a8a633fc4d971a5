/*
 * Runs SceneValidator through PluginFramework on scenes seeded with faults. The first test builds
 * a made tools root, uses the Public scene-type configuration and checks expected fatals, errors
 * and warnings and their counts in the XML log. The second runs only the props component on a prop
 * with an empty collision and expects an error rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Home.Core;
using Home.Core.FileUtils;
using Home.Plugin;
using Home.Validation.Scene;
using Xunit;

namespace Home.Validation.Scene.Tests
{
    public class SceneValidatorTests
    {
        /// <summary>
        /// Seeded faults: two sound banks sharing one asset, a seating area with no seats, point
        /// sounds "door" and "bell", a room model and two screens, one of them skewed.
        /// </summary>
        private static readonly string kScene =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<game xmlns=\"gap\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\n" +
            "  <assetFolder name=\"assets\">\n" +
            "    <asset name=\"room_mdl\" source=\"file:///resource_root/build/scenes/room.mdl\"/>\n" +
            "    <asset name=\"bank\" source=\"file:///resource_root/build/sounds/room.bnk\"/>\n" +
            "  </assetFolder>\n" +
            "  <gameObjectFolder name=\"objects\">\n" +
            "    <gameObject xsi:type=\"modelType\" name=\"room\"><geometry ref=\"#room_mdl\"/></gameObject>\n" +
            "    <gameObject xsi:type=\"soundBankType\" name=\"bank1\"><file ref=\"#bank\"/></gameObject>\n" +
            "    <gameObject xsi:type=\"soundBankType\" name=\"bank2\"><file ref=\"#bank\"/></gameObject>\n" +
            "    <gameObject xsi:type=\"sitDownGameType\" name=\"bench\"/>\n" +
            "    <gameObject xsi:type=\"pointSoundType\" name=\"door\" sound=\"door\"/>\n" +
            "    <gameObject xsi:type=\"pointSoundType\" name=\"bell\" sound=\"bell\"/>\n" +
            Screen("tv", "2 1 0") + Screen("skewed", "2.5 1 0") +
            "  </gameObjectFolder>\n" +
            "</game>\n";

        // Points 0 to 3 are bottom left, bottom right, top left and top right.
        private static string Screen(string name, string topRight)
        {
            // With "2 1 0" the points form a 2 by 1 rectangle; "2.5 1 0" moves the top right
            // corner so that "skewed" is no longer a valid quad.
            return string.Format("<gameObject xsi:type=\"videoScreenType\" name=\"{0}\" screenId=\"1\"><point index=\"0\">0 0 0</point>" +
                "<point index=\"1\">2 0 0</point><point index=\"2\">0 1 0</point><point index=\"3\">{1}</point></gameObject>\n", name, topRight);
        }

        [Fact]
        public void SeededFaultsGiveFatalErrorAndWarningAndAreLogged()
        {
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "sceneval_" + Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "bin", "config", "project/build/scenes", "project/build/sounds" })
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
            }
            // The project path is lower-cased to match the made "project" folder.
            File.WriteAllText(Path.Combine(root, "config/HomeToolsConfig.xml"),
                File.ReadAllText(Path.Combine(repo, "config/HomeToolsConfig.xml")).Replace("[LANVALIORoot]/Project", "[LANVALIORoot]/project"));
            File.Copy(Path.Combine(repo, "config/PostValidate.xml"), Path.Combine(root, "config/PostValidate.xml"));
            Primer.Initialise(root);
            PathUtils.ResetToolsRoot();
            Config.Instance = null;

            string build = Path.Combine(root, "project/build") + "/";
            string scene = Path.Combine(build, "scenes/room.scene");
            File.WriteAllText(scene, kScene);
            // Sixteen zero bytes, which the model loader cannot load.
            File.WriteAllBytes(Path.Combine(build, "scenes/room.mdl"), new byte[16]);
            // The bank text lists "door" but not "bell", and the assertions expect only "bell" to
            // be reported as an invalid sound.
            File.WriteAllText(Path.Combine(build, "sounds/room.bnk"), "door\n");

            SceneValidator validator = new SceneValidator();
            // The configuration for a Public scene chooses which validator components run.
            PluginConfiguration config = SceneTypePluginConfigs.GetConfigForSceneType(SceneType.Public, validator, "Public", build);
            PluginFramework framework = new PluginFramework(scene, config);
            framework.EnableLogging = true;
            framework.LogFile = Path.Combine(build, "scenes/validations.xml");

            PluginResult result = Assert.Single(framework.ProcessPlugins().Results);

            Assert.Contains(result.Fatals, m => m.Message == "More than one SoundBank found in scene. Only one SoundBank per scene is supported" && m.Category.Name == "Scene");
            Assert.Contains(result.Fatals, m => m.Message == "Seating area: \"bench\" does not contain any seats");
            Assert.Contains(result.Fatals, m => m.Message == "Invalid sound in point sound \"bell\"");
            // "door" is in the bank, so it must not be reported.
            Assert.DoesNotContain(result.Fatals, m => m.Message.Contains("point sound \"door\""));
            // The environment budgets ran on the scene's model, which is not a model file.
            Assert.Contains(result.Fatals, m => m.Message.StartsWith("Model File: Cannot load") && m.Message.EndsWith("scenes/room.mdl"));
            Assert.Contains(result.Errors, m => m.Message.StartsWith("A .bank file with the same name as the referenced .bnk file"));
            Assert.Contains(result.Warnings, m => m.Message == "Missing file: No collision file for scene");
            Assert.Contains(result.Errors, m => m.Message.StartsWith("Screen \"skewed\" does not have a valid quad shape"));
            Assert.DoesNotContain(result.Errors, m => m.Message.StartsWith("Screen \"tv\""));

            XmlDocument log = new XmlDocument();
            log.Load(framework.LogFile);
            Assert.Equal(result.Fatals.Count, log.SelectNodes("/validations/fatal").Count);
            Assert.Equal(result.Errors.Count, log.SelectNodes("/validations/error").Count);
            // Fatals and errors are counted whatever their category; warnings are counted only
            // with category Scene.
            Assert.Equal(result.Warnings.Count, log.SelectNodes("/validations/warning[@category='Scene']").Count);
            Directory.Delete(root, true);
        }

        [Fact]
        public void PropWithoutCollisionReferenceIsReportedNotThrown()
        {
            string scene = Path.Combine(Path.GetTempPath(), "sceneval_" + Guid.NewGuid().ToString("N") + ".scene");
            // The prop has an empty collision element, so it has no collision reference.
            File.WriteAllText(scene,
                "<game xmlns=\"gap\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\n" +
                "  <assetFolder name=\"assets\"><asset name=\"crate_mdl\" source=\"file:///resource_root/build/crate.mdl\" scripted=\"true\"/></assetFolder>\n" +
                "  <gameObjectFolder name=\"objects\">\n" +
                "    <gameObject xsi:type=\"propType\" name=\"crate\"><geometry ref=\"#crate_mdl\"/><collision/></gameObject>\n" +
                "  </gameObjectFolder>\n" +
                "</game>\n");

            SceneValidator validator = new SceneValidator();
            PluginConfiguration config = new PluginConfiguration();
            // Only the kProps component runs, with the temporary folder as the resource root.
            config.Add(validator, new List<object> { SceneValidator.ComponentKey.kProps }, Path.GetTempPath());

            PluginResult result = Assert.Single(new PluginFramework(scene, config).ProcessPlugins().Results);
            File.Delete(scene);

            Assert.Empty(result.Fatals);
            // The missing reference gives exactly one error and no fatal.
            Assert.Equal("The collision asset for the prop 'crate' is not set", Assert.Single(result.Errors).Message);
        }
    }
}
