/*
 * Starts the editor: it configures Windows Forms, lets every DOM node type be adapted to
 * CustomTypeDescriptorNodeAdapter, then builds a MEF container from a fixed list of component
 * types plus the main form. After composition, each exported IInitializable is initialized, the
 * scripting test service may run its tests, and the form's message loop runs until the form
 * closes. The order matters: parts are composed before Initialize is called, and initialization
 * finishes before the message loop starts.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Navigation;
using Home.Editors.RepertoireEditor.Properties;
using Home.Editors.RepertoireEditor.Validation;
using Home.Editors.RepertoireEditor.Validation.Feedback;
using Home.Editors.RepertoireEditor.Scripting;
using Home.Editors.RepertoireEditor.Scripting.Interface;
using Home.Editors.RepertoireEditor.ObjectEditor;
using Home.Core;

namespace Home.Editors.RepertoireEditor
{
    public class Program
    {
        /// <summary>
        /// The main entry point for the application.</summary>
        [STAThread]
        static void Main()
        {
            // Sends UI-thread exceptions to Application.ThreadException instead of ending the
            // process. This, like the rendering default below, must be set before any control is
            // created, or Windows Forms throws InvalidOperationException.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.DoEvents();

            // Makes the UI culture follow the user's formatting culture, so localized resources
            // load in that language.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

            // Registering on the base of all types makes the adapter available to every node type;
            // it happens before composition so components see it from the start.
            DomNodeType.BaseOfAllTypes.AddAdapterCreator(new AdapterCreator<CustomTypeDescriptorNodeAdapter>());

            var catalog = new System.ComponentModel.Composition.Hosting.TypeCatalog(new[]
            {
                typeof(SettingsService),
                typeof(CommandService),
                typeof(ControlHostService),
                typeof(RepertoireScriptingUnhandledExceptionService),
                typeof(FileDialogService),
                typeof(DocumentRegistry),
                typeof(DocumentUpdateService),
                typeof(UniqueNameHelper),
                typeof(RepertoireFileCommands),
                typeof(CommandLineExecutionService),
                typeof(ContextRegistry),
                typeof(StandardFileExitCommand),
                typeof(StandardEditCommands),
                typeof(StandardEditHistoryCommands),
                typeof(StandardSelectionCommands),
                typeof(StandardPrintCommands),
                typeof(PaletteService),
                typeof(PropertyEditor),
                typeof(PropertyEditingCommands),
                typeof(PrototypeLister),
                typeof(Outputs),
                typeof(ErrorDialogService),
                typeof(DiagramTheme),
                typeof(Editor),
                typeof(SchemaLoader),
                typeof(RepertoireValidator),
                typeof(SubCircuitValidator),
                typeof(BreadcrumbNavigation),
                typeof(TreeViewNavigation),
                typeof(ValidationOutput),
                typeof(ModulePlugin),
                typeof(ScriptingCommandClientATF3),
                typeof(PythonService),
                typeof(RepertoireScripting),
                typeof(RepertoireScriptingHelpService),
                typeof(RepertoireStartupScriptService),
                typeof(RepertoireScriptingTestService)
            });

            // This static flag is set before composition, so the edit commands use the system
            // clipboard from their first use.
            StandardEditCommands.UseSystemClipboard = true;

            var container = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog);
            var batch = new System.ComponentModel.Composition.Hosting.CompositionBatch();

            var mainForm = new MainForm(new ToolStripContainer());
            mainForm.Text = "RepertoireEditor v" + Config.Instance.LanvalioVersion;
            mainForm.Icon = Properties.Resources.RepertoireIcon;

            // Adds the already-built form as a part, so it takes part in composition with the
            // catalog types.
            System.ComponentModel.Composition.AttributedModelServices.AddPart(batch, mainForm);
            container.Compose(batch);
            // Initialize runs only after Compose, when each component's imports are already
            // satisfied.
            foreach (var initializable in container.GetExportedValues<IInitializable>())
                initializable.Initialize();

            // In unit-test mode the tests the service has imported run once the shell is up.
            var testService = container.GetExportedValue<RepertoireScriptingTestService>();
            // In any other mode no tests run here.
            if (testService.Mode == RepertoireScriptingTestService.ApplicationMode.UnitTesting)
            {
                testService.Run();
            }

            // Blocks until the main form closes.
            Application.Run(mainForm);
            // Disposes the container, which also disposes the disposable parts it created.
            container.Dispose();
        }
    }
}
