/*
 * Shows repertoire validation results in a bottom-docked results panel and lets the user jump from
 * a result to the circuit or module it refers to. When a repertoire document is added, handlers go
 * on its validator: the start of a run clears the panel and the end rebinds it from the active
 * document's validator. Active-context changes cache the validation context, which receives the
 * panel's four filter toggles, and the selection context, which receives module highlighting.
 * Selecting a message focuses its circuit's editor and, if that editor's control is gone, builds a
 * new one. Event wiring happens in Initialize, not in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;

using Home.Editors.RepertoireEditor.Validation.Interface;
using Home.Plugin;
using Home.Plugin.Controls;

namespace Home.Editors.RepertoireEditor.Validation.Feedback
{
    /// <summary>
    /// Exported under its own type so other parts can import it, and as IInitializable so it is
    /// found among initializable parts; CreationPolicy.Any leaves sharing to the importer.
    /// </summary>
    [Export(typeof(ValidationOutput))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
    public class ValidationOutput : IDisposable, IControlHostClient, IInitializable
    {
        /// --- Imports ---

        /// <summary>
        /// Gets and sets the status service
        /// </summary>
        [Import(AllowDefault = true)]
        private IStatusService m_statusService;

        /// <summary>
        /// Gets or sets the imported menu extenders, which extend the script object's and module's context menu
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IContextMenuCommandProvider>> m_contextMenuCommandProviders;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contextRegistry">Context registry service field</param>
        /// <param name="diagramTheme">The diagram theme used by the editor</param>
        /// <param name="schemaLoader">Schema loader</param>
        [ImportingConstructor]
        public ValidationOutput(
            ICommandService commandService,
            IControlHostService controlHostService,
            IContextRegistry contextRegistry,
            IDocumentRegistry documentRegistry,
            DiagramTheme diagramTheme,
            SchemaLoader schemaLoader)
        {
            // These services are kept for later use; the command, document and context services
            // are passed on when an editor control has to be rebuilt in PluginMessageSelected.
            m_commandService = commandService;
            m_controlHostService = controlHostService;
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;

            m_diagramTheme = diagramTheme;
            m_schemaLoader = schemaLoader;

            // Names the panel and places it in the bottom control group; both strings go through
            // the localizer.
            m_controlInfo = new ControlInfo(
                Localizer.Localize("Validation Output"),
                Localizer.Localize("Displays the results of Repertoire Validation"),
                StandardControlGroup.Bottom);

            // The control is only created here; it becomes visible once Initialize registers it
            // with the control host.
            m_validationOutputControl = new PluginResultControl();
        }

        #region IInitializable Interface

        void IInitializable.Initialize()
        {
            // Passing this as the client routes Activate, Deactivate and Close for the panel to
            // the IControlHostClient members below.
            m_controlHostService.RegisterControl(m_validationOutputControl, m_controlInfo, this);

            // Adding a document hooks its validator's start and end callbacks; removing any
            // document empties the panel.
            m_documentRegistry.DocumentAdded += DocumentAdded;
            m_documentRegistry.DocumentRemoved += DocumentRemoved;

            // Keeps m_validationContext and m_selectionContext current; both stay null until a
            // matching context becomes active.
            m_contextRegistry.ActiveContextChanged += ActiveContextChanged;

            m_validationOutputControl.PluginMessageSelected += PluginMessageSelected;

            // Each filter checkbox maps to exactly one Display flag on the cached validation
            // context: fatals, errors, warnings or information.
            m_validationOutputControl.FatalsFilterStateChanged += FatalsValidationFilterStateChanged;
            m_validationOutputControl.ErrorsFilterStateChanged += ErrorsValidationFilterStateChanged;
            m_validationOutputControl.WarningsFilterStateChanged += WarningsValidationFilterStateChanged;
            m_validationOutputControl.MessagesFilterStateChanged += MessagesValidationFilterStateChanged;
        }

        #endregion

        #region Filter Changes

        private void MessagesValidationFilterStateChanged(bool enabled)
        {
            // A toggle made while no EditingContext has been active is dropped and not applied
            // later.
            if (m_validationContext != null)
            {
                m_validationContext.DisplayInformation = enabled;
            }
        }

        private void WarningsValidationFilterStateChanged(bool enabled)
        {
            if (m_validationContext != null)
            {
                m_validationContext.DisplayWarnings = enabled;
            }
        }

        private void ErrorsValidationFilterStateChanged(bool enabled)
        {
            if (m_validationContext != null)
            {
                m_validationContext.DisplayErrors = enabled;
            }
        }

        private void FatalsValidationFilterStateChanged(bool enabled)
        {
            if (m_validationContext != null)
            {
                m_validationContext.DisplayFatals = enabled;
            }
        }

        #endregion

        #region IDisposable Interface

        public void Dispose()
        {
        }

        #endregion

        #region IControlHostClient Interface

        void IControlHostClient.Activate(Control control)
        {
        }

        void IControlHostClient.Deactivate(Control control)
        {
        }

        bool IControlHostClient.Close(Control control)
        {
            // Always lets the host close the panel.
            return true;
        }

        #endregion

        /// <summary>
        /// Refresh the validation output, thus update the validation output with the results of the currently selected validator
        /// </summary>
        /// <param name="validator">The Repertoire validator</param>
        private void Refresh(RepertoireValidator validator)
        {
            // Replaces the panel's contents with the validator's current Results collection.
            m_validationOutputControl.BindData(validator.Results);
        }

        private void DocumentAdded(object sender, ItemInsertedEventArgs<IDocument> e)
        {
            if (e.Item != null)
            {
                // If a non-Repertoire document is added, the as-cast yields null and the document
                // is skipped.
                Home.Editors.RepertoireEditor.Document repertoireDocument = e.Item as Home.Editors.RepertoireEditor.Document;
                if (repertoireDocument == null)
                {
                    return;
                }
                // Handlers are added with +=, so each added document contributes its own pair and
                // none replaces another.
                RepertoireValidator validator = repertoireDocument.As<RepertoireValidator>();
                validator.m_onValidationStarted += ValidationBeginning;
                validator.m_onValidationEnded += ValidationEnded;
            }
        }

        private void DocumentRemoved(object sender, ItemRemovedEventArgs<IDocument> e)
        {
            // Clears the whole panel whichever document was removed, because results are not
            // tracked per document here.
            m_validationOutputControl.Results.Clear();
            m_validationOutputControl.Invalidate();
        }

        private void ValidationBeginning()
        {
            // Clearing at the start of a run keeps results from the previous run from showing
            // while the new one is in progress.
            m_validationOutputControl.Results.Clear();
            m_validationOutputControl.Invalidate();
        }

        private void ActiveContextChanged(object sender, System.EventArgs e)
        {
            if (m_contextRegistry.ActiveContext is EditingContext)
            {
                // Only an EditingContext replaces the cached validation context, and the as-cast
                // stores null if it does not implement IValidationContextExtended; activating any
                // other kind of context leaves the previous one in place.
                m_validationContext = m_contextRegistry.ActiveContext as IValidationContextExtended;
            }

            if (m_contextRegistry.ActiveContext is ISelectionContext)
            {
                // Like the validation context, the selection context keeps its last value when the
                // new active context is not an ISelectionContext.
                m_selectionContext = m_contextRegistry.GetActiveContext<ISelectionContext>();
            }
        }

        private void ValidationEnded(PluginResultsSet results)
        {
            // Get the active document
            Document repertoireDocument = m_documentRegistry.ActiveDocument as Document;
            // The panel reflects the active document's validator, so the results shown are not
            // necessarily those of the document whose run just ended.
            if (repertoireDocument == null)
            {
                return;
            }

            // Get the validator
            RepertoireValidator validator = repertoireDocument.As<RepertoireValidator>();
            if (validator != null)
            {
                // Refresh the control
                Refresh(validator);
            }
        }

        /// <summary>
        /// When a result message is clicked on set the corresponding script to be active
        /// </summary>
        /// <param name="message">The PluginMessage that has been clicked on</param>
        public void PluginMessageSelected(PluginMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Focus on the relevant circuit or module
            Circuit circuit = message.GetTag<Circuit>();
            // A SubCircuit tag overrides the Circuit tag; it is adapted to its Circuit so both
            // cases share the focusing code below.
            SubCircuit sc = message.GetTag<SubCircuit>();
            if (sc != null)
            {
                circuit = sc.As<Circuit>();
            }

            if (circuit != null)
            {
                ViewingContext vc = circuit.DomNode.Cast<ViewingContext>();
                if (vc != null)
                {
                    // Open and focus on the relevant tab
                    if (vc.Control != null && !vc.Control.IsDisposed)
                    {
                        m_controlHostService.Show(vc.Control);
                        m_contextRegistry.ActiveContext = vc;
                    }
                    else
                    {
                        // Reopen the circuit - this may be a sub circuit, so we need to create a circuit editor and initialize its control
                        Document document = m_documentRegistry.GetActiveDocument<Document>();
                        ViewingContext documentViewingContext = document.DomNode.Cast<ViewingContext>();
                        GraphAdapter<Module, Connection, ICircuitPin> adapter = documentViewingContext.Control.As<GraphAdapter<Module, Connection, ICircuitPin>>();
                        CircuitRenderer<Module, Connection, ICircuitPin> renderer = adapter.Renderer as CircuitRenderer<Module, Connection, ICircuitPin>;

                        // Create new info and control
                        ControlInfo info = CircuitEditorControl.CreateControlInfo(circuit, document, StandardControlGroup.Document);
                        // Builds a fresh circuit editor for the circuit's DomNode from the same
                        // theme, services, menu providers and schema the constructor received.
                        AdaptableControl editor = CircuitEditorControl.Create(circuit.DomNode, m_diagramTheme, m_statusService, renderer, m_controlHostService, m_contextRegistry, m_documentRegistry, m_commandService, m_contextMenuCommandProviders, m_schemaLoader, info);

                        // Focus on the newly created control
                        m_contextRegistry.ActiveContext = vc;
                        // Registered with this as the client, so closing it goes through Close
                        // above and is always allowed.
                        m_controlHostService.RegisterControl(vc.Control, info, this);
                        m_controlHostService.Show(editor);
                    }
                }
            }

            // Highlight the relevant module
            Module module = message.GetTag<Module>();
            // The selection is replaced with a one-item list; with no cached selection context,
            // nothing is highlighted even if the circuit was focused.
            if (module != null && m_selectionContext != null)
            {
                List<Module> moduleList = new List<Module>();
                moduleList.Add(module);
                m_selectionContext.Selection = moduleList.AsIEnumerable<object>();
            }
        }

        private ControlInfo m_controlInfo;
        private PluginResultControl m_validationOutputControl;

        private DiagramTheme m_diagramTheme;
        private SchemaLoader m_schemaLoader;

        private IControlHostService m_controlHostService;
        private IContextRegistry m_contextRegistry;
        private IDocumentRegistry m_documentRegistry;
        private ICommandService m_commandService;
        /// <summary>
        /// Set only in ActiveContextChanged; read by PluginMessageSelected for highlighting.
        /// </summary>
        private ISelectionContext m_selectionContext;

        /// <summary>
        /// Set only in ActiveContextChanged; the filter handlers write to it only when it is
        /// non-null.
        /// </summary>
        private IValidationContextExtended m_validationContext;
    }
}
