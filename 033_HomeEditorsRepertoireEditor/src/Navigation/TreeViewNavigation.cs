/*
 * Hosts a tree-view outline of the active document and keeps it in step with document, context and
 * model changes. The constructor builds the control and wires its circuit and module selection
 * events. Initialize then subscribes to the document and context registries and registers the
 * control with the host. Adding a document hooks DOM events on its root node. Connection and label
 * changes in the active document trigger Refresh, which rebinds the whole tree. Picking a circuit
 * in the tree shows or creates its editor view, and picking modules pushes them into the current
 * selection context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Controls.Adaptable;

using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Navigation.TreeView;

namespace Home.Editors.RepertoireEditor.Navigation
{
    /// <summary>
    /// Hosts a tree view that allows navigation of the circuits and modules of the active document</summary>
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
	public class TreeViewNavigation : IDisposable, IControlHostClient, IInitializable
    {
        [ImportingConstructor]
        public TreeViewNavigation(
            ICommandService commandService,
            IControlHostService controlHostService,
            IContextRegistry contextRegistry,
            IDocumentRegistry documentRegistry,
            DiagramTheme diagramTheme,
            SchemaLoader schemaLoader)
        {
            m_commandService = commandService;
            m_controlHostService = controlHostService;
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;
            m_diagramTheme = diagramTheme;
            m_schemaLoader = schemaLoader;

            m_controlInfo = new ControlInfo(
                Localizer.Localize("Treeview Navigation"),
                Localizer.Localize("Allows for navigation of circuits"),
                StandardControlGroup.Center);

            m_treeView = new Home.Editors.RepertoireEditor.Navigation.TreeView.TreeViewOutlinerControl(m_contextRegistry);

            // The tree raises these when the user picks a circuit or a set of modules, so tree
            // clicks flow back into the editor through CircuitSelected and ModulesSelected.
            m_treeView.m_onCircuitSelected += new CircuitSelectedHandler(CircuitSelected);
            m_treeView.m_onModulesSelected += new ModulesSelectedHandler(ModulesSelected);

            m_modifyingSelection = false;
		}

        /// <summary>
        /// Runs after construction, so registry events are only observed and the control only
        /// appears once the host calls Initialize.
        /// </summary>
        void IInitializable.Initialize()
        {
            // Listen for documents and contexts changing
            m_documentRegistry.ActiveDocumentChanged += m_documentRegistry_ActiveDocumentChanged;

            m_documentRegistry.DocumentAdded += m_documentRegistry_DocumentAdded;
            m_documentRegistry.DocumentRemoved += m_documentRegistry_DocumentRemoved;

            m_contextRegistry.ActiveContextChanged += new EventHandler(contextRegistry_ActiveContextChanged);

            // Passing this as the client routes the host's Activate, Deactivate and Close calls
            // for the tree control to this class.
            m_controlHostService.RegisterControl(
                m_treeView,
                m_controlInfo, this);
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged 
        /// resources.</summary>
        public void Dispose()
        {
        }

        void IControlHostClient.Activate(Control control)
        {
        }

        void IControlHostClient.Deactivate(Control control) 
        {
        }

        /// <summary>
        /// Returning true lets the host close the control with no cleanup here.
        /// </summary>
        bool IControlHostClient.Close(Control control) 
        { 
            return true; 
        }

        #region Private methods

        private void CircuitSelected(Circuit circuit)
        {
            // The circuit's DomNode is adapted to its ViewingContext, whose Control is the
            // circuit's editor view if one has been made.
            var evc = circuit.DomNode.Cast<ViewingContext>();
            if (evc == null)
                return;


            // A live, undisposed view is reused and brought forward; otherwise a new view is built
            // in the else branch.
            if ((evc.Control != null) && !evc.Control.IsDisposed)
            {
               m_controlHostService.Show(evc.Control);
            }
            else
            {
                // The new view borrows the renderer from the active document's own view, so both
                // draw with the same CircuitRenderer.
                var document = m_documentRegistry.GetActiveDocument<Home.Editors.RepertoireEditor.Document>();

                var vc = document.DomNode.Cast<ViewingContext>();

                var adaptor = vc.Control.As<GraphAdapter<Module, Connection, ICircuitPin>>();
                var renderer = adaptor.Renderer as CircuitRenderer<Module, Connection, ICircuitPin>;


                // Control info for the new view puts it in the Bottom group, unlike the tree
                // itself, which sits in Center.
                var ctrlInfo = CircuitEditorControl.CreateControlInfo(circuit, document, StandardControlGroup.Bottom);

                var view = CircuitEditorControl.Create( circuit.DomNode, m_diagramTheme, m_statusService, renderer, m_controlHostService,
                                             m_contextRegistry, m_documentRegistry, m_commandService, m_contextMenuCommandProviders, m_schemaLoader, ctrlInfo);

                // The control registered here is the newly created view, which is shown next.
                m_controlHostService.RegisterControl(view, ctrlInfo, this);
                m_controlHostService.Show(view);
            }
        
        }


        private void ModulesSelected(List<Module> modules)
        {
            // The flag is read by selectionContext_SelectionChanged, which returns early while it
            // is set, so a selection sent from the tree is not sent back into the tree. When no
            // selection context has been seen yet, the modules are dropped.
            m_modifyingSelection = true;
            if (m_selectionContext != null)
                m_selectionContext.Selection = modules.AsIEnumerable<object>();
            m_modifyingSelection = false;
        }

        private void Refresh()
        {
            var document = m_documentRegistry.ActiveDocument as Home.Editors.RepertoireEditor.Document;

            if (document == null)
                return;

            // Bind rebuilds the tree from the whole active document rather than patching single
            // nodes. When the active document is not a Document, the tree keeps its previous
            // content.
            m_treeView.Bind(document);

            // If an EditingContext is active, its circuit is scrolled into view after the rebind;
            // Invalidate then repaints.
            if (m_contextRegistry.ActiveContext is EditingContext)
            {
                EditingContext ec = m_contextRegistry.GetActiveContext<EditingContext>();
                m_treeView.EnsureVisible(ec.Circuit);
            }

            m_treeView.Invalidate();
        }


        private void contextRegistry_ActiveContextChanged(object sender, EventArgs e)
        {
            // Only an ISelectionContext replaces the stored one; any other active context leaves
            // the previous selection context in place for ModulesSelected.
            if (m_contextRegistry.ActiveContext is ISelectionContext)
            {
                if (m_selectionContext != null)
                {
                    m_selectionContext = null;
                }

                // Do not observe the selectionContext's events as we are the ones setting selction
                m_selectionContext = m_contextRegistry.GetActiveContext<ISelectionContext>();
            }
        }

        private void selectionContext_SelectionChanged(object sender, EventArgs e)
        {
            if (m_modifyingSelection)
                return;

            m_modifyingSelection = true;

            // Copies the current selection's modules into a list and selects them in the tree,
            // guarded by the same flag so the tree's own selection event does not write back.
            List<Module> modules = new List<Module>();
            modules.AddRange(m_selectionContext.Selection.AsIEnumerable<Module>());
            m_treeView.Select(modules);

            m_modifyingSelection = false;
        }


        private void m_documentRegistry_ActiveDocumentChanged(object sender, EventArgs e)
        {
             Refresh();
        }


        private void m_documentRegistry_DocumentRemoved(object sender, ItemRemovedEventArgs<IDocument> e)
        {
             // Detaches the three handlers that DocumentAdded attached to the document's root
             // node.
             if (e.Item == null) return;
             
             var doc = e.Item as Document;

             if (doc != null)
             {
                  doc.DomNode.ChildInserted -= DomNode_ChildInserted;
                  doc.DomNode.ChildRemoved -= DomNode_ChildRemoved;
                  doc.DomNode.AttributeChanged -= DomNode_AttributeChanged;
             }

             // The tree is cleared on every removal, and rebuilt here only when the removed item
             // is not the registry's active document.
             m_treeView.Clear();

             if (e.Item != m_documentRegistry.ActiveDocument)
                 Refresh();
        }


        private void m_documentRegistry_DocumentAdded(object sender, ItemInsertedEventArgs<IDocument> e)
        {
             if (e.Item == null) return;
             var doc = e.Item as Document;

             if (doc != null)
             {
                // Only the root node of each added Document is hooked here; handlers on modules
                // are added later by DomNode_ChildInserted.
                doc.DomNode.ChildInserted += DomNode_ChildInserted;
                doc.DomNode.ChildRemoved += DomNode_ChildRemoved;
                doc.DomNode.AttributeChanged += DomNode_AttributeChanged;
             }
        }

        private void DomNode_AttributeChanged(object sender, AttributeEventArgs e)
        {
            if (!e.DomNode.Is<Module>())
                return;
            
           // Only a "label" change on a Module whose root is the active Document refreshes the
           // tree. Renaming a module in the active document rebinds the tree, while the same
           // change in another open document is ignored.
           if (e.AttributeInfo.Name == "label" && e.DomNode.GetRoot().Is<Document>())
            {
                var doc = e.DomNode.GetRoot().As<Document>();
                if (doc != null && doc == m_documentRegistry.ActiveDocument)
                {
                    Refresh();
                }
            }
        }

       
        /// <summary>
        /// Check if the DomNode the event relates to, is apart of the current active document
        /// </summary>
        /// <param name="domNode"></param>
        /// <returns></returns>
        private bool ConcernsCurrentDocument(DomNode domNode)
        {
            // Walks to the node's root and returns true only when that root adapts to a Document
            // that is the registry's active document.
            if (domNode.GetRoot().Is<Document>())
            {
                var doc = domNode.GetRoot().As<Document>();

                if (doc != null && doc == m_documentRegistry.ActiveDocument)
                {
                    return true;
                }
            }
            return false;
        }

        private void DomNode_ChildRemoved(object sender, ChildEventArgs e)
        {
            if (!ConcernsCurrentDocument(e.Parent))
            {
                return;
            }

            // Mirrors DomNode_ChildInserted: removing a connection detaches the handlers that
            // inserting it attached to its input module, then rebinds the tree.
            if (e.Child.Is<Connection>())
            {
               var c = e.Child.As<Connection>();

               // The sub-circuit test comes first, so a sub-circuit module whose GetSubCircuit
               // returns null gets neither branch and no refresh.
               if (c.InputModule.Is<SubCircuitModuleType>())
               {
                   var subMod = c.InputModule.As<SubCircuitModuleType>();
                   var mc = subMod.GetSubCircuit();

                   if (mc != null)
                   {
                       c.InputModule.DomNode.ChildInserted -= DomNode_ChildInserted;
                       c.InputModule.DomNode.ChildRemoved -= DomNode_ChildRemoved;

                       Refresh();
                   }
               }
               else if (c.InputModule.Is<Module>())
               {
                   c.InputModule.DomNode.AttributeChanged -= DomNode_AttributeChanged;
                   Refresh();
               }
            }
        }

        private void DomNode_ChildInserted(object sender, ChildEventArgs e)
        {
            if (!ConcernsCurrentDocument(e.Parent))
            {
                return;
            }

            // Only connection inserts in the active document matter. A connection into a
            // sub-circuit module with a sub-circuit hooks that module's child events, so nested
            // inserts and removals are seen as well. A connection into any other module hooks that
            // module's AttributeChanged, so later label edits refresh the tree.
            if (e.Child.Is<Connection>())
            {
                var c = e.Child.As<Connection>();

                if (c.InputModule.Is<SubCircuitModuleType>())
                {
                    var subMod = c.InputModule.As<SubCircuitModuleType>();
                    var mc = subMod.GetSubCircuit();

                    if ( mc != null)
                    {
                         c.InputModule.DomNode.ChildInserted += DomNode_ChildInserted;
                         c.InputModule.DomNode.ChildRemoved += DomNode_ChildRemoved;

                         Refresh();
                    }
                }
                else if (c.InputModule.Is<Module>())
                {
                    c.InputModule.DomNode.AttributeChanged += DomNode_AttributeChanged;
                    Refresh();
                }
            }
        }
        #endregion

        #region Backing fields/properties

        ControlInfo m_controlInfo;
        Home.Editors.RepertoireEditor.Navigation.TreeView.TreeViewOutlinerControl m_treeView;
        DiagramTheme m_diagramTheme;
        /// <summary>
        /// The selection context that ModulesSelected writes to; it is null until an
        /// ISelectionContext becomes active.
        /// </summary>
        ISelectionContext m_selectionContext;

        /// <summary>
        /// AllowDefault leaves this null when no status service is exported; it is passed unchanged
        /// to CircuitEditorControl.Create.
        /// </summary>
        [Import(AllowDefault = true)]
        IStatusService m_statusService;
        IControlHostService m_controlHostService;
        IContextRegistry m_contextRegistry;
        IDocumentRegistry m_documentRegistry;
        ICommandService m_commandService;
        SchemaLoader m_schemaLoader;
        /// <summary>
        /// Guard flag that stops the tree and the selection context from feeding each other's
        /// selection back in a loop.
        /// </summary>
        bool m_modifyingSelection;

        /// <summary>
        /// Filled by MEF after the importing constructor runs, so it is only available in later
        /// calls such as CircuitSelected.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IContextMenuCommandProvider>> m_contextMenuCommandProviders;

        #endregion
    }

}
