/*
 * Runs Python startup scripts for the repertoire editor once the main form loads. The constructor
 * hooks the form's Load event, and Initialize records the folder of the assembly that called it.
 * On load, the internal scripts folder runs before the external one. Initialize must run before
 * Load fires, because both folder paths are built from the recorded path.
 */
using IronPython.Runtime;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Belravel.Atf.Rendering;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Home.Editors.RepertoireEditor.Scripting.Interface
{
    [PartCreationPolicy(CreationPolicy.Any)]
    [Export(typeof(IInitializable))]
    [Export(typeof(RepertoireStartupScriptService))]
    public class RepertoireStartupScriptService : IInitializable
    {
        [ImportingConstructor]
        public RepertoireStartupScriptService(
                PythonService pythonService,
                RepertoireScripting scripting,
                Form mainForm)
        {
            m_scriptingService = pythonService;
            m_scripting = scripting;
            m_mainForm = mainForm;
            m_mainForm.Load += MainFormLoad;
        }

        void MainFormLoad(object sender, EventArgs e)
        {
            RunInternalStartupScripts();
            RunExternalStartupScripts();
        }

        public void Initialize()
        {
            // GetCallingAssembly gives the assembly of the code that invoked Initialize, which
            // need not be this one; its folder is the base for both script paths.
            Assembly assembly = Assembly.GetCallingAssembly();
            m_startupPath = Path.GetDirectoryName(assembly.Location);
        }

        /// <summary>
        /// Only .py files directly in the folder run, with an exact, case-sensitive extension
        /// match. A missing folder is skipped without error, and isInternal is passed on to RunFile
        /// unchanged.
        /// </summary>
        private void RunScripts(string directory, bool isInternal)
        {
            if (Directory.Exists(directory))
            {
                DirectoryInfo info = new DirectoryInfo(directory);

                foreach (FileInfo fi in info.GetFiles())
                {
                    if (fi.Extension == ".py")
                    {
                        m_scriptingService.RunFile(fi.FullName, isInternal);
                    }
                }
            }
        }

        private void RunExternalStartupScripts()
        {
            // The relative part climbs one level from the assembly folder, so an assembly in
            // <root>/bin reads scripts from <root>/Scripts/RepertoireEditor/Startup.
            string path = Path.Combine(m_startupPath, "../Scripts/RepertoireEditor/Startup");
            RunScripts(path, false);
        }

        private void RunInternalStartupScripts()
        {
            string path = Path.Combine(m_startupPath, "../Scripts/Internal/RepertoireEditor/Startup");
            RunScripts(path, true);
        }

        private RepertoireScripting m_scripting;
        private PythonService m_scriptingService;
        private Form m_mainForm;
        private string m_startupPath;
    }
}
