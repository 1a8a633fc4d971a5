/*
 * Tests the scripting layer: which types are exposed to IronPython, the documentation and help
 * text built from published types, the Python test manager and its WinForms runner, and the
 * documentation validator. The types declared here each carry one LanvalioAccess case (public,
 * deprecated, pending), or are a delegate, a method without a marker or a type without a
 * namespace, so every rule is checked against a known input. Documentation and HelpServiceProvider
 * both take a dictionary from assembly to registered types, which each test builds for itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Home.Scripting;
using Home.Scripting.Attributes;
using Home.Scripting.Parser;
using Home.Scripting.ServiceHelper;
using Home.Scripting.Testing.UI;
using Home.Scripting.Validation;
using IronPython.Hosting;
using LanvalioApi.Core.Maths;
using LanvalioApi.Testing;
using Microsoft.Scripting.Hosting;
using Xunit;
using static Belravel.Atf.Applications.BasicPythonService;

// A published type declared without a namespace, with a static method.
[LanvalioAccess(LanvalioAccessType.Public)]
public class GlobalWidget
{
    /// <summary>
    /// Empty; the documentation test only needs a static method on a type that has no namespace.
    /// </summary>
    public static void Make()
    {
    }
}

namespace Home.Scripting.Tests
{
    /// <summary>
    /// Deprecated types are still admitted for scripting, while Pending ones are refused, as the
    /// eligibility test asserts.
    /// </summary>
    [LanvalioAccess(LanvalioAccessType.Deprecated)]
    public class DeprecatedApi
    {
    }

    [LanvalioAccess(LanvalioAccessType.Pending)]
    public class PendingApi
    {
    }

    /// <summary>
    /// Refused by IsTypeEligible even though it is marked Public.
    /// </summary>
    [LanvalioAccess(LanvalioAccessType.Public)]
    public delegate void ApiCallback();

    // Documented but carries no author.
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioClassDoc("Undocumented", "Has no author")]
    [LanvalioVersion("1.60")]
    public class NoAuthorApi
    {
    }

    // A published type with a method that carries no access attribute.
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class GadgetApi
    {
        /// <summary>
        /// Carries no access attribute of its own, yet the documentation still lists it.
        /// </summary>
        public void Spin()
        {
        }
    }

    public class ScriptingTests
    {
        /// <summary>
        /// The assembly holding Vector3, which most tests use as the published API.
        /// </summary>
        private static readonly Assembly s_coreApi = typeof(Vector3).Assembly;

        /// <summary>
        /// Each call makes its own engine and scope, so imports and variables do not carry over
        /// from one test to another.
        /// </summary>
        private static ScriptEngine CreateEngine(out ScriptScope scope)
        {
            ScriptEngine engine = Python.CreateEngine();
            scope = engine.CreateScope();
            return engine;
        }

        [Fact]
        public void LoadModuleTypesImportsEligibleTypesIntoPython()
        {
            ScriptScope scope;
            ScriptEngine engine = CreateEngine(out scope);

            // LoadModuleTypes only returns import statements as text; the types reach the scope
            // when those statements are executed below.
            List<string> imports = ScriptingUtils.LoadModuleTypes(new[] { s_coreApi.Location }, engine.Runtime);
            Assert.Contains("from LanvalioApi.Core.Maths import Vector3", imports);
            Assert.Contains("from LanvalioApi.Core.Collections import LanvalioDictionary", imports);

            engine.Execute(string.Join("\n", imports), scope);
            // Shows that the operators map into Python: (1,2,3)+(1,1,1)=(2,3,4), times 2 is
            // (4,6,8), minus (0,0,8) gives (4,6,0).
            Vector3 v = engine.Execute<Vector3>("(Vector3(1, 2, 3) + Vector3(1, 1, 1)) * 2 - Vector3(0, 0, 8)", scope);
            Assert.Equal(new Vector3(4, 6, 0), v);
        }

        [Fact]
        public void IsTypeEligibleAdmitsPublishedAndDeprecatedTypesOnly()
        {
            Assert.True(ScriptingUtils.IsTypeEligible(typeof(Vector3)));
            Assert.True(ScriptingUtils.IsTypeEligible(typeof(DeprecatedApi)));
            // Pending types, delegates and unmarked types such as this test class are all refused.
            Assert.False(ScriptingUtils.IsTypeEligible(typeof(PendingApi)));
            Assert.False(ScriptingUtils.IsTypeEligible(typeof(ApiCallback)));
            Assert.False(ScriptingUtils.IsTypeEligible(typeof(ScriptingTests)));
        }

        [Fact]
        public void DocumentationGivesOverviewAndTypeText()
        {
            // Registers every eligible type of the core assembly under that assembly.
            var registered = new Dictionary<Assembly, List<Type>> { { s_coreApi, s_coreApi.GetTypes().Where(ScriptingUtils.IsTypeEligible).ToList() } };
            var documentation = new Home.Scripting.Documentation.Documentation(registered);

            string overview = documentation.Overview();
            Assert.Contains("LanvalioApi.Core.Maths:", overview);
            Assert.Contains("\t\tVector3", overview);

            // Type lookup ignores case, so "VECTOR3" and "Vector3" return the same text.
            string type = documentation.ForType("VECTOR3");
            Assert.Contains("Details: \tA simple vector structure containing 3 float components.", type);
            Assert.Contains("X : The x component", type);
            // A name as GetTypeNames gives it finds the same type, its methods and their text.
            Assert.Equal(type, documentation.ForType("Vector3"));
            // The first method name is passed back in, to check that the per-method text names
            // that method.
            string method = documentation.GetMethodNames("Vector3")[0];
            Assert.Contains("Name       : " + method, documentation.ForMethodOfType("Vector3", method));
        }

        [Fact]
        public void HelpAnswersOverviewTypeAndMember()
        {
            var registered = new Dictionary<Assembly, List<Type>> { { s_coreApi, new List<Type> { typeof(Vector3), typeof(LanvalioApi.Core.Debug.Logger) } } };
            HelpServiceProvider help = new HelpServiceProvider(registered);
            // Sends one help command, with a null sender and a fresh MemoryStream, and returns
            // whatever was written to the stream, decoded as ASCII.
            Func<string, string> ask = command =>
            {
                MemoryStream stream = new MemoryStream();
                help.HandleHelpCommand(null, new PythonHelpCommandArgs(command, stream));
                return System.Text.Encoding.ASCII.GetString(stream.ToArray());
            };

            // An empty command gives the overview, which lists the registered types.
            Assert.Contains("\t\tLogger", ask(""));
            // A bare member name is not recognized until a type has been asked about, and the
            // reply echoes the name in upper case.
            Assert.Contains("LOGINFO not recognized", ask("loginfo"));
            Assert.Contains("Name: \tVector3", ask("vector3"));
            // The Type.Member form answers with that member's details directly.
            Assert.Contains("Details    : Writes the info message to the log", ask("Logger.LogInfo"));
            // Once a type is asked about, a bare member name is looked up in it.
            Assert.Contains("Name       : LogInfo", ask("logger") + ask("loginfo"));
        }

        [Fact]
        public void TestManagerRunsPythonTestsAndReportsFailures()
        {
            ScriptScope scope;
            ScriptEngine engine = CreateEngine(out scope);
            // Both assemblies are loaded into the runtime so the Python imports below can resolve.
            engine.Runtime.LoadAssembly(typeof(Test).Assembly);
            engine.Runtime.LoadAssembly(s_coreApi);
            TestManager manager = new TestManager();
            // Scripts reach the manager through the name testManager, which the embedded test
            // script and the code below use to add tests.
            scope.SetVariable("testManager", manager);
            engine.Execute("from LanvalioApi.Testing import Test\nfrom LanvalioApi.Core.Maths import Vector3", scope);

            // The embedded Vector3 test script, as the editors' unit testing mode runs it.
            engine.Execute(Home.Core.Embedded.EmbeddedHelper.ReadEmbeddedContents(s_coreApi, "LanvalioApi.Core.Tests.vector3_tests.py"), scope);
            // Failing records one failing fixture (x is not equal to y) followed by one passing
            // fixture; Throwing raises an error instead of asserting.
            engine.Execute(
                "class Failing(Test):\n" +
                "    def Run(self):\n" +
                "        self.AssertIfFalse(Vector3(1, 0, 0) == Vector3(0, 1, 0), 'Equal', 'x is not y')\n" +
                "        self.AssertIfTrue(False, 'NotTrue', 'passes')\n" +
                "class Throwing(Test):\n" +
                "    def Run(self):\n" +
                "        raise ValueError('broken')\n" +
                "testManager.AddTest(Failing('Failing'))\n" +
                "testManager.AddTest(Throwing('Throwing'))\n", scope);

            manager.Run();

            List<Test> tests = new List<Test>();
            // Enumerating the manager gives the tests in the order they were added.
            foreach (Test test in manager)
            {
                tests.Add(test);
            }
            Assert.Equal(new[] { "Vector3Tests", "Failing", "Throwing" }, tests.Select(t => t.Name));
            // Six fixtures of the embedded Vector3 tests are expected to pass.
            Assert.Equal(6, tests[0].Fixtures.Count(f => f.Result));
            Assert.Equal(new[] { false, true }, tests[1].Fixtures.Select(f => f.Result));
            // The exception from Throwing is stored under that test's name and does not stop the
            // run.
            Assert.Contains("broken", manager.Exceptions["Throwing"].Message);
        }

        [Fact]
        public void DocumentationListsMethodWithoutAccessAttribute()
        {
            var registered = new Dictionary<Assembly, List<Type>> { { typeof(GadgetApi).Assembly, new List<Type> { typeof(GadgetApi) } } };
            var documentation = new Home.Scripting.Documentation.Documentation(registered);

            // Spin is listed even though it has no access attribute.
            Assert.Contains("Spin", documentation.ForType("GADGETAPI"));
        }

        [Fact]
        public void DocumentationGivesOnlyTheMethodNamesOfAType()
        {
            var registered = new Dictionary<Assembly, List<Type>> { { typeof(GadgetApi).Assembly, new List<Type> { typeof(GadgetApi), typeof(NoAuthorApi) } } };
            var documentation = new Home.Scripting.Documentation.Documentation(registered);

            // Only methods declared on GadgetApi are listed, so inherited methods such as ToString
            // are left out.
            Assert.Equal(new[] { "Spin" }, documentation.GetMethodNames("GADGETAPI"));
        }

        [Fact]
        public void DocumentationGivesStaticMethodOfTypeWithoutNamespace()
        {
            var registered = new Dictionary<Assembly, List<Type>> { { typeof(GlobalWidget).Assembly, new List<Type> { typeof(GlobalWidget) } } };
            var documentation = new Home.Scripting.Documentation.Documentation(registered);

            // The method text qualifies Make with the bare type name, since GlobalWidget has no
            // namespace.
            Assert.Contains("GlobalWidget.Make(", documentation.ForMethodOfType("GLOBALWIDGET", "Make"));
        }

        [Fact]
        public void DictionaryProxyKeepsEntriesThroughXml()
        {
            // Round-trips one dictionary entry through XmlSerializer via a string, to check the
            // proxy keeps its entries.
            var proxy = new Home.Scripting.Documentation.Data.DictionaryProxy.DictionaryProxy<string, string>();
            proxy.Data["colour"] = "red";
            var serializer = new System.Xml.Serialization.XmlSerializer(proxy.GetType());
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, proxy);

            var again = (Home.Scripting.Documentation.Data.DictionaryProxy.DictionaryProxy<string, string>)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal("red", again.Data["colour"]);
        }

        [Fact]
        public void DocumentationValidatorReportsMissingAttribute()
        {
            DocumentationValidator validator = new DocumentationValidator();
            // TypeParser hands the type to the validator; RunTests then writes its messages into
            // TempResults.
            new TypeParser(typeof(NoAuthorApi)).Parse(validator);
            validator.RunTests();

            Assert.Contains("Required attribute LanvalioAuthorAttribute not found in type NoAuthorApi", validator.TempResults);
        }

        [Fact]
        public void DocumentationValidatorReportsPropertyMissingAttribute()
        {
            DocumentationValidator validator = new DocumentationValidator();
            // string.Length has no Lanvalio property doc attribute, so the validator reports it
            // under the type name String.
            new PropertyParser(typeof(string), typeof(string).GetProperty("Length")).Parse(validator);
            validator.RunTests();

            Assert.Contains("Required attribute LanvalioPropertyDocAttribute not found in Property Length of type String", validator.TempResults);
        }

        [Fact]
        public void TestRunnerShowsTestsAndResults()
        {
            TestManager manager = new TestManager();
            Test test = new Test("Empty");
            manager.AddTest(test);
            // The runner is a form; DoEvents lets Show finish before Visible is checked.
            using (TestRunner runner = new TestRunner(manager))
            {
                runner.Show();
                Application.DoEvents();
                Assert.True(runner.Visible);
                // This test is added after the runner is shown and still appears in its tree, so
                // the runner follows the manager's additions.
                manager.AddTest(new Test("Added"));

                TreeView tree = runner.Controls.OfType<TreeView>().Single();
                Assert.Equal(new[] { "Empty", "Added" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // A failing assertion is recorded before the run, yet the label afterwards counts
                // two tests with none passed or failed.
                test.AssertIfFalse(false, "Fails", "detail");
                runner.RunTests();
                Assert.Equal("2 tests, 0 passed, 0 failed", runner.Controls.OfType<Label>().Single().Text);
            }
        }
    }
}
