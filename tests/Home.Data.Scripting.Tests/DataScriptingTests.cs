/*
 * Runs the Python scripting API for home objects end to end against a temporary tools root. The
 * static s_chair field builds that root once, when the class is first used. It copies config and
 * schemas from the repository's tools root, primes paths onto the copy, starts the ObjectManager
 * and writes one chair object with a texture. MakeScope gives each fact a fresh IronPython engine
 * with the data API's types imported and a TestManager bound as testManager. The facts drive an
 * edit, save, validate and package cycle from script, and run the embedded test scripts. They also
 * check that every script named by an attribute is embedded and compiles, and they read the help
 * generated for age ratings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Home.Core;
using Home.Core.Embedded;
using Home.Core.FileUtils;
using Home.Object;
using Home.Scripting;
using Home.Scripting.Attributes;
using IronPython.Hosting;
using LanvalioApi.Testing;
using Microsoft.Scripting.Hosting;
using Xunit;

namespace Home.Data.Scripting.Tests
{
    public class DataScriptingTests
    {
        /// <summary>
        /// Its Location feeds the Python imports, and its manifest resources are the embedded
        /// scripts the facts run and compile.
        /// </summary>
        private static readonly Assembly s_dataApi = typeof(LanvalioApi.Data.Object.HomeObject).Assembly;

        /// <summary>
        /// A made tools root (lower-case names: the build paths are lower-cased) with the
        /// repository's config and schemas, the ObjectManager started on its content project and
        /// one object in it: a chair with a texture.
        /// </summary>
        private static readonly IObjectDef s_chair = MakeContentProject();

        private static IObjectDef MakeContentProject()
        {
            // Primed with no argument before GetToolsRoot is read, so that call names the
            // repository root the files are copied from.
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "datascripting_" + Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "bin", "config", "templates", "project/build/objects", "project/build/textures" })
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
            }
            // The config's project path is lower-cased to match the project folder created above.
            File.WriteAllText(Path.Combine(root, "config/HomeToolsConfig.xml"),
                File.ReadAllText(Path.Combine(repo, "config/HomeToolsConfig.xml")).Replace("[LANVALIORoot]/Project", "[LANVALIORoot]/project"));
            File.Copy(Path.Combine(repo, "config/PostValidate.xml"), Path.Combine(root, "config/PostValidate.xml"));
            foreach (string xsd in Directory.GetFiles(Path.Combine(repo, "schema"), "*.xsd", SearchOption.AllDirectories))
            {
                // Substring drops the repository's schema folder and the separator after it, so a
                // schema in a subfolder keeps that subfolder under root/schema.
                string target = Path.Combine(root, "schema", xsd.Substring(Path.Combine(repo, "schema").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(xsd, target);
            }
            // The build paths are lower-cased, while the collector names the folder "Build".
            System.Diagnostics.Process.Start("ln", "-s build " + Path.Combine(root, "project/Build")).WaitForExit();
            // Both textures exist before anything refers to them; the chair uses chair.dds, and
            // only the script adds cushion.dds.
            File.WriteAllText(Path.Combine(root, "project/build/textures/chair.dds"), "DDS chair");
            File.WriteAllText(Path.Combine(root, "project/build/textures/cushion.dds"), "DDS cushion");

            // Primes onto the copy, then clears the cached tools root and Config instance so both
            // are read again from the copy before the ObjectManager is created.
            Primer.Initialise(root);
            PathUtils.ResetToolsRoot();
            Config.Instance = null;
            Home.Object.Service.ObjectService.Synchronous = true;
            ObjectManager.Create();
            // The chair gets default header data and a local texture resource, and Write stores it
            // so the script can load it by file name.
            IObjectDef chair = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(chair, "Chair", "A chair", true);
            chair.AddLocalResource(chair.CreateLocalResource("texture", "textures/chair.dds"));
            chair.Write();
            return chair;
        }

        /// <summary>
        /// A Python engine with the scripting API's types imported as the editors import them,
        /// and a TestManager for the test scripts.
        /// </summary>
        private static ScriptScope MakeScope(TestManager manager)
        {
            ScriptEngine engine = Python.CreateEngine();
            ScriptScope scope = engine.CreateScope();
            // Loaded into the runtime so that the Test import added below resolves.
            engine.Runtime.LoadAssembly(typeof(Test).Assembly);
            // LoadModuleTypes returns Python import lines for the API's types; they run as one
            // script, so scripts can use names such as ObjectManager, ComponentTypes and Collect
            // directly.
            List<string> imports = ScriptingUtils.LoadModuleTypes(new[] { s_dataApi.Location }, engine.Runtime);
            imports.Add("from LanvalioApi.Testing import Test");
            engine.Execute(string.Join("\n", imports), scope);
            // The embedded test scripts reach the manager through this variable.
            scope.SetVariable("testManager", manager);
            return scope;
        }

        [Fact]
        public void ScriptEditsSavesValidatesAndPackagesAnObject()
        {
            IObjectDef chair = s_chair;
            ScriptScope scope = MakeScope(new TestManager());
            scope.SetVariable("objectFile", chair.ObjectFileUri.LocalPath);
            // Sets the name in every supported language, adds the cushion texture and a GB rating,
            // and saves. It then reloads the object by Uuid so the checks read the saved data, not
            // the edited instance. on_message collects messages as 'TYPE: text' so a failing
            // assert can show them.
            scope.Engine.Execute(
                "messages = []\n" +
                "def on_message(message, type):\n" +
                "    messages.append('%s: %s' % (type, message))\n" +
                "obj = ObjectManager.LoadByFilename(objectFile)\n" +
                "header = obj.Components[ComponentTypes.Header]\n" +
                "title = obj.GetLocalisationItem(header.Name)\n" +
                "for language in title.SupportedLanguages:\n" +
                "    title.SetPhrase(language, 'Armchair')\n" +
                "obj.AddResource('cushion', 'texture', 'textures/cushion.dds')\n" +
                "header.AgeRatings['GB'] = AgeRatingItem.Create('PEGI_3+')\n" +
                "obj.Save()\n" +
                "reloaded = ObjectManager.LoadByUuid(obj.Uuid)\n" +
                "validated = reloaded.Validate(on_message)\n" +
                "packaged = reloaded.Package(on_message, on_message)\n", scope);

            // messages comes back as a Python list of objects; Cast turns its items into strings
            // for the assert texts and the Contains check.
            List<string> messages = scope.GetVariable<IList<object>>("messages").Cast<string>().ToList();
            Assert.True(scope.GetVariable<bool>("validated"), string.Join("\n", messages));
            Assert.True(scope.GetVariable<bool>("packaged"), string.Join("\n", messages));
            Assert.Equal("Armchair", scope.Engine.Execute<string>("reloaded.Name", scope));
            // Only the file names are compared, and they are sorted so the stored order of
            // resources does not matter.
            Assert.Equal(new[] { "chair.dds", "cushion.dds" }, scope.Engine.Execute<IList<object>>("sorted([r.Path.split('/')[-1] for r in reloaded.GetResources('texture')])", scope));
            Assert.Equal("PEGI_3+", scope.Engine.Execute<string>("reloaded.Components[ComponentTypes.Header].AgeRatings['GB'].Rating", scope));
            Assert.Contains("INFO: Archive complete", messages);
            // Dependency collection for the reloaded object must reach the texture that the script
            // added.
            Assert.Contains(scope.Engine.Execute<string[]>("Collect.DependenciesForObject(reloaded.Uuid)", scope), p => p.EndsWith("/textures/cushion.dds"));
            // Packaging leaves a zip named after the Uuid in the configured output folder, and
            // validation leaves validations.xml next to the object file.
            Assert.True(File.Exists(Path.Combine(Config.Instance.PackageOutputFolder, chair.Uuid + ".zip")));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(chair.ObjectFileUri.LocalPath), "validations.xml")));
        }

        [Fact]
        public void EmbeddedTestScriptsPassThroughTestManager()
        {
            IObjectDef chair = s_chair;
            TestManager manager = new TestManager();
            ScriptScope scope = MakeScope(manager);
            // Every resource whose name contains .Tests. is run as a script in the scope where
            // testManager is bound.
            foreach (string name in s_dataApi.GetManifestResourceNames().Where(n => n.Contains(".Tests.")))
            {
                scope.Engine.Execute(Home.Core.Embedded.EmbeddedHelper.ReadEmbeddedContents(s_dataApi, name), scope);
            }
            // After Run, enumerating the manager gives the tests: six here, each with at least one
            // fixture, every fixture passing, and no exceptions recorded.
            manager.Run();

            List<Test> tests = new List<Test>();
            foreach (Test test in manager)
            {
                tests.Add(test);
            }
            Assert.Equal(6, tests.Count);
            Assert.Empty(manager.Exceptions);
            foreach (Test test in tests)
            {
                Assert.NotEmpty(test.Fixtures);
                Assert.All(test.Fixtures, f => Assert.True(f.Result, test.Name + ": " + f.Name));
            }
        }

        [Fact]
        public void EveryNamedExampleAndTestScriptIsEmbeddedAndCompiles()
        {
            ScriptEngine engine = Python.CreateEngine();
            foreach (Type type in s_dataApi.GetTypes())
            {
                // Both attribute kinds name a script by Filepath, and a type may carry several of
                // either kind.
                IEnumerable<string> scripts = type.GetCustomAttributes(typeof(LanvalioExampleAttribute), false).Select(a => ((LanvalioExampleAttribute)a).Filepath)
                    .Concat(type.GetCustomAttributes(typeof(LanvalioTestAttribute), false).Select(a => ((LanvalioTestAttribute)a).Filepath));
                foreach (string script in scripts)
                {
                    // As the editors find them: by the name the attribute gives.
                    string resource = EmbeddedHelper.ResolveResourceOfName(s_dataApi, script);
                    Assert.False(string.IsNullOrEmpty(resource), type.Name + ": " + script);
                    // Compile only checks that the script parses; the script is not run.
                    engine.CreateScriptSourceFromString(EmbeddedHelper.ReadEmbeddedContents(s_dataApi, resource)).Compile();
                }
            }
        }

        [Fact]
        public void HelpForAgeRatingsListsTheRatingDataFromAnyWorkingFolder()
        {
            string working = Directory.GetCurrentDirectory();
            // Moves the working folder away so the rating data must be found without it; finally
            // restores it even when an assert fails.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            try
            {
                // Documentation takes the types registered for each assembly, and only
                // AgeRatingItem is given.
                var registered = new Dictionary<Assembly, List<Type>> { { s_dataApi, new List<Type> { typeof(LanvalioApi.Data.AgeRating.AgeRatingItem) } } };
                string help = new Home.Scripting.Documentation.Documentation(registered).ForType("AGERATINGITEM");
                // Carriage returns are removed so the expected text, written with \n, matches
                // whatever line endings the help uses.
                Assert.Contains(">>> \tPEGI:\n>>> \t\tRatings: PEGI, PEGI_3+, PEGI_7+, PEGI_12+, PEGI_16+, PEGI_18+\n>>> \t\tContent descriptors: Violence, Bad Language,", help.Replace("\r", ""));
                Assert.Contains(">>> \tDE (Germany): USK", help);
            }
            finally
            {
                Directory.SetCurrentDirectory(working);
            }
        }
    }
}
