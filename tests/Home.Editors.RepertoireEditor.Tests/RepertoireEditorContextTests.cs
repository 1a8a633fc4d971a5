/*
 * Tests how the Repertoire Editor works with the shell's document, context and command services.
 * One fact opens a new circuit file through Editor. It expects the file to become the active
 * document, its EditingContext the active context, and print preview to be available. The other
 * fact selects everything in the first sub-circuit holding an ActionModule and deletes it. It then
 * steps undo and redo through the standard history commands, checking module names and connections
 * each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Xunit;

public partial class RepertoireEditorTests
{
    [Fact]
    public void OpenedCircuitIsTheActiveDocumentAndContextOfTheShellCommands()
    {
        SchemaLoader loader = Loader();
        ControlHostService host = new ControlHostService(new Form());
        CommandService commandService = new CommandService(null);
        ContextRegistry contexts = new ContextRegistry();
        DocumentRegistry documents = new DocumentRegistry();
        Editor editor = new Editor(host, commandService, contexts, documents, loader, new DiagramTheme());

        // A fresh random name in the temp folder, so no earlier file is opened.
        IDocument opened = editor.Open(new Uri(Path.Combine(Path.GetTempPath(), "rep_" + Guid.NewGuid().ToString("N") + ".repertoire_circuit")));

        Assert.Same(opened, documents.ActiveDocument);
        Assert.Same(opened.As<EditingContext>(), contexts.ActiveContext);
        // The print commands reach the opened circuit through the same ContextRegistry.
        Assert.True(new StandardPrintCommands(commandService, contexts).CanDoCommand(StandardCommand.FilePrintPreview));
    }

    [Fact]
    public void SelectAllDeleteIsUndoneAndRedoneByTheEditCommands()
    {
        Loader();
        Document document = Import(c_repertoire);
        SubCircuit action = document.SubCircuits.First(s => s.Modules.Any(m => m.Is<ActionModule>()));
        ContextRegistry contexts = new ContextRegistry();
        // The standard commands below act on whatever context is active, so the sub-circuit's
        // EditingContext is made active first.
        contexts.ActiveContext = action.Cast<EditingContext>();
        CommandService commandService = new CommandService(null);
        StandardEditHistoryCommands history = new StandardEditHistoryCommands(commandService, contexts);
        string[] before = action.Modules.Select(m => m.Name).ToArray();
        Assert.Equal(2, before.Length);
        // Nothing has been edited yet, so undo is unavailable.
        Assert.False(history.CanDoCommand(StandardCommand.EditUndo));

        new StandardSelectionCommands(commandService, contexts).DoCommand(StandardCommand.EditSelectAll);
        new StandardEditCommands(commandService, contexts).DoCommand(StandardCommand.EditDelete);
        // The action module is the sub-circuit's root, which may not be deleted.
        Assert.Equal(new[] { "wave" }, action.Modules.Select(m => m.Name).ToArray());
        Assert.Empty(action.Connections);

        // Undo restores the deleted module in its former order, along with the single connection.
        history.DoCommand(StandardCommand.EditUndo);
        Assert.Equal(before, action.Modules.Select(m => m.Name).ToArray());
        Assert.Single(action.Connections);

        history.DoCommand(StandardCommand.EditRedo);
        Assert.Equal(new[] { "wave" }, action.Modules.Select(m => m.Name).ToArray());
        // The one step has been redone, so nothing is left to redo.
        Assert.False(history.CanDoCommand(StandardCommand.EditRedo));
    }
}
