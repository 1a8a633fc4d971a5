/*
 * Builds and manages the editing canvases for circuits and their sub-circuits. Create stores the
 * services it is given in static fields, then assembles an AdaptableControl from a stack of
 * adapters and hooks up double-click, focus and hover handlers. Those handlers rely on the stored
 * fields. Double-clicking a sub-circuit instance, or the root of the active sub-circuit, goes
 * through DisplaySubCircuit, which calls CreateControlInfo and Create again and registers the new
 * control with the host. Because the state is static and shared, Create must run before any
 * handler, DisplaySubCircuit or HideSubCircuit can work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel.Composition;
using System.Drawing;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Validation;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// Adapts Circuit to AdaptableControl
    /// </summary>
    public static class CircuitEditorControl
    {
        #region ControlInfo

        /// <summary>
        /// Creates a default ControlInfo for the Circuit
        /// </summary>
        /// <param name="circuit">Circuit to create from</param>
        /// <param name="document">The circuit document</param>
        /// <param name="group">The standard control group</param>
        /// <returns>ControlInfo for the new Circuit</returns>
        public static ControlInfo CreateControlInfo(Circuit circuit, Document document, StandardControlGroup group)
        {
            // The default tab name is the document's file name without folder or extension; for
            // example "C:\work\song.xml" gives "song".
            string tabName = Path.GetFileNameWithoutExtension(document.Uri.LocalPath);
            // A sub-circuit that has a Root uses the root's name instead. A null circuit, or one
            // without a root, keeps the file name.
            if (circuit != null && circuit.Is<SubCircuit>() && circuit.As<SubCircuit>().Root != null)
            {
                SubCircuit subCircuit = circuit.As<SubCircuit>();
                tabName = subCircuit.Root.Name;
            }
            // make tab name a unique name if there are multiple documents sharing the same name
            tabName = m_uniqueNamer.Name(tabName);

            // The full local path becomes the control's descriptive info, while tabName stays the
            // short, de-duplicated label.
            string info = document.Uri.LocalPath;

            return new ControlInfo(tabName, info, group);
        }

        #endregion

        #region Control Creation

        /// <summary>
        /// Creates a new AdaptableControl as an adapter for a Circuit</summary>
        /// <param name="circuitNode">Circuit to adapt</param>
        /// <param name="theme">DiagramTheme</param>
        /// <param name="statusService">IStatusService</param>
        /// <param name="renderer">CircuitRenderer</param>
        /// <param name="documentRegistry">IDocumentRegistry</param>
        /// <param name="commandService">ICommandService</param>
        /// <param name="menuProviders">Context menu command providers</param>
        /// <param name="schemaLoader">SchemaLoader</param>
        /// <param name="controlInfo">Information about the control for use when saving the document</param>
        /// <returns>AdaptableControl for the new Circuit</returns>
        public static AdaptableControl Create(
            DomNode circuitNode,
            DiagramTheme theme,
            IStatusService statusService,
            CircuitRenderer<Module, Connection, ICircuitPin> renderer,
            IControlHostService controlHostService,
            IContextRegistry contextRegistry,
            IDocumentRegistry documentRegistry,
            ICommandService commandService,
            IEnumerable<Lazy<IContextMenuCommandProvider>> menuProviders,
            SchemaLoader schemaLoader,
            ControlInfo controlInfo)
        {
            // The services are kept in static fields so the static event handlers and
            // DisplaySubCircuit can build more controls later. Each call overwrites whatever an
            // earlier call stored, and every control made here shares these values.
            m_diagramTheme = theme;
            m_statusService = statusService;
            m_renderer = renderer;
            m_controlHostService = controlHostService;
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;
            m_commandService = commandService;
            m_menuProvider = menuProviders;
            m_schemaLoader = schemaLoader;
            Circuit circuit = circuitNode.As<Circuit>();

            // container for circuit graph and inspection graph view
            AdaptableControl control = new AdaptableControl();
            // Layout is held off while the properties and adapters are applied and is resumed once
            // all of them are attached.
            control.SuspendLayout();
            control.BackColor = SystemColors.ControlLight;
            control.AllowDrop = true;

            // Need to "synchronize" the domnodes first to get their adapters
            foreach (Module module in circuit.Modules)
                module.Synchronize();

            // Need to "synchronize" the domnodes first to get their adapters
            foreach (Annotation annotation in circuit.Annotations)
                annotation.Synchronize();

            // This single transform adapter is passed to the scrollbar, auto-translate, viewing,
            // mouse and graph adapters, so they all share one pan and zoom state. Zoom stays
            // uniform and is clamped between a quarter and four times.
            TransformAdapter transformAdapter = new TransformAdapter();
            transformAdapter.UniformScale = true;
            transformAdapter.MinScale = new PointF(0.25f, 0.25f);
            transformAdapter.MaxScale = new PointF(4f, 4f);

            ViewingAdapter viewingAdapter = new ViewingAdapter(transformAdapter);
            CanvasAdapter canvasAdapter = new CanvasAdapter();

            // Hover events open and close the preview window for custom sub-circuit instances.
            HoverAdapter hoverAdapter = new HoverAdapter();
            hoverAdapter.HoverStarted += control_HoverStarted;
            hoverAdapter.HoverStopped += control_HoverStopped;

            // The validation graphic adapter is held in a variable because the node and edge edit
            // adapters must be given this same instance.
            var graphicAdapter = new ValidationGraphicAdapter<Module, Connection, ICircuitPin>(m_renderer, transformAdapter);

            // adapt() claims ownership of adapters, and sets their control
            control.Adapt(
                hoverAdapter,
                new ScrollbarAdapter(transformAdapter, canvasAdapter),
                new AutoTranslateAdapter(transformAdapter),
                new RectangleDragSelector(),
                transformAdapter,
                viewingAdapter,
                canvasAdapter,
                new MouseTransformManipulator(transformAdapter),
                new MouseWheelManipulator(transformAdapter),
                new GridAdapter(),
                new AnnotationAdapter(m_diagramTheme),
                new GraphAdapter<Module, Connection, ICircuitPin>(m_renderer, transformAdapter),
                graphicAdapter,
                new GraphNodeEditAdapter<Module, Connection, ICircuitPin>(m_renderer, graphicAdapter, transformAdapter), // must be after graph adapter
                new GraphEdgeEditAdapter<Module, Connection, ICircuitPin>(m_renderer, graphicAdapter, transformAdapter), // must be after graph adapter
                new LabelEditAdapter(m_diagramTheme), // must be after annotation adapter
                new SelectionAdapter(), // must be after annotation adapter
                new DragDropAdapter(m_statusService),
                new ContextMenuAdapter(m_commandService, m_menuProvider));

            control.ResumeLayout();

            // Both handlers are static and reach the registries through the fields set above.
            control.DoubleClick += control_DoubleClick;
            control.GotFocus += control_GotFocus;

            // make sure the Control has a custom-resource binding context 
            EditingContext context = circuitNode.Cast<EditingContext>();
            context.SchemaLoader = m_schemaLoader;
            control.Context = context;

            // make sure the Control has a viewing context 
            ViewingContext viewctx = circuitNode.Cast<ViewingContext>();
            // Recording the control on the circuit's viewing context is what lets
            // DisplaySubCircuit and HideSubCircuit later find the control from the circuit alone.
            viewctx.Control = control;

            //make sure dom node extensions are initialized
            circuitNode.InitializeExtensions();

            return control;
        }

        #endregion

        #region Event Handler

        static void control_GotFocus(object sender, EventArgs e)
        {
            // Only controls built by Create subscribe to this handler, so the sender is an
            // AdaptableControl.
            AdaptableControl control = (AdaptableControl)sender;
            EditingContext context = control.Context as EditingContext;

            // set the active context to our context
            m_contextRegistry.ActiveContext = context;

            // The circuit's DOM node is traced up to its enclosing circuit document. When none is
            // found, the active document is left unchanged.
            Document doc = FindParentCircuitDocument(context.Circuit.DomNode);
            if (doc != null)
                m_documentRegistry.ActiveDocument = doc;
        }

        public static Document FindParentCircuitDocument(DomNode node)
        {
            Document currentCircuitDoc = null;
            // Every node in the lineage is checked, and a later match overwrites an earlier one.
            // So the match met last in Lineage order wins, and the result is null if no node has
            // the circuit document type.
            foreach (DomNode domnode in node.Lineage)
            {
                if (domnode.Type == Schema.circuitDocumentType.Type)
                    currentCircuitDoc = domnode.As<Document>();
            }
            return currentCircuitDoc;
        }

        /// <summary>
        /// Builds a label such as "song : Verse" from the file name "song" and a sub-circuit whose
        /// root is named "Verse". Any other circuit gets the file name unchanged.
        /// </summary>
        public static string NameSubCircuitTab(string filename, Circuit circuit)
        {
            string className = filename;
            if (circuit.Is<SubCircuit>() && circuit.As<SubCircuit>().Root != null)
            {
                className += " : ";
                className += circuit.As<SubCircuit>().Root.Name;
            }
            return className;
        } 

        private static void control_HoverStarted(object sender, HoverEventArgs<object, object> e)
        {
            // Only custom sub-circuit instances get a preview. Hovering anything else returns
            // early and leaves m_hoverForm untouched.
            CustomSubCircuitInstance instance = e.Object.As<CustomSubCircuitInstance>();
            if (instance == null)
                return;

            // The preview is placed at the current screen mouse position and stored so
            // HoverStopped can close it.
            m_hoverForm = HoverPreview.GetHoverForm(instance.SubCircuit, Control.MousePosition, m_renderer);
        }

        private static void control_HoverStopped(object sender, EventArgs e)
        {
            // Shut the hover form if already displayed.
            if (m_hoverForm != null)
            {
                // The form is closed and then its resources are released.
                m_hoverForm.Close();
                m_hoverForm.Dispose();
            }
        }

        /// <summary>
        /// Matches by reference against every control the host knows, returning that control's
        /// ControlInfo, or null when the host has none for it.
        /// </summary>
        private static ControlInfo GetControlInfo(Control control)
        {
            foreach (ControlInfo info in m_controlHostService.Controls)
            {
                if (control == info.Control)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// Every registered control is scanned, and the result is true if any of them is this exact
        /// instance. A control that was never registered, or was already unregistered, counts as
        /// not displayed.
        /// </summary>
        private static bool ControlDisplayed(Control control)
        {
            bool displayed = false;
            foreach (ControlInfo info in m_controlHostService.Controls)
            {
                if (control == info.Control)
                    displayed = true;
            }
            return displayed;
        }

        /// <summary>
        /// Acts only when the circuit's control is currently registered: it unregisters the
        /// control, clears it from the viewing context and drops the context from the registry.
        /// After that, the next DisplaySubCircuit call builds a fresh control.
        /// </summary>
        public static void HideSubCircuit(Circuit circuit)
        {
            ViewingContext viewctx = circuit.Cast<ViewingContext>();
            if (viewctx.Control != null && ControlDisplayed(viewctx.Control))
            {
                m_controlHostService.UnregisterControl(viewctx.Control);
                viewctx.Control = null;
                m_contextRegistry.RemoveContext(viewctx);
                return;
            }
        }

        /// <summary>
        /// A circuit whose control is still registered is simply brought forward. Otherwise a new
        /// control and ControlInfo are built and registered.
        /// </summary>
        private static void DisplaySubCircuit(Circuit circuit)
        {
            ViewingContext viewctx = circuit.Cast<ViewingContext>();
            if (viewctx.Control != null && ControlDisplayed(viewctx.Control))
            {
                m_controlHostService.Show(viewctx.Control);
                return;
            }

            // The new tab is named from, and attached to, the currently active document; that
            // document's ControlInfo is then replaced by the new one.
            Document doc = m_documentRegistry.GetActiveDocument<Document>();

            // Create the ControlInfo to associate with the new control
            ControlInfo ctrlInfo = CreateControlInfo(circuit, doc, StandardControlGroup.CenterHybrid);
            AdaptableControl circuitControl =
                Create(circuit.DomNode,
                    m_diagramTheme,
                    m_statusService,
                    m_renderer,
                    m_controlHostService,
                    m_contextRegistry,
                    m_documentRegistry,
                    m_commandService,
                    m_menuProvider,
                    m_schemaLoader,
                    ctrlInfo);

            doc.ControlInfo = ctrlInfo;

            viewctx.Control = circuitControl;
            EditingContext context = circuit.DomNode.Cast<EditingContext>();
            circuitControl.Context = context;
            context.SchemaLoader = m_schemaLoader;

            // The host client is obtained through the control's adapters and handed to the host
            // together with the control and its info.
            IControlHostClient hostClient = circuitControl.As<IControlHostClient>(); 
            m_controlHostService.RegisterControl(viewctx.Control, ctrlInfo, hostClient);
        }

        private static void control_DoubleClick(object sender, EventArgs e)
        {
            AdaptableControl control = (AdaptableControl)sender;
            // The screen mouse position is converted to client coordinates, because Pick works in
            // control space.
            Point pt = control.PointToClient(Control.MousePosition);
            var adapter = control.As<GraphAdapter<Module, Connection, ICircuitPin>>();
            var hitRecord = adapter.Pick(pt);

            // The picked node is tested in two ways: as a custom sub-circuit instance, and as a
            // module type.
            CustomSubCircuitInstance subCircuitInstance = hitRecord.Node.As<CustomSubCircuitInstance>();
            ModuleType subCircuitType = hitRecord.Node.As<ModuleType>();

            // The instance case wins: it opens the sub-circuit that the instance refers to.
            if (subCircuitInstance != null)
            {
                DisplaySubCircuit(subCircuitInstance.SubCircuit);
                return;
            }
            else if (subCircuitType != null)
            {
                // The type case acts only when the active editing context is a sub-circuit whose
                // Root is this exact type, that is, when the root is double-clicked in its own
                // canvas. It then goes up to the circuit that holds the sub-circuit's facade.
                EditingContext editingContext = m_contextRegistry.GetActiveContext<EditingContext>();
                if (editingContext != null && editingContext.Circuit != null && editingContext.Circuit.Is<SubCircuit>())
                {
                    SubCircuit activeSubCircuit = editingContext.Circuit.As<SubCircuit>();
                    if (activeSubCircuit.Root != null && activeSubCircuit.Root == subCircuitType)
                    {
                        // Without a facade there is no containing circuit to go to.
                        if (activeSubCircuit.Facade == null)
                            return;
                        // The facade's parent node is opened only when it adapts to Circuit.
                        DomNode circuitNode = activeSubCircuit.Facade.DomNode.Parent;
                        if (circuitNode != null && circuitNode.Is<Circuit>())
                            DisplaySubCircuit(circuitNode.As<Circuit>());
                    }
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// This is the latest preview from HoverStarted, closed by HoverStopped.
        /// </summary>
        static private HoverBase m_hoverForm;

        /// <summary>
        /// Set by each Create call and read by the handlers and by DisplaySubCircuit.
        /// </summary>
        static DiagramTheme m_diagramTheme;
        static IStatusService m_statusService;
        static CircuitRenderer<Module, Connection, ICircuitPin> m_renderer;
        static IControlHostService m_controlHostService;
        static IContextRegistry m_contextRegistry;
        static IDocumentRegistry m_documentRegistry;
        static ICommandService m_commandService;
        static IEnumerable<Lazy<IContextMenuCommandProvider>> m_menuProvider;
        static SchemaLoader m_schemaLoader;

        /// <summary>
        /// A single namer is shared by every CreateControlInfo call, so two documents both named
        /// "song" still get distinct tab names for the life of the process.
        /// </summary>
        private static UniqueNamer m_uniqueNamer = new UniqueNamer();

        #endregion
    }
}
