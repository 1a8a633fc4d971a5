/*
 * Opens an object in the object editor when the application is started with an objID command-line
 * option. The constructor subscribes to the main form's Load event, so the command line is parsed
 * only after the form has loaded, and Initialize does no work. On load, argument 0 is registered
 * as the calling executable and objID as an option, and the framework parses the process
 * arguments. If objID has a value, it becomes a Uuid and is passed with the file commands'
 * repertoire client to ObjectEditorUuidOpen.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Home.Core;
using Home.Core.CommandLine;
using Home.Editors;
using Home.Object;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.ObjectEditor
{
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CommandLineExecutionService : IInitializable
    {
        [ImportingConstructor]
        public CommandLineExecutionService(
            [Import(AllowDefault = false)] Form mainForm,
            [Import(AllowDefault = false)] IDocumentRegistry documentRegistry,
            [Import(AllowDefault = true)] IDocumentService documentService,
            [Import(AllowDefault = true)] RepertoireFileCommands fileCommands)
        {
            m_mainForm = mainForm;
            // Parsing waits for this handler because the open call runs against the loaded main
            // form; the constructor only stores the dependencies.
            m_mainForm.Load += mainForm_Load;
            m_documentRegistry = documentRegistry;
            m_documentService = documentService;
            m_fileCommands = fileCommands;
        }

        void IInitializable.Initialize()
        {

        }

        private void mainForm_Load(object sender, EventArgs e)
        {
            string[] args = Environment.GetCommandLineArgs();
            // Environment.GetCommandLineArgs puts the executable path at index 0, so a length of 1
            // means nothing was passed and parsing is skipped entirely.
            if (args.Length > 1)
            {
                Home.Core.CommandLine.CommandLineFramework framework = new CommandLineFramework();
                framework.Arguments.Register(0, "CallingExecutable", "CallingExecutable");
                Home.Core.CommandLine.Option objIDOption = new Option("objID", "ObjectUuid", true);
                framework.Options.Register(objIDOption);

                framework.Run(args);

                // A missing or empty objID option ends the handler quietly; no error is shown.
                if (!String.IsNullOrEmpty(objIDOption.Value))
                {
                    Uuid objectUuid = new Uuid(objIDOption.Value);
                    // The file commands are imported with AllowDefault, so they and their client
                    // may be null; in that case the object is not opened.
                    if(m_fileCommands != null && objectUuid != null && m_fileCommands.RepertoireClient != null)
                    {
                        m_fileCommands.ObjectEditorUuidOpen(m_fileCommands.RepertoireClient, objectUuid);
                    }
                }
            }
        }

       
        private Form m_mainForm;
        private IDocumentRegistry m_documentRegistry;
        private IDocumentService m_documentService;
        private RepertoireFileCommands m_fileCommands;
    }
}
