/*
 * Wraps a circuit DOM node as the context that canvases and commands work through. The selection
 * is kept as a private list copy. Copy, paste and delete act on the modules, connections and
 * annotations in it. Undo listens to the node's attribute and child events. While a transaction is
 * open on the document's root context, it records each change with a closure that reverses it and
 * one that repeats it. DoTransaction collects these into one HistoryStep. The undo and redo stacks
 * live on the root context, so all contexts of one document share a single history.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Custom;
using Home.Editors.RepertoireEditor.Validation.Interface;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// The editing context of a circuit canvas: its selection, the validation display filter,
    /// copy / insert / delete of modules through CircuitCopyHelper and CircuitInsertHelper, the
    /// undo history of the edits made through it, its items for selecting all, and printing.
    /// </summary>
    public class EditingContext : DomNodeAdapter, ISelectionContext, IInstancingContext, IValidationContextExtended,
        ITransactionContext, IHistoryContext, IEnumerableContext, IPrintingContext
    {
        protected override void OnNodeSet()
        {
            // The document's context records the changes made anywhere in the document while one
            // of its contexts makes a transaction; a sub-circuit's own context only passes them up.
            DomNode.AttributeChanged += (s, e) => Record(() => e.DomNode.SetAttribute(e.AttributeInfo, e.OldValue), () => e.DomNode.SetAttribute(e.AttributeInfo, e.NewValue));
            // Undoing an insertion removes the child. Redoing it puts the child back at the index
            // the event reported.
            DomNode.ChildInserted += (s, e) => Record(() => e.Child.RemoveFromParent(), () => InsertChild(e));
            DomNode.ChildRemoved += (s, e) => Record(() => InsertChild(e), () => e.Child.RemoveFromParent());
            base.OnNodeSet();
        }

        public Circuit Circuit
        {
            get { return DomNode.As<Circuit>(); }
        }

        public SchemaLoader SchemaLoader
        {
            get { return m_schemaLoader; }
            set { m_schemaLoader = value; }
        }

        #region ISelectionContext Members

        public IEnumerable<object> Selection
        {
            get { return m_selection; }
            set
            {
                SelectionChanging?.Invoke(this, EventArgs.Empty);
                // A null selection becomes an empty list. ToList copies the sequence, so the
                // caller's later changes to it do not alter the selection.
                m_selection = value == null ? new List<object>() : value.ToList();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int SelectionCount { get { return m_selection.Count; } }

        public object LastSelected { get { return m_selection.Count > 0 ? m_selection[m_selection.Count - 1] : null; } }

        public T GetLastSelected<T>() where T : class
        {
            // Walks from the newest item to the oldest, so the most recently selected item that
            // adapts to T wins.
            for (int i = m_selection.Count - 1; i >= 0; i--)
            {
                T item = m_selection[i].As<T>();
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        public IEnumerable<T> GetSelection<T>() where T : class
        {
            // The current list is captured when this method is called, but items are adapted only
            // as the result is enumerated.
            return m_selection.Select(item => item.As<T>()).Where(item => item != null);
        }

        public bool SelectionContains(object item)
        {
            return m_selection.Contains(item);
        }

        public event EventHandler SelectionChanging;
        public event EventHandler SelectionChanged;

        #endregion

        #region IInstancingContext Members

        public bool CanCopy()
        {
            // Copying needs at least one selected module; connections or annotations alone are not
            // enough.
            return GetSelection<Module>().Any();
        }

        public object Copy()
        {
            return CircuitCopyHelper.DeepCopy(GetSelection<Module>(), GetSelection<Connection>(), GetSelection<Annotation>());
        }

        public bool CanInsert(object insertingObject)
        {
            System.Windows.Forms.IDataObject dataObject = insertingObject as System.Windows.Forms.IDataObject;
            // Pasting only accepts a data object that holds an object array.
            return dataObject != null && dataObject.GetData(typeof(object[])) != null;
        }

        public void Insert(object insertingObject)
        {
            System.Windows.Forms.IDataObject dataObject = (System.Windows.Forms.IDataObject)insertingObject;
            // The pasted items become the new selection, all inside one "Paste" step.
            DoTransaction(() => Selection = CircuitInsertHelper.Insert(Circuit, (object[])dataObject.GetData(typeof(object[]))), "Paste");
        }

        public bool CanDelete()
        {
            // Delete is offered when at least one selected module's type has no ModuleActionsTag,
            // or has a tag that allows deleting.
            return GetSelection<Module>().Any(module => { ModuleActionsTag tag = module.DomNode.Type.GetTag<ModuleActionsTag>(); return tag == null || tag.AllowDelete; });
        }

        public void Delete()
        {
            DoTransaction(DeleteSelection, "Delete");
        }

        private void DeleteSelection()
        {
            List<Module> modules = GetSelection<Module>().ToList();
            // Loops over a copy, because removing from Circuit.Connections while enumerating it
            // directly would fail. Any connection touching a selected module goes before the
            // modules themselves.
            foreach (Connection connection in Circuit.Connections.ToList())
            {
                if (modules.Contains(connection.InputModule) || modules.Contains(connection.OutputModule))
                {
                    Circuit.Connections.Remove(connection);
                }
            }
            foreach (Module module in modules)
            {
                ModuleActionsTag tag = module.DomNode.Type.GetTag<ModuleActionsTag>();
                if (tag == null || tag.AllowDelete)
                {
                    Circuit.Modules.Remove(module);
                }
            }
            // Clears the selection, which leaves an empty list, so it no longer holds removed
            // items.
            Selection = null;
        }

        #endregion

        #region ITransactionContext, IHistoryContext, IEnumerableContext and IPrintingContext Members

        /// <summary>
        /// Makes the changes as one undoable step, between the Beginning and Ending / Ended that
        /// the validators follow; a transaction begun inside another joins it.
        /// </summary>
        public void DoTransaction(Action transaction, string description)
        {
            // Transaction state is kept on the document's root context, so transactions started
            // from different sub-circuit contexts still nest.
            EditingContext document = DocumentContext;
            // A nested call just runs its changes. They land in the outer step, and no events are
            // raised for them.
            if (document.m_transaction != null)
            {
                transaction();
                return;
            }
            // The step records this context, so undo and redo later replay through the context
            // that made the change.
            document.m_transaction = new HistoryStep(this, description);
            Beginning?.Invoke(this, EventArgs.Empty);
            try
            {
                transaction();
            }
            catch
            {
                // On failure the step is dropped, Cancelled is raised, and the exception is passed
                // on.
                document.m_transaction = null;
                Cancelled?.Invoke(this, EventArgs.Empty);
                throw;
            }
            // Ending is raised while the step is still open, so changes made by its handlers go
            // into the same step. The step is closed before Ended, so changes made by Ended
            // handlers are not recorded.
            Ending?.Invoke(this, EventArgs.Empty);
            HistoryStep step = document.m_transaction;
            document.m_transaction = null;
            Ended?.Invoke(this, EventArgs.Empty);
            // A step with no recorded change is not kept, so a transaction that changes nothing
            // leaves the redo stack intact.
            if (step.Undo.Count > 0)
            {
                document.m_undo.Push(step);
                document.m_redo.Clear();
            }
        }

        public bool CanUndo { get { return DocumentContext.m_undo.Count > 0; } }

        public bool CanRedo { get { return DocumentContext.m_redo.Count > 0; } }

        public string UndoDescription { get { return CanUndo ? DocumentContext.m_undo.Peek().Description : string.Empty; } }

        public string RedoDescription { get { return CanRedo ? DocumentContext.m_redo.Peek().Description : string.Empty; } }

        /// <summary>
        /// Takes back the document's last step, in the context that made it.
        /// </summary>
        public void Undo()
        {
            // Stack.Pop throws when the stack is empty, so callers check CanUndo first.
            HistoryStep step = DocumentContext.m_undo.Pop();
            // Undo closures run in reverse order. For example, if a step inserted a child and then
            // set one of its attributes, undo resets the attribute first and then removes the
            // child.
            step.Context.Replay(() => { for (int i = step.Undo.Count - 1; i >= 0; i--) step.Undo[i](); });
            DocumentContext.m_redo.Push(step);
        }

        public void Redo()
        {
            HistoryStep step = DocumentContext.m_redo.Pop();
            // Redo closures run in the order they were recorded.
            step.Context.Replay(() => step.Redo.ForEach(redo => redo()));
            DocumentContext.m_undo.Push(step);
        }

        public IEnumerable<object> Items
        {
            // Lists modules, then connections, then annotations.
            get { return Circuit.Modules.Cast<object>().Concat(Circuit.Connections).Concat(Circuit.Annotations); }
        }

        /// <summary>
        /// Prints the circuit's canvas as it shows on screen, on one page.
        /// </summary>
        public PrintDocument GetPrintDocument()
        {
            PrintDocument document = new PrintDocument();
            document.PrintPage += (s, e) =>
            {
                // If the canvas has no control, or has zero size, the page prints blank.
                System.Windows.Forms.Control control = DomNode.Cast<ViewingContext>().Control;
                if (control != null && control.Width > 0 && control.Height > 0)
                {
                    using (Bitmap canvas = new Bitmap(control.Width, control.Height))
                    {
                        control.DrawToBitmap(canvas, new Rectangle(Point.Empty, control.Size));
                        // The canvas is drawn at its pixel size from the top-left corner of the
                        // margins, without scaling. HasMorePages is never set, so only one page is
                        // printed.
                        e.Graphics.DrawImage(canvas, e.MarginBounds.Location);
                    }
                }
            };
            return document;
        }

        private EditingContext DocumentContext
        {
            // Uses the root node's EditingContext, or this one if the root has none.
            get { return DomNode.GetRoot().As<EditingContext>() ?? this; }
        }

        private void Record(Action undo, Action redo)
        {
            // Only the context with an open transaction records, and only the document context
            // ever has one. Changes made during Replay are therefore not recorded again.
            if (m_transaction != null)
            {
                m_transaction.Undo.Add(undo);
                m_transaction.Redo.Add(redo);
            }
        }

        private static void InsertChild(ChildEventArgs e)
        {
            // A list child goes back to its old index. A single child is set back in its slot.
            if (e.ChildInfo.IsList)
            {
                e.Parent.GetChildList(e.ChildInfo).Insert(e.Index, e.Child);
            }
            else
            {
                e.Parent.SetChild(e.ChildInfo, e.Child);
            }
        }

        /// <summary>
        /// Replays recorded changes, unrecorded, between the events of a transaction.
        /// </summary>
        private void Replay(Action changes)
        {
            // Raising the transaction events lets listeners see undo and redo the same way they
            // see an edit.
            Beginning?.Invoke(this, EventArgs.Empty);
            changes();
            Ending?.Invoke(this, EventArgs.Empty);
            Ended?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The changes of one transaction, each with the change that takes it back.
        /// </summary>
        private class HistoryStep
        {
            public HistoryStep(EditingContext context, string description)
            {
                Context = context;
                Description = description;
            }

            public readonly EditingContext Context;
            public readonly string Description;
            public readonly List<Action> Undo = new List<Action>();
            public readonly List<Action> Redo = new List<Action>();
        }

        #endregion

        #region IValidationContextExtended Members

        /// <summary>
        /// Each setter raises ValidationFilterChanged even when the value does not change.
        /// </summary>
        public bool DisplayFatals { get { return m_displayFatals; } set { m_displayFatals = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public bool DisplayErrors { get { return m_displayErrors; } set { m_displayErrors = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public bool DisplayWarnings { get { return m_displayWarnings; } set { m_displayWarnings = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public bool DisplayInformation { get { return m_displayInformation; } set { m_displayInformation = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }

        public event EventHandler ValidationFilterChanged;
        public event EventHandler Beginning;
        public event EventHandler Cancelled;
        public event EventHandler Ending;
        public event EventHandler Ended;

        #endregion

        /// <summary>
        /// Never null, because the Selection setter turns null into an empty list.
        /// </summary>
        private List<object> m_selection = new List<object>();
        /// <summary>
        /// Not null only on the document context, and only while DoTransaction is running.
        /// </summary>
        private HistoryStep m_transaction;
        /// <summary>
        /// Only the document context's stacks are used; the stacks on sub-circuit contexts stay
        /// empty.
        /// </summary>
        private readonly Stack<HistoryStep> m_undo = new Stack<HistoryStep>();
        private readonly Stack<HistoryStep> m_redo = new Stack<HistoryStep>();
        private SchemaLoader m_schemaLoader;
        private bool m_displayFatals = true;
        private bool m_displayErrors = true;
        private bool m_displayWarnings = true;
        private bool m_displayInformation = true;
    }
}
