/*
 * Adds scripted testing to the editor, depending on the mode given at construction. Both test
 * modes first expose Test, TestManager and a shared "testManager" object to Python. Unit-test mode
 * then runs test scripts embedded in the assemblies registered by SceneEditorScriptingService.
 * Functional-test mode runs the ".py" files in the folder named by the first startup argument, and
 * prepares a hidden runner form that opens on the Python test command. Interactive mode does
 * nothing at initialization, and Run refuses to start in it. CompileExamples separately compiles
 * embedded example scripts and returns their errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using LanvalioApi.Testing;
using Pridaren.Editors.Plugins;
using Home.Core.Embedded;
using Home.Scripting.Attributes;
using Home.Scripting.Testing.UI;

namespace SceneEditor.Scripting
{
    public class SceneEditorTestingService : IPlugin
    {
        private bool m_initialized = false;
        private ApplicationMode m_mode = ApplicationMode.Interactive;
        /// <summary>
        /// Only element 0 is read, as the functional test folder. The array must be non-null in
        /// FunctionalTesting mode, because its Length is read there.
        /// </summary>
        private string[] m_startupArgs = null;
        private TestManager m_testManager = null;
        private TestRunner m_testForm = null;

        #region Implementation of IPlugin

        public SceneEditorTestingService(ApplicationMode mode, string[] args)
        {
            m_mode = mode;
            m_startupArgs = args;
            m_testManager = new TestManager();
        }
        bool IPlugin.Initialized
        {
            get { return m_initialized; }
        }

        /// <summary>
        /// InitPythonServiceForTesting and InitTestRunner capture the manager that is current at
        /// that moment. A manager set afterwards is not seen by Python or the runner form, but
        /// ImportUnitTests reads this property.
        /// </summary>
        public TestManager TestManager
        {
            get { return m_testManager; }
            set { m_testManager = value; }
        }

        /// <summary>
        /// Must run before any test script executes, so that scripts can refer to Test, TestManager
        /// and testManager.
        /// </summary>
        public void InitPythonServiceForTesting(PythonService service)
        {
            service.LoadAssembly(typeof(TestManager).Assembly);
            service.ImportType(typeof(Test).Namespace, typeof(Test).Name);
            service.ImportType(typeof(TestManager).Namespace, typeof(TestManager).Name);
            service.SetObject("testManager", m_testManager);
        }

        /// <summary>
        /// Compiles the embedded example scripts and returns the compile errors
        /// </summary>
        public IEnumerable<string> CompileExamples(PythonService pythonService)
        {
            // Collected per failing script; the method keeps going after a compile failure.
            var errors = new List<string>();
            var scriptingPlugin = LevelEditorApplication.Plugins.GetPlugin<Home.SceneEditor.SceneEditorScriptingService>();

            foreach (var assemblyTypePair in scriptingPlugin.RegisteredTypes)
            {
                foreach (var type in assemblyTypePair.Value)
                {
                    var attributes = type.GetCustomAttributes(typeof(LanvalioExampleAttribute), false);
                    foreach (object attribute in attributes)
                    {
                        LanvalioExampleAttribute e = attribute as LanvalioExampleAttribute;

                        // A missing resource throws at once and aborts the whole pass. A resource
                        // that resolves but reads as empty is skipped silently.
                        var filename = EmbeddedHelper.ResolveResourceOfName(assemblyTypePair.Key, e.Filepath);
                        if (string.IsNullOrEmpty(filename))
                        {
                            String message = String.Format("Missing example resource for {0}, ensure resource is embedded.", type.Name);
                            throw new Exception(message);
                        }

                        var script = EmbeddedHelper.ReadEmbeddedContents(assemblyTypePair.Key, filename);
                        if (!String.IsNullOrEmpty(script))
                        {
                            try
                            {
                                pythonService.CompileCommandAsFile(script,true);
                            }
                            catch (Exception ex)
                            {
                                string message = String.Format("Failed to compile example script '{0}' {1}: {2}", e.Filepath, ex.ToString(), ex.Message);
                                errors.Add(message);
                            }
                        }
                    }
                }
            }

            return errors;
        }
        /// <summary>
        /// Runs each embedded test script so that it can register its tests. A failure is stored in
        /// TestManager.Exceptions under "Compiling &lt;path&gt;"; if that key already exists, the
        /// first exception is kept.
        /// </summary>
        public void ImportUnitTests(PythonService pythonService)
        {
            var scriptingPlugin = LevelEditorApplication.Plugins.GetPlugin<Home.SceneEditor.SceneEditorScriptingService>();

            foreach (var assemblyTypePair in scriptingPlugin.RegisteredTypes)
            {
                foreach (var type in assemblyTypePair.Value)
                {
                    var attributes = type.GetCustomAttributes(typeof(LanvalioTestAttribute), false);
                    foreach (object attribute in attributes)
                    {
                        LanvalioTestAttribute t = attribute as LanvalioTestAttribute;

                        var filename = EmbeddedHelper.ResolveResourceOfName(assemblyTypePair.Key, t.Filepath);
                        if (string.IsNullOrEmpty(filename))
                        {
                            String message = String.Format("Missing test resource for {0}, ensure resource is embedded.", type.Name);
                            throw new Exception(message);
                        }

                        var script = EmbeddedHelper.ReadEmbeddedContents(assemblyTypePair.Key, filename);
                        if (!String.IsNullOrEmpty(script))
                        {
                            try
                            {
                                pythonService.RunCommandAsFile(script,true);
                            }
                            catch(Exception e)
                            {
                                var message = string.Format("Compiling {0}",t.Filepath);
                                if (!TestManager.Exceptions.ContainsKey(message))
                                {
                                    TestManager.Exceptions.Add(message, e);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With no startup arguments this does nothing. Only top-level files are run, and only when
        /// the extension is exactly ".py", so ".PY" is skipped. A missing folder throws.
        /// </summary>
        public void ImportFunctionalTests(PythonService pythonService)
        {
            if (m_startupArgs.Length > 0)
            {
                var folder = m_startupArgs[0];
                if (Directory.Exists(folder))
                {
                    DirectoryInfo dir = new DirectoryInfo(folder);
                    var files = dir.GetFiles();

                    foreach (var file in files)
                    {
                        if (file.Extension == ".py")
                        {
                            pythonService.RunFile(file.FullName,false);
                        }
                    }
                }
                else
                {
                    throw new Exception(String.Format("Directory {0} does not exist",folder));
                }
            }
        }

        /// <summary>
        /// The form is built once and kept hidden; OnTestCommand shows it modally on each test
        /// command.
        /// </summary>
        private void InitTestRunner(PythonService pythonService)
        {
            pythonService.OnTestCommand += OnTestCommand;
            m_testForm = new TestRunner(m_testManager);
            m_testForm.Hide();
        }

        /// <summary>
        /// In Interactive mode no case matches, so this only marks the plugin initialized.
        /// </summary>
        public bool Initialize(PluginDictionary plugins)
        {
            var pythonService = plugins.GetPlugin<PythonService>();

            // Import common testing modules
            switch (m_mode)
            {
                case ApplicationMode.UnitTesting:
                    {
                        InitPythonServiceForTesting(pythonService);
                        ImportUnitTests(pythonService);
                        break;
                    }
                case ApplicationMode.FunctionalTesting:
                    {
                        InitPythonServiceForTesting(pythonService);
                        ImportFunctionalTests(pythonService);
                        InitTestRunner(pythonService);
                        break;
                    }
            }

            m_initialized = true;
            return m_initialized;
        }

        private void OnTestCommand(object sender, EventArgs e)
        {
            m_testForm.ShowDialog();
        }
        /// <summary>
        /// Throws in Interactive mode; in either test mode it hands control to the test manager.
        /// </summary>
        public void Run()
        {
            if (m_mode == ApplicationMode.Interactive)
            {
                throw new Exception("Not currently running in testing context");
            }

            m_testManager.Run();
        }


        #endregion
    }
}
