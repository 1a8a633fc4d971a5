// Stand-in for the outside Belravel.Atf framework: the standard commands the shell composes (exit, edit
// cut/copy/paste/delete, undo/redo, selection, print) and the context contracts they act on. Written from this
// project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Adaptation;

namespace Belravel.Atf.Applications
{
    /// <summary>A context whose items can be copied, inserted and deleted.</summary>
    public interface IInstancingContext
    {
        bool CanCopy();

        object Copy();

        bool CanInsert(object insertingObject);

        void Insert(object insertingObject);

        bool CanDelete();

        void Delete();
    }

    /// <summary>A context that makes a batch of changes as one transaction, undone and redone as a whole.</summary>
    public interface ITransactionContext
    {
        void DoTransaction(Action transaction, string description);
    }

    public interface IHistoryContext
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        string UndoDescription { get; }

        string RedoDescription { get; }

        void Undo();

        void Redo();
    }

    /// <summary>A context whose items can all be selected.</summary>
    public interface IEnumerableContext
    {
        IEnumerable<object> Items { get; }
    }

    public interface IPrintingContext
    {
        PrintDocument GetPrintDocument();
    }

    /// <summary>Base of the standard command components: registration on initialise, and the active context.</summary>
    public abstract class StandardCommandsBase : ICommandClient, IInitializable
    {
        protected StandardCommandsBase(ICommandService commandService, IContextRegistry contextRegistry)
        {
            CommandService = commandService;
            ContextRegistry = contextRegistry;
        }

        protected ICommandService CommandService { get; private set; }

        protected IContextRegistry ContextRegistry { get; private set; }

        protected T GetContext<T>() where T : class
        {
            return ContextRegistry == null ? null : ContextRegistry.GetActiveContext<T>();
        }

        public abstract void Initialize();

        public abstract bool CanDoCommand(object commandTag);

        public abstract void DoCommand(object commandTag);

        public virtual void UpdateCommand(object commandTag, CommandState commandState)
        {
        }
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(StandardFileExitCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardFileExitCommand : StandardCommandsBase
    {
        private readonly Form m_mainForm;

        [ImportingConstructor]
        public StandardFileExitCommand(ICommandService commandService, Form mainForm)
            : base(commandService, null)
        {
            m_mainForm = mainForm;
        }

        public override void Initialize()
        {
            CommandServices.RegisterCommand(CommandService, StandardCommand.FileExit, StandardMenu.File, StandardCommandGroup.FileExit, "E&xit", "Exit the application", Keys.Alt | Keys.F4, null, CommandVisibility.Menu, this);
        }

        public override bool CanDoCommand(object commandTag)
        {
            return StandardCommand.FileExit.Equals(commandTag);
        }

        public override void DoCommand(object commandTag)
        {
            if (CanDoCommand(commandTag))
            {
                m_mainForm.Close();
            }
        }
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(StandardEditCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardEditCommands : StandardCommandsBase
    {
        private static IDataObject s_clipboard;

        /// <summary>When true, cut and copy go through the system clipboard; otherwise through one held here.</summary>
        public static bool UseSystemClipboard { get; set; }

        [ImportingConstructor]
        public StandardEditCommands(ICommandService commandService, IContextRegistry contextRegistry)
            : base(commandService, contextRegistry)
        {
        }

        public static IDataObject Clipboard
        {
            get
            {
                if (UseSystemClipboard)
                {
                    try
                    {
                        return System.Windows.Forms.Clipboard.GetDataObject();
                    }
                    catch (Exception)
                    {
                        return s_clipboard;
                    }
                }
                return s_clipboard;
            }
            set
            {
                s_clipboard = value;
                if (UseSystemClipboard && value != null)
                {
                    try
                    {
                        System.Windows.Forms.Clipboard.SetDataObject(value, false);
                    }
                    catch (Exception)
                    {
                        // No system clipboard here: the copy stays in the one held here.
                    }
                }
            }
        }

        public override void Initialize()
        {
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditCut, StandardMenu.Edit, StandardCommandGroup.EditCut, "Cu&t", "Cut selection", Keys.Control | Keys.X, null, CommandVisibility.All, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditCopy, StandardMenu.Edit, StandardCommandGroup.EditCut, "&Copy", "Copy selection", Keys.Control | Keys.C, null, CommandVisibility.All, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditPaste, StandardMenu.Edit, StandardCommandGroup.EditCut, "&Paste", "Paste", Keys.Control | Keys.V, null, CommandVisibility.All, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditDelete, StandardMenu.Edit, StandardCommandGroup.EditCut, "&Delete", "Delete selection", Keys.Delete, null, CommandVisibility.All, this);
        }

        public override bool CanDoCommand(object commandTag)
        {
            IInstancingContext context = GetContext<IInstancingContext>();
            if (context == null || !(commandTag is StandardCommand))
            {
                return false;
            }
            switch ((StandardCommand)commandTag)
            {
                case StandardCommand.EditCut:
                    return context.CanCopy() && context.CanDelete();
                case StandardCommand.EditCopy:
                    return context.CanCopy();
                case StandardCommand.EditPaste:
                    return Clipboard != null && context.CanInsert(Clipboard);
                case StandardCommand.EditDelete:
                    return context.CanDelete();
            }
            return false;
        }

        public override void DoCommand(object commandTag)
        {
            if (!CanDoCommand(commandTag))
            {
                return;
            }
            IInstancingContext context = GetContext<IInstancingContext>();
            switch ((StandardCommand)commandTag)
            {
                case StandardCommand.EditCut:
                    Clipboard = AsDataObject(context.Copy());
                    context.Delete();
                    break;
                case StandardCommand.EditCopy:
                    Clipboard = AsDataObject(context.Copy());
                    break;
                // Unlike the framework, which runs cut, paste and delete inside a transaction of
                // the active ITransactionContext so that each undoes as one step, this stub calls
                // the instancing context directly, so a paste or delete here leaves no history
                // entry of its own.
                case StandardCommand.EditPaste:
                    context.Insert(Clipboard);
                    break;
                case StandardCommand.EditDelete:
                    context.Delete();
                    break;
            }
        }

        private static IDataObject AsDataObject(object copy)
        {
            return copy as IDataObject ?? new DataObject(copy);
        }
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(StandardEditHistoryCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardEditHistoryCommands : StandardCommandsBase
    {
        [ImportingConstructor]
        public StandardEditHistoryCommands(ICommandService commandService, IContextRegistry contextRegistry)
            : base(commandService, contextRegistry)
        {
        }

        public override void Initialize()
        {
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditUndo, StandardMenu.Edit, StandardCommandGroup.EditUndo, "&Undo", "Undo the last change", Keys.Control | Keys.Z, null, CommandVisibility.All, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditRedo, StandardMenu.Edit, StandardCommandGroup.EditUndo, "&Redo", "Redo the last undone change", Keys.Control | Keys.Y, null, CommandVisibility.All, this);
        }

        public override bool CanDoCommand(object commandTag)
        {
            IHistoryContext history = GetContext<IHistoryContext>();
            if (history == null)
            {
                return false;
            }
            if (StandardCommand.EditUndo.Equals(commandTag))
            {
                return history.CanUndo;
            }
            return StandardCommand.EditRedo.Equals(commandTag) && history.CanRedo;
        }

        public override void DoCommand(object commandTag)
        {
            if (!CanDoCommand(commandTag))
            {
                return;
            }
            IHistoryContext history = GetContext<IHistoryContext>();
            if (StandardCommand.EditUndo.Equals(commandTag))
            {
                history.Undo();
            }
            else
            {
                history.Redo();
            }
        }

        public override void UpdateCommand(object commandTag, CommandState commandState)
        {
            IHistoryContext history = GetContext<IHistoryContext>();
            if (history == null)
            {
                return;
            }
            if (StandardCommand.EditUndo.Equals(commandTag))
            {
                commandState.Text = "Undo " + history.UndoDescription;
            }
            else if (StandardCommand.EditRedo.Equals(commandTag))
            {
                commandState.Text = "Redo " + history.RedoDescription;
            }
        }
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(StandardSelectionCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardSelectionCommands : StandardCommandsBase
    {
        [ImportingConstructor]
        public StandardSelectionCommands(ICommandService commandService, IContextRegistry contextRegistry)
            : base(commandService, contextRegistry)
        {
        }

        public override void Initialize()
        {
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditSelectAll, StandardMenu.Edit, StandardCommandGroup.EditSelectAll, "Select &All", "Select all items", Keys.Control | Keys.A, null, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditDeselectAll, StandardMenu.Edit, StandardCommandGroup.EditSelectAll, "Deselect All", "Clear the selection", Keys.Control | Keys.D, null, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.EditInvertSelection, StandardMenu.Edit, StandardCommandGroup.EditSelectAll, "&Invert Selection", "Select the items not selected", Keys.Control | Keys.I, null, CommandVisibility.Menu, this);
        }

        public override bool CanDoCommand(object commandTag)
        {
            ISelectionContext selection = GetContext<ISelectionContext>();
            if (selection == null)
            {
                return false;
            }
            if (StandardCommand.EditDeselectAll.Equals(commandTag))
            {
                return selection.SelectionCount > 0;
            }
            return (StandardCommand.EditSelectAll.Equals(commandTag) || StandardCommand.EditInvertSelection.Equals(commandTag)) && GetContext<IEnumerableContext>() != null;
        }

        public override void DoCommand(object commandTag)
        {
            if (!CanDoCommand(commandTag))
            {
                return;
            }
            ISelectionContext selection = GetContext<ISelectionContext>();
            IEnumerableContext items = GetContext<IEnumerableContext>();
            if (StandardCommand.EditSelectAll.Equals(commandTag))
            {
                selection.Selection = items.Items.ToArray();
            }
            else if (StandardCommand.EditDeselectAll.Equals(commandTag))
            {
                selection.Selection = new object[0];
            }
            else
            {
                selection.Selection = items.Items.Where(i => !selection.SelectionContains(i)).ToArray();
            }
        }
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(StandardPrintCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardPrintCommands : StandardCommandsBase
    {
        [ImportingConstructor]
        public StandardPrintCommands(ICommandService commandService, IContextRegistry contextRegistry)
            : base(commandService, contextRegistry)
        {
        }

        public override void Initialize()
        {
            CommandServices.RegisterCommand(CommandService, StandardCommand.FilePrint, StandardMenu.File, StandardCommandGroup.FileOther, "&Print...", "Print the active document", Keys.Control | Keys.P, null, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.FilePageSetup, StandardMenu.File, StandardCommandGroup.FileOther, "Page Set&up...", "Set up the printed page", Keys.None, null, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(CommandService, StandardCommand.FilePrintPreview, StandardMenu.File, StandardCommandGroup.FileOther, "Print Pre&view...", "Show how the document will print", Keys.None, null, CommandVisibility.Menu, this);
        }

        public override bool CanDoCommand(object commandTag)
        {
            return GetContext<IPrintingContext>() != null && (StandardCommand.FilePrint.Equals(commandTag) || StandardCommand.FilePageSetup.Equals(commandTag) || StandardCommand.FilePrintPreview.Equals(commandTag));
        }

        public override void DoCommand(object commandTag)
        {
            if (!CanDoCommand(commandTag))
            {
                return;
            }
            PrintDocument document = GetContext<IPrintingContext>().GetPrintDocument();
            if (StandardCommand.FilePrint.Equals(commandTag))
            {
                using (PrintDialog dialog = new PrintDialog())
                {
                    dialog.Document = document;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        document.Print();
                    }
                }
            }
            else if (StandardCommand.FilePageSetup.Equals(commandTag))
            {
                using (PageSetupDialog dialog = new PageSetupDialog())
                {
                    dialog.Document = document;
                    dialog.ShowDialog();
                }
            }
            else
            {
                using (PrintPreviewDialog dialog = new PrintPreviewDialog())
                {
                    dialog.Document = document;
                    dialog.ShowDialog();
                }
            }
        }
    }
}
