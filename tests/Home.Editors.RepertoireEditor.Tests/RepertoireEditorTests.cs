/*
 * Drives the repertoire editor without a shell against runtime repertoire XML. Loader prepares the
 * schema and module types once per process. Import writes XML to a temp file and turns it into a
 * circuit document, which the tests export back through RepertoireAdapter to check the runtime
 * model. The Palette and Dialogs stubs take the place of shell services, with Dialogs replaying
 * queued paths as user choices. CloseRefusals collects the titles of message boxes the editor
 * raises. Loader and BuildFolder change process-wide settings (working directory, project path),
 * so every test calls Loader before anything reads the schema.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;
using Xunit;
using Repertoire = Home.Editors.RepertoireEditor.Runtime.Repertoire;

public partial class RepertoireEditorTests
{
    /// <summary>
    /// Palette service that discards every item, so module registration in Loader has a service to
    /// call without a real palette window.
    /// </summary>
    class Palette : IPaletteService
    {
        public void AddItem(object item, string categoryName, IPaletteClient client) { }
        public void RemoveItem(object item) { }
    }

    /// <summary>
    /// Shared by every test in the class; null until the first Loader call fills it.
    /// </summary>
    static SchemaLoader s_loader;

    // The schema is loaded and the module types registered once, as the MEF shell does.
    static SchemaLoader Loader()
    {
        // Only the first call initialises paths, changes the working directory and registers
        // modules; later calls return the cached loader, so module registration is never repeated.
        if (s_loader == null)
        {
            // The editor runs from the tools root's bin folder, where ..\config and ../schema are.
            Home.Core.FileUtils.Primer.Initialise();
            // The working directory is process-wide, so this also changes how every later relative
            // path in the test run resolves, not only schema loading.
            System.Environment.CurrentDirectory = Path.Combine(Home.Core.PathUtils.GetToolsRoot(), "bin");
            s_loader = new SchemaLoader();
            ((IInitializable)new ModulePlugin(new Palette(), s_loader, new DiagramTheme())).Initialize();
        }
        return s_loader;
    }

    /// <summary>
    /// Goes through the same runtime parser that real files use by writing the XML to a uniquely
    /// named temp file, then fills a fresh circuit document root from the parsed repertoire; null
    /// is passed for the adapter's first and third arguments, and the temp file is left behind.
    /// </summary>
    static Document Import(string repertoireXml)
    {
        // The GUID in N format (32 hex digits, no dashes) keeps repeated imports from sharing a
        // file.
        string path = Path.Combine(Path.GetTempPath(), "rep_" + System.Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(path, repertoireXml);
        Repertoire repertoire = Repertoire.Import(path, RepertoireConfig.GetInstance());
        // A new root of the circuit document type, filled by the adapter through its Circuit view;
        // the same node is then returned viewed as a Document.
        DomNode root = new DomNode(Schema.circuitDocumentType.Type, Schema.circuitRootElement);
        RepertoireAdapter.Import(null, repertoire, null, root.As<Circuit>());
        return root.As<Document>();
    }

    /// <summary>
    /// Two behaviours, one with a state and one with none, plus one action with one state; the
    /// state-less behaviour checks that an empty behaviour survives the round trip, and the two
    /// states, neither with a duration, are what the validation test counts.
    /// </summary>
    const string c_repertoire =
        "<repertoire version='1.00.00'><behaviours><behaviour><name>idle</name><initial_state>stand</initial_state>" +
        "<state><name>stand</name><animation type='skeletal'>stand_anim</animation></state></behaviour>" +
        "<behaviour><name>empty</name></behaviour></behaviours>" +
        "<actions><action><name>wave</name><priority>1</priority><state><name>w</name><animation type='skeletal'>wave_anim</animation></state></action></actions>" +
        "<transitions/></repertoire>";

    // Answers the editor's file prompts with the given paths, as a user picks them, then cancels.
    class Dialogs : IFileDialogService
    {
        /// <summary>
        /// First in, first out: each open or save prompt takes one path, so tests enqueue paths in
        /// the order the editor will prompt.
        /// </summary>
        public Queue<string> Paths = new Queue<string>();
        public string InitialDirectory { get; set; }
        /// <summary>
        /// Opening reuses the save logic, so both kinds of prompt draw from the same queue.
        /// </summary>
        public DialogResult OpenFileName(ref string pathName, string filter) { return SaveFileName(ref pathName, filter); }
        public DialogResult OpenFileNames(ref string[] pathNames, string filter) { return DialogResult.Cancel; }
        public DialogResult SaveFileName(ref string pathName, string filter)
        {
            // An empty queue acts as a user pressing Cancel, which ends any further prompting
            // without throwing.
            if (Paths.Count == 0) return DialogResult.Cancel;
            pathName = Paths.Dequeue();
            return DialogResult.OK;
        }
        public bool PathExists(string pathName) { return File.Exists(pathName); }
        /// <summary>
        /// Answers every close confirmation with No instead of showing a dialog.
        /// </summary>
        public FileDialogResult ConfirmFileClose(string message) { return FileDialogResult.No; }
    }

    // A content project whose build folder holds the runtime repertoire file.
    static string BuildFolder()
    {
        // A fresh folder under the temp path on each call, so each test gets its own empty
        // build/repertoires tree.
        string project = Path.Combine(Path.GetTempPath(), "reptests_" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(project, "build", "repertoires"));
        // The project path is global configuration, and the editor judges chosen file locations
        // against it; OnlyFilesUnderTheBuildFolderAreOffered depends on this.
        Home.Core.Config.Instance.ProjectPath = project;
        return Path.Combine(project, "build");
    }

    // A refused file shows a message box: it is closed at once and its title kept.
    static List<string> CloseRefusals()
    {
        // Filled on the UI thread by the timer, so entries only appear while a message loop runs,
        // such as inside a modal message box.
        List<string> refusals = new List<string>();
        // A WinForms timer ticks on the thread's message loop, which a modal MessageBox keeps
        // running. The tick can therefore close the box and let the blocked editor call return.
        Timer closer = new Timer { Interval = 200 };
        closer.Tick += (s, e) =>
        {
            // Message box windows are recognised by their form type being nested in MessageBox.
            // ToList copies the set first because closing a form changes OpenForms during the
            // loop.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().DeclaringType == typeof(MessageBox)).ToList())
            {
                refusals.Add(box.Text);
                box.Close();
            }
        };
        closer.Start();
        // The list is returned while still live; boxes raised later keep being appended to it.
        return refusals;
    }

    /// <summary>
    /// Covers the whole open, export and reopen path. A runtime XML file in the build folder is
    /// imported into a circuit saved next to it, the circuit is exported back over the runtime
    /// file, and the provider then opens a circuit file directly.
    /// </summary>
    [Fact]
    public void FirstOpenOfARuntimeRepertoireImportsItAndExportsItBack()
    {
        SchemaLoader loader = Loader();
        string runtime = Path.Combine(BuildFolder(), "repertoires", "hero.xml");
        File.WriteAllText(runtime, c_repertoire);

        // File > Open Exported Repertoire: the editor's client imports the file, saves the circuit
        // beside it and opens that.
        List<string> refusals = CloseRefusals();
        Form main = new MainForm();
        // The editor gets fresh shell services around a bare MainForm; only the schema loader is
        // shared with other tests.
        Editor editor = new Editor(new ControlHostService(main), new CommandService(main), new ContextRegistry(), new DocumentRegistry(), loader, new DiagramTheme());
        Dialogs dialogs = new Dialogs();
        // The only queued path, so the one open prompt picks the runtime file and any later prompt
        // cancels.
        dialogs.Paths.Enqueue(runtime);
        ExportedDocumentProvider provider = new ExportedDocumentProvider(editor, dialogs);
        Document document = (Document)provider.Load();

        // No refusal box means the runtime file was accepted as lying under the build folder that
        // BuildFolder set.
        Assert.Empty(refusals);
        // The circuit is saved beside the runtime file, so hero.xml becomes
        // hero.repertoire_circuit in the same folder.
        string circuitPath = Path.ChangeExtension(runtime, ".repertoire_circuit");
        Assert.True(File.Exists(circuitPath));
        Assert.Equal(circuitPath, document.Uri.LocalPath);
        Assert.Contains(document.Cast<Circuit>().Modules, m => m.Name == "Repertoire");

        // Export takes one prompt answer; the queue is empty after Load, so this is the path it
        // receives.
        dialogs.Paths.Enqueue(circuitPath);
        Assert.True(provider.Export());
        // Reading the runtime file back with the runtime parser checks that export rewrote
        // hero.xml with the same behaviours in the same order, including the state-less one.
        Repertoire exported = Repertoire.Import(runtime, RepertoireConfig.GetInstance());
        Assert.Equal(new[] { "idle", "empty" }, exported.Behaviours.Select(b => b.Name).ToArray());
        Assert.Equal("stand_anim", exported.Behaviours[0].States[0].Animations[0].Resource);
        Assert.Equal("wave", exported.Actions.Single().Name);

        // A circuit file opened afterwards with the same client is the one opened.
        editor.Close(document);
        // A renamed copy of the circuit checks that Load opens the chosen circuit file itself, as
        // its document's Uri shows.
        string other = Path.Combine(Path.GetDirectoryName(runtime), "other.repertoire_circuit");
        File.Copy(circuitPath, other);
        dialogs.Paths.Enqueue(other);
        Assert.Equal(other, ((Document)provider.Load()).Uri.LocalPath);
        Assert.Empty(refusals);
    }

    /// <summary>
    /// The rename goes through the BehaviourSubCircuit view of a module, and export must read the
    /// name from there.
    /// </summary>
    [Fact]
    public void RenamedBehaviourIsExportedUnderItsNewName()
    {
        Loader();
        Document document = Import(c_repertoire);

        // The name a user or script edits is the behaviour node's in the behaviour list.
        BehaviourSubCircuit idle = document.SubCircuits.SelectMany(c => c.Modules).Select(m => m.As<BehaviourSubCircuit>()).First(b => b != null && b.Name == "idle");
        // Only the first behaviour is renamed; export keeps list order, so the expected names are
        // rest then empty.
        idle.Name = "rest";

        Repertoire exported;
        Emotes emotes;
        // Export yields both the runtime repertoire and emotes through out parameters; these tests
        // check only the repertoire.
        RepertoireAdapter.Export(document, out exported, out emotes);
        Assert.Equal(new[] { "rest", "empty" }, exported.Behaviours.Select(b => b.Name).ToArray());
    }

    /// <summary>
    /// A locomotion with only a speed and no resource must still reach the export, carrying its
    /// speed of 2.
    /// </summary>
    [Fact]
    public void LocomotionWithoutResourceIsExported()
    {
        Loader();
        Document document = Import(
            "<repertoire version='1.00.00'><behaviours><behaviour><name>move</name><initial_state>walk</initial_state>" +
            "<state><name>walk</name><locomotion><speed>2</speed></locomotion></state></behaviour></behaviours><actions/><transitions/></repertoire>");

        Repertoire exported;
        Emotes emotes;
        RepertoireAdapter.Export(document, out exported, out emotes);
        // Single fails if the locomotion was dropped or duplicated.
        Assert.Equal(2f, exported.Behaviours[0].States[0].Locomotions.Single().Speed);
    }

    /// <summary>
    /// File prompts accept only paths under the configured build folder and refuse others with a
    /// message box titled Filepath Error.
    /// </summary>
    [Fact]
    public void OnlyFilesUnderTheBuildFolderAreOffered()
    {
        Loader();
        string build = BuildFolder();

        List<string> refusals = CloseRefusals();

        // The build folder is named lower-case and with backslashes; the dialog gives the path as it is on disk.
        Dialogs dialogs = new Dialogs();
        string path;
        dialogs.Paths.Enqueue(Path.Combine(build, "repertoires", "hero.xml"));
        // A path inside build/repertoires passes, returning OK with no box shown.
        Assert.Equal(DialogResult.OK, DocumentProviderHelper.PromptUserForExistingFilePath(null, dialogs, "", out path));
        Assert.Empty(refusals);

        // A temp path outside the project is refused: the helper shows one box and reports Cancel,
        // even though the dialog itself answered OK.
        dialogs.Paths.Enqueue(Path.Combine(Path.GetTempPath(), "elsewhere", "hero.xml"));
        Assert.Equal(DialogResult.Cancel, DocumentProviderHelper.PromptUserForExistingFilePath(null, dialogs, "", out path));
        Assert.Equal(new[] { "Filepath Error" }, refusals.ToArray());
    }

    /// <summary>
    /// A state condition comparing network age to 1.5 must import as a CompareNetworkAgeModule and
    /// export as one comparison under the condition's root.
    /// </summary>
    [Fact]
    public void StateConditionImportsAsItsComparisonModuleAndExportsIt()
    {
        Loader();
        // The condition is spliced in just before the stand state's animation, so the rest of the
        // repertoire stays as in c_repertoire.
        Document document = Import(c_repertoire.Replace("<animation type='skeletal'>stand_anim</animation>",
            "<conditions><condition comparison='equal'><compare_network_age/><compare_to type='number'>1.5</compare_to></condition></conditions>" +
            "<animation type='skeletal'>stand_anim</animation>"));

        // The module that the export maps back to a runtime network-age comparison.
        Assert.Single(document.SubCircuits.SelectMany(s => s.Modules).Where(m => m.Is<CompareNetworkAgeModule>()));

        // The state's condition exports its comparison.
        ConditionSubCircuit condition = document.SubCircuits.SelectMany(c => c.Modules).Select(m => m.As<ConditionSubCircuit>()).First(c => c != null);
        Assert.Single(ConditionAdapter.Export(condition).Root.Children);
    }

    [Fact]
    public void ValidationWarnsOfEachStateWithoutDuration()
    {
        Loader();
        Document document = Import(c_repertoire);
        // Warnings from all validation results are flattened to their messages, so the assertion
        // checks the count and the text together.
        var warnings = document.Validate().Results.SelectMany(r => r.Warnings).Select(m => m.Message).ToList();
        // The states stand and w both lack a duration, so each gives one warning.
        Assert.Equal(new[] { "Duration attribute not set", "Duration attribute not set" }, warnings.ToArray());
    }
}
