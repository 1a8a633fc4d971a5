/*
 * Sets up scripted testing of the repertoire editor from the command line. Initialize reads a mode
 * option. For UnitTesting or FunctionalTesting it first exposes the Test and TestManager types and
 * a shared TestManager instance to Python, then loads the test scripts. In functional mode it also
 * builds a hidden TestRunner dialog that is shown on each test command. Run later executes the
 * tests the manager holds, and CompileExamples checks the embedded example scripts of registered
 * types and collects failures as messages.
 */
using IronPython.Runtime;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Belravel.Atf.Rendering;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using LanvalioApi.Testing;
using System.Windows.Forms;
using System.Collections.Generic;
using Home.Core.Embedded;
using System.Reflection;
using Home.Core.CommandLine;
using Home.Scripting.Attributes;
using Home.Scripting.Testing.UI;

namespace Home.Editors.RepertoireEditor.Scripting.Interface
{
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
    [Export(typeof(RepertoireScriptingTestService))]
    public class RepertoireScriptingTestService : IInitializable
    {
        /// <summary>
        /// GetApplicationMode can choose only UnitTesting or FunctionalTesting; any other mode
        /// string, LaunchedWithFile included, leaves the service in Normal.
        /// </summary>
        public enum ApplicationMode
        {
            Normal,
            UnitTesting,
            FunctionalTesting,
            LaunchedWithFile
        }

        private RepertoireScripting m_scripting;
        private PythonService m_scriptingService;
        private TestManager m_testManager;
        /// <summary>
        /// Set only in FunctionalTesting mode by InitTestRunner; in other modes it stays null and
        /// no test command handler is attached.
        /// </summary>
        private TestRunner m_testForm;
        /// <summary>
        /// Starts as Normal and changes only in Initialize; Run refuses to execute tests while it
        /// is Normal.
        /// </summary>
        private ApplicationMode m_mode;

        [ImportingConstructor]
        public RepertoireScriptingTestService(
           PythonService pythonService,
            RepertoireScripting scripting)
        {
            m_scriptingService = pythonService;
            m_scripting = scripting;

            //The test runner form is created in the initialise stage, as main form must be initialised before accessing tooltips
            m_testManager = new TestManager();
            m_mode = ApplicationMode.Normal;
        }

        private ApplicationMode GetApplicationMode(string mode)
        {
            // Compares the option text with the enum names case-sensitively. "FunctionalTesting"
            // selects functional testing, while "functionaltesting" or an unknown word falls back
            // to Normal.
            if (string.Compare(mode, Enum.GetName(typeof(ApplicationMode), ApplicationMode.FunctionalTesting)) == 0)
            {
                return ApplicationMode.FunctionalTesting;
            }
            else if (string.Compare(mode, Enum.GetName(typeof(ApplicationMode), ApplicationMode.UnitTesting)) == 0)
            {
                return ApplicationMode.UnitTesting;
            }

            return ApplicationMode.Normal;
        }

        public void Initialize()
        {
            string[] args = Environment.GetCommandLineArgs();

            // The first argument is the program's own path, so a count above one means something
            // followed it. With nothing passed, the mode stays Normal.
            if (args.Length > 1)
            {
                CommandLineFramework commandLine = new CommandLineFramework();
                commandLine.Arguments.Register(0, "CallingExecutable", "CallingExecutable");
                commandLine.Arguments.Register(1, "FunctionalTestsFolder", "Folder of the functional test scripts");
                Option mode = new Option("m", "mode", true);
                commandLine.Options.Register(mode);
                commandLine.Run(args);

                // Without a mode option nothing is set up for testing, even if a folder argument
                // was given.
                if (!string.IsNullOrEmpty(mode.Value))
                {
                    m_mode = GetApplicationMode(mode.Value);

                    switch (m_mode)
                    {
                        // Unit test scripts are run from embedded resources right away, and no
                        // runner dialog is created in this mode.
                        case ApplicationMode.UnitTesting:
                            InitPythonServiceForTesting();
                            ImportUnitTests();
                            break;
                        case ApplicationMode.FunctionalTesting:
                            InitPythonServiceForTesting();
                            // The folder named after the options holds the test scripts; with none
                            // named, no scripts run.
                            if (!string.IsNullOrEmpty(commandLine.Arguments[1]))
                            {
                                ImportFunctionalTests(commandLine.Arguments[1]);
                            }
                            InitTestRunner();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The mode the command line chose.
        /// </summary>
        public ApplicationMode Mode
        {
            get { return m_mode; }
        }

        /// <summary>
        /// Replacing the manager after InitPythonServiceForTesting does not rebind scripts. The
        /// "testManager" script object and the TestRunner dialog keep the instance they were given,
        /// while Run and ImportUnitTests use the new one.
        /// </summary>
        public TestManager TestManager
        {
            get { return m_testManager; }
            set { m_testManager = value; }
        }

        //Make sure we register the necessary types we wish to expose
        //before 'compiling' the examples and test scripts otherwise they
        //will fail.
        public void InitPythonServiceForTesting()
        {
            m_scriptingService.LoadAssembly(typeof(TestManager).Assembly);
            m_scriptingService.ImportType(typeof(Test).Namespace, typeof(Test).Name);
            m_scriptingService.ImportType(typeof(TestManager).Namespace, typeof(TestManager).Name);
            m_scriptingService.SetObject("testManager", m_testManager);
        }

        /// <summary>
        /// Walks every registered type for LanvalioExampleAttribute entries and compiles, without
        /// running, the embedded script of each one aimed at the repertoire editor. It returns one
        /// message per failure, so an empty result means no example failed to compile.
        /// </summary>
        public IEnumerable<string> CompileExamples()
        {
            List<string> messages = new List<String>();

            foreach(KeyValuePair<Assembly, List<Type>> assemblyTypeTuple in m_scripting.RegisteredTypes)
            {
                foreach (Type type in assemblyTypeTuple.Value)
                {
                    object[] attributes = type.GetCustomAttributes(typeof(LanvalioExampleAttribute), false);

                    foreach (object target in attributes)
                    {
                        LanvalioExampleAttribute attribute = target as LanvalioExampleAttribute;
                        string resourceName = EmbeddedHelper.ResolveResourceOfName(assemblyTypeTuple.Key, attribute.Filepath);


                        // The resource check comes before the editor filter. A missing resource
                        // therefore throws even for an example meant for another editor, and it
                        // stops the whole walk instead of adding a message.
                        if (string.IsNullOrEmpty(resourceName))
                        {
                            throw new Exception(string.Format("Missing example resource for {0}, ensure resource is embedded.", type.Name));
                        }

                        if (attribute.Editor == LanvalioEditor.Repertoire)
                        {
                            string contents = EmbeddedHelper.ReadEmbeddedContents(assemblyTypeTuple.Key, resourceName);

                            // Examples whose resource content is empty are skipped without a
                            // message.
                            if (!String.IsNullOrEmpty(contents))
                            {
                                try
                                {
                                    m_scriptingService.CompileCommandAsFile(contents, true);
                                }
                                catch (Exception e)
                                {
                                    string buf = string.Format("Failed to compile example script '{0}' {1}: {2}", attribute.Filepath, e.ToString(), e.Message);
                                    messages.Add(buf);
                                }
                            }
                        }
                    }
                }
            }

            return messages;
        }

        #region Loading Scripts

        /// <summary>
        /// Runs each embedded test script aimed at the repertoire editor, using the same resource
        /// lookup and missing-resource exception as CompileExamples. A script that throws is
        /// recorded in TestManager.Exceptions under "Compiling &lt;filepath&gt;", and the loop
        /// moves on.
        /// </summary>
        public void ImportUnitTests()
        {
            foreach (KeyValuePair<Assembly, List<Type>> assemblyTypeTuple in m_scripting.RegisteredTypes)
            {
                foreach (Type type in assemblyTypeTuple.Value)
                {
                    object[] attributes = type.GetCustomAttributes(typeof(LanvalioTestAttribute), false);

                    foreach (object target in attributes)
                    {
                        LanvalioTestAttribute attribute = target as LanvalioTestAttribute;
                        string resourceName = EmbeddedHelper.ResolveResourceOfName(assemblyTypeTuple.Key, attribute.Filepath);

                        if (string.IsNullOrEmpty(resourceName))
                        {
                            throw new Exception(string.Format("Missing test resource for {0}, ensure resource is embedded.", type.Name));
                        }

                        if (attribute.Editor == LanvalioEditor.Repertoire)
                        {
                            string contents = EmbeddedHelper.ReadEmbeddedContents(assemblyTypeTuple.Key, resourceName);

                            if (!String.IsNullOrEmpty(contents))
                            {
                                try
                                {
                                    m_scriptingService.RunCommandAsFile(contents, true);
                                }
                                catch (Exception e)
                                {
                                    string buf = string.Format("Compiling {0}", attribute.Filepath);
                                    // Only the first failure for each file path is kept. If two
                                    // types name the same script, the second error is dropped
                                    // instead of throwing on a duplicate key.
                                    if (!TestManager.Exceptions.ContainsKey(buf))
                                    {
                                        TestManager.Exceptions.Add(buf, e);
                                    }
                                }
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Runs each file directly inside the folder whose extension is exactly ".py". Subfolders
        /// are not searched, and a file ending in ".PY" is skipped because the comparison is
        /// case-sensitive. A missing folder throws, and an exception from RunFile is not caught
        /// here, so it propagates up through Initialize.
        /// </summary>
        public void ImportFunctionalTests(string directory)
        {
            if (Directory.Exists(directory))
            {
                DirectoryInfo info = new DirectoryInfo(directory);

                foreach (FileInfo fi in info.GetFiles())
                {
                    if (fi.Extension == ".py")
                    {
                        m_scriptingService.RunFile(fi.FullName, false);
                    }
                }
            }
            else
            {
                throw new Exception(string.Format("Directory {0} does not exist", directory));
            }
        }

        #endregion

        #region User Interface

        private void InitTestRunner()
        {
            // The dialog is built once and hidden, then shown modally on each test command, so
            // every showing reuses the same form and manager.
            m_scriptingService.OnTestCommand += OnTestCommand;
            m_testForm = new TestRunner(m_testManager);
            m_testForm.Hide();
        }

        private void OnTestCommand(object sender, EventArgs e)
        {
            m_testForm.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Executes the tests held by the current TestManager. It throws unless Initialize picked a
        /// testing mode.
        /// </summary>
        public void Run()
        {
            if (m_mode == ApplicationMode.Normal)
            {
                throw new Exception("Not currently running in testing context");
            }
            m_testManager.Run();
        }
    }
}
