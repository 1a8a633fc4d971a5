/*
 * Handles .repertoire_circuit documents for the application. MEF creates one shared instance and
 * passes its services to the constructor. Open reads the file, or starts a new circuit, and wires
 * up the document. It then calls Show, which creates or raises the canvas, and registers the
 * document. Every canvas is registered with this class as host client, so tab activation and tab
 * closing come back through Activate and Close(Control). Closing a document removes the canvases
 * of every node in its tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// The document client of .repertoire_circuit files: opens them through the schema, shows the
    /// root circuit on a canvas tab (CircuitEditorControl), saves and closes them.
    /// </summary>
    [Export(typeof(IDocumentClient))]
    [Export(typeof(Editor))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Editor : IDocumentClient, IControlHostClient, IInitializable
    {
        [ImportingConstructor]
        public Editor(
            IControlHostService controlHostService,
            ICommandService commandService,
            IContextRegistry contextRegistry,
            IDocumentRegistry documentRegistry,
            SchemaLoader schemaLoader,
            DiagramTheme diagramTheme)
        {
            m_controlHostService = controlHostService;
            m_commandService = commandService;
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;
            m_schemaLoader = schemaLoader;
            m_diagramTheme = diagramTheme;
            // One renderer, built from the theme, is shared by every canvas this editor creates.
            m_renderer = new CircuitRenderer<Module, Connection, ICircuitPin>(diagramTheme);
        }

        /// <summary>
        /// AllowDefault leaves this null when no status service exists; it is passed to each canvas
        /// as it is.
        /// </summary>
        [Import(AllowDefault = true)]
        private IStatusService m_statusService = null;

        /// <summary>
        /// MEF sets imported fields after the constructor runs, so this field is null inside the
        /// constructor and filled by the time Show uses it.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IContextMenuCommandProvider>> m_contextMenuCommandProviders = null;

        /// <summary>
        /// The clipboard format of copied circuit nodes.
        /// </summary>
        public static readonly string CircuitFormat = "Home.Editors.RepertoireEditor.Circuit";

        public static DocumentClientInfo EditorInfo = new DocumentClientInfo("Repertoire Circuit", ".repertoire_circuit", null, null);

        void IInitializable.Initialize()
        {
        }

        #region IDocumentClient Members

        public DocumentClientInfo Info
        {
            get { return EditorInfo; }
        }

        public bool CanOpen(Uri uri)
        {
            return EditorInfo.IsCompatibleUri(uri);
        }

        /// <summary>
        /// Reads the file when it exists, otherwise starts an empty circuit document at that path.
        /// </summary>
        public IDocument Open(Uri uri)
        {
            DomNode node;
            string filePath = uri.LocalPath;
            // A path with no file behind it gets a new empty document rooted at the circuit root
            // element. Nothing is written until Save is called.
            if (File.Exists(filePath))
            {
                DomXmlReader reader = new DomXmlReader(m_schemaLoader);
                node = reader.Read(filePath);
            }
            else
            {
                node = new DomNode(Schema.circuitDocumentType.Type, Schema.circuitRootElement);
            }

            // The document keeps its tab's name up to date from the moment its Uri is set.
            Document document = node.As<Document>();
            document.ControlInfo = new ControlInfo(Path.GetFileName(filePath), filePath, StandardControlGroup.CenterHybrid);
            document.Uri = uri;
            // Running the DOM extensions lets adapters such as EditingContext hook the node's
            // events before the document signs up for its own.
            node.InitializeExtensions();
            document.SignUpToEvents();
            // Cleared last, so nothing done while loading marks the document as changed.
            document.Dirty = false;

            Show(document);
            m_documentRegistry.Add(document);
            return document;
        }

        public void Show(IDocument document)
        {
            Document circuitDocument = (Document)document;
            ViewingContext viewingContext = circuitDocument.Cast<ViewingContext>();
            // A document whose canvas already exists has that canvas brought forward, not a second
            // one built.
            if (viewingContext.Control != null)
            {
                m_controlHostService.Show(viewingContext.Control);
                return;
            }

            // The document's ControlInfo is replaced by the one made for its canvas.
            ControlInfo controlInfo = CircuitEditorControl.CreateControlInfo(circuitDocument.Cast<Circuit>(), circuitDocument, StandardControlGroup.CenterHybrid);
            AdaptableControl control = CircuitEditorControl.Create(circuitDocument.DomNode, m_diagramTheme, m_statusService, m_renderer,
                m_controlHostService, m_contextRegistry, m_documentRegistry, m_commandService, m_contextMenuCommandProviders, m_schemaLoader, controlInfo);
            circuitDocument.ControlInfo = controlInfo;
            // Registering with this class as host client routes the tab's Activate and Close calls
            // back here.
            m_controlHostService.RegisterControl(control, controlInfo, this);
        }

        public void Save(IDocument document, Uri uri)
        {
            Document circuitDocument = (Document)document;
            DomXmlWriter writer = new DomXmlWriter(m_schemaLoader.TypeCollection);
            // Writes the whole DOM tree to the new path, typed by the loaded schema.
            writer.Write(circuitDocument.DomNode, uri.LocalPath);
            // Setting the Uri after writing lets Save As move the document to the new path, which
            // in turn updates its tab.
            circuitDocument.Uri = uri;
            circuitDocument.Dirty = false;
        }

        /// <summary>
        /// Removes the canvas tabs of the document and its sub-circuits, and the document.
        /// </summary>
        public void Close(IDocument document)
        {
            Document circuitDocument = (Document)document;
            // Walks every node, so the tabs of open sub-circuits close along with the document's
            // own tab.
            foreach (DomNode node in circuitDocument.DomNode.Subtree)
            {
                ViewingContext viewingContext = node.As<ViewingContext>();
                if (viewingContext != null && viewingContext.Control != null)
                {
                    m_controlHostService.UnregisterControl(viewingContext.Control);
                    m_contextRegistry.RemoveContext(node.As<EditingContext>());
                    // Clearing the control means a later Show builds a new canvas.
                    viewingContext.Control = null;
                }
            }
            m_documentRegistry.Remove(document);
        }

        #endregion

        #region IControlHostClient Members

        public void Activate(Control control)
        {
            AdaptableControl adaptableControl = control as AdaptableControl;
            // Tabs that have no context are ignored. Otherwise the tab's context becomes active,
            // and so does its document, when one can be found.
            if (adaptableControl != null && adaptableControl.Context != null)
            {
                m_contextRegistry.ActiveContext = adaptableControl.Context;
                Document document = CircuitEditorControl.FindParentCircuitDocument(adaptableControl.Context.As<DomNode>());
                if (document != null)
                {
                    m_documentRegistry.ActiveDocument = document;
                }
            }
        }

        public void Deactivate(Control control)
        {
        }

        /// <summary>
        /// Closing the document's own tab closes the document; a sub-circuit tab is only hidden.
        /// </summary>
        public bool Close(Control control)
        {
            AdaptableControl adaptableControl = control as AdaptableControl;
            if (adaptableControl == null || adaptableControl.Context == null)
            {
                // Controls this editor does not recognise are allowed to close.
                return true;
            }
            DomNode node = adaptableControl.Context.As<DomNode>();
            Document document = node.As<Document>();
            if (document != null)
            {
                Close(document);
            }
            else
            {
                CircuitEditorControl.HideSubCircuit(node.As<Circuit>());
            }
            // Always agrees to close, whether the document was closed or a sub-circuit was only
            // hidden.
            return true;
        }

        #endregion

        private readonly IControlHostService m_controlHostService;
        private readonly ICommandService m_commandService;
        private readonly IContextRegistry m_contextRegistry;
        private readonly IDocumentRegistry m_documentRegistry;
        private readonly SchemaLoader m_schemaLoader;
        private readonly DiagramTheme m_diagramTheme;
        private readonly CircuitRenderer<Module, Connection, ICircuitPin> m_renderer;
    }
}
