/*
 * Hosts the breadcrumb trail in the top control group and turns its events into actions: hovering
 * shows a circuit preview, leaving closes it, and clicking opens or brings forward that circuit's
 * editor. It is created by composition and wired in Initialize. There it subscribes to document
 * and context registry events and registers the trail control with this object as host client.
 * Document activation, addition, removal and validation filter changes are forwarded to the trail
 * as Bind, RefreshTrail or removal calls. Binding happens only for a document whose control
 * description equals its local file path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Validation;

namespace Home.Editors.RepertoireEditor.Navigation
{
    /// <summary>
    /// Docked control allowing user to navigate through each opened circuit
    /// </summary>
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
    public class BreadcrumbNavigation : IDisposable, 
        IControlHostClient,
        IInitializable
    {
        /// <summary>
        /// Only stores services and builds the trail control with its event handlers; nothing is
        /// registered with the host until Initialize.
        /// </summary>
        [ImportingConstructor]
        public BreadcrumbNavigation(
            ICommandService commandService,
            IControlHostService controlHostService,
            IContextRegistry contextRegistry,
            IDocumentRegistry documentRegistry,
            DiagramTheme diagramTheme,
            RepertoireValidator validator,
            SchemaLoader schemaLoader)
        {
            m_commandService = commandService;
            m_controlHostService = controlHostService;
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;
            m_diagramTheme = diagramTheme;
            m_schemaLoader = schemaLoader;

            m_controlInfo = new ControlInfo(
                Localizer.Localize("Breadcrumb Navigation"),
                Localizer.Localize("Allows for navigation of circuits"),
                StandardControlGroup.Top);

            m_trailTabControl = new BreadcrumbTrailTabControl();
            m_trailTabControl.m_breadcrumbSelected += BreadcrumbSelected;
            m_trailTabControl.m_breadcrumbHover += BreadcrumbHover;
            m_trailTabControl.m_breadcrumbHoverLeave += BreadcrumbHoverLeave;
        }

        /// <summary>
        /// Closes and disposes the current preview form, if any; the circuit argument is not used.
        /// </summary>
        private void BreadcrumbHoverLeave(Circuit circuit)
        {
            if (m_hoverForm != null)
            {
                m_hoverForm.Close();
                m_hoverForm.Dispose();
            }
        }

        /// <summary>
        /// The preview is drawn with the renderer of the active document's viewing control, not
        /// with one tied to the hovered circuit. The form is kept in m_hoverForm so the leave
        /// handler can close it.
        /// </summary>
        private void BreadcrumbHover(Circuit circuit, Point position)
        {
            if (circuit == null)
                return;

            Document document = m_documentRegistry.GetActiveDocument<Document>();
            ViewingContext vc = document.DomNode.Cast<ViewingContext>();

            if (vc != null)
            {
                GraphAdapter<Module, 
                    Connection, 
                    ICircuitPin> control_adapter = vc.Control.As<GraphAdapter<Module, Connection, ICircuitPin>>();

                CircuitRenderer<Module, 
                    Connection, 
                    ICircuitPin> renderer = control_adapter.Renderer as CircuitRenderer<Module, Connection, ICircuitPin>;

                m_hoverForm = HoverPreview.GetHoverForm(circuit, position, renderer);
            }
        }

        /// <summary>
        /// Reuses the circuit's existing editor control when it is still alive. Otherwise a new
        /// circuit editor control is built with the active document's renderer and the injected
        /// services. It is registered with this object as host client, so Close below decides
        /// whether it may be closed, and then shown.
        /// </summary>
        private void BreadcrumbSelected(BreadcrumbControl sender, Circuit circuit)
        {
            ViewingContext vc = circuit.DomNode.Cast<ViewingContext>();

            if (vc != null)
            {
                if (vc.Control != null && !vc.Control.IsDisposed)
                    m_controlHostService.Show(vc.Control);
                else
                {
                    Document document = m_documentRegistry.GetActiveDocument<Document>();
                    ViewingContext parentVC = document.DomNode.Cast<ViewingContext>();

                    GraphAdapter<Module, 
                        Connection, 
                        ICircuitPin> control_adapter = parentVC.Control.As<GraphAdapter<Module, Connection, ICircuitPin>>();

                    CircuitRenderer<Module, 
                        Connection, 
                        ICircuitPin> renderer = control_adapter.Renderer as CircuitRenderer<Module, Connection, ICircuitPin>;

                    ControlInfo controlInfo = CircuitEditorControl.CreateControlInfo(circuit, document, StandardControlGroup.Center);

                    var ct = CircuitEditorControl.Create(
                        circuit.DomNode, m_diagramTheme, m_statusService, renderer, m_controlHostService, m_contextRegistry,
                        m_documentRegistry, m_commandService, m_contextMenuCommandProviders, m_schemaLoader, controlInfo);

                    m_controlHostService.RegisterControl(ct, controlInfo, this);
                    m_controlHostService.Show(ct);
                }
            }
        }

        #region IInitializable Members

        /// <summary>
        /// Subscribes to registry events before registering the trail control, so the trail can be
        /// bound as documents and contexts change.
        /// </summary>
        void IInitializable.Initialize()
        {
            m_documentRegistry.ActiveDocumentChanged += m_documentRegistry_ActiveDocumentChanged;
            m_documentRegistry.DocumentAdded += m_documentRegistry_DocumentAdded;
            m_documentRegistry.DocumentRemoved += m_documentRegistry_DocumentRemoved;

            m_contextRegistry.ActiveContextChanged += contextRegistry_ActiveContextChanged;

            m_controlHostService.RegisterControl(m_trailTabControl, m_controlInfo, this);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes only the trail control; registry subscriptions and any open preview form are
        /// left as they are.
        /// </summary>
        public void Dispose()
        {
            m_trailTabControl.Dispose();
        }

        #endregion

        #region IControlHostClient Members
        //-----------------------------------------------------------------------------+
        //   IControlHostClient interface                                              |
        //-----------------------------------------------------------------------------+
        void IControlHostClient.Activate(Control control)
        {
            //Do Nothing
        }

        void IControlHostClient.Deactivate(Control control)
        {
            //Do Nothing
        }

        /// <summary>
        /// Returning true lets the host close any control registered by this client, both the trail
        /// and the circuit editors opened from it.
        /// </summary>
        bool IControlHostClient.Close(Control control)
        {
            return true;
        }

        /// <summary>
        /// Acts only when the new active context is an EditingContext and an active Document with
        /// ControlInfo exists. It subscribes to the context's validation filter changes so the
        /// trail is refreshed when the filter changes. It then binds the trail when the description
        /// matches the local path.
        /// </summary>
        private void contextRegistry_ActiveContextChanged(object sender, EventArgs e)
        {
            if (m_contextRegistry.ActiveContext is EditingContext)
            {
                EditingContext context  = m_contextRegistry.GetActiveContext<EditingContext>();
                Document parentDocument = m_documentRegistry.ActiveDocument as Document;

                if (m_documentRegistry.ActiveDocument == null || context == null)
                    return;

                if (parentDocument == null || parentDocument.ControlInfo == null)
                    return;

                context.ValidationFilterChanged += ValidationFilterChanged;

                // Binding is limited to a document whose control description equals its local file
                // path; other documents leave the trail as it is.
                if (parentDocument.ControlInfo.Description == parentDocument.Uri.LocalPath)
                    m_trailTabControl.Bind(parentDocument, context);
            }
        }

        /// <summary>
        /// Reuses the active document's existing trail and refreshes its images rather than
        /// rebinding.
        /// </summary>
        private void ValidationFilterChanged(object sender, EventArgs e)
        {
            EditingContext context = m_contextRegistry.GetActiveContext<EditingContext>();

            if (context == null)
                return;

            Document document = m_documentRegistry.ActiveDocument as Document;

            if (document == null || document.ControlInfo == null)
                return;

            if (document.ControlInfo.Description == document.Uri.LocalPath)
                m_trailTabControl.RefreshTrail(document);
        }

        private void m_documentRegistry_ActiveDocumentChanged(object sender, EventArgs e)
        {
            // Refreshes before the checks below, so the trail updates even when no editing context
            // is active; the argument is null for a non-Document.
            m_trailTabControl.RefreshTrail(m_documentRegistry.ActiveDocument as Document);

            EditingContext context = m_contextRegistry.GetActiveContext<EditingContext>();

            if (context == null)
                return;

            Document parentDocument = m_documentRegistry.ActiveDocument as Document;

            if (parentDocument == null || parentDocument.ControlInfo == null)
                return;

            if (parentDocument.ControlInfo.Description == parentDocument.Uri.LocalPath)
                m_trailTabControl.Bind(parentDocument, context);
        }

        /// <summary>
        /// Removes the trail for a closed document; a non-Document item arrives here as null.
        /// </summary>
        private void m_documentRegistry_DocumentRemoved(object sender, ItemRemovedEventArgs<IDocument> e)
        {
            m_trailTabControl.RemoveBreadcrumbTrailControl(e.Item as Document);
        }

        /// <summary>
        /// Binds the trail for a newly added document using the currently active editing context;
        /// no binding happens while no editing context is active.
        /// </summary>
        private void m_documentRegistry_DocumentAdded(object sender, ItemInsertedEventArgs<IDocument> e)
        {
            EditingContext context = m_contextRegistry.GetActiveContext<EditingContext>();

            if(e.Item == null || context == null)
                return;

            Document parentDocument = e.Item as Document;

            if (parentDocument == null)
                return;

            if (parentDocument.ControlInfo.Description == parentDocument.Uri.LocalPath)
                m_trailTabControl.Bind(parentDocument, context);
        }
        #endregion

        private IControlHostService         m_controlHostService    = null;
        private IContextRegistry            m_contextRegistry       = null;
        private IDocumentRegistry           m_documentRegistry      = null;
        private ICommandService             m_commandService        = null;
        private HoverBase                   m_hoverForm             = null;
        private DiagramTheme                m_diagramTheme          = null;
        private BreadcrumbTrailTabControl   m_trailTabControl       = null;
        private ControlInfo                 m_controlInfo           = null;
        private SchemaLoader                m_schemaLoader          = null;

        /// <summary>
        /// AllowDefault leaves this null when no status service is exported; it is passed unchanged
        /// to the circuit editors created on selection.
        /// </summary>
        [Import(AllowDefault = true)]
        private IStatusService m_statusService = null;

        /// <summary>
        /// Passed to each circuit editor created in BreadcrumbSelected so that editor's context
        /// menus can be filled.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IContextMenuCommandProvider>> m_contextMenuCommandProviders = null;

        [Import(AllowDefault = true)]
        private ISettingsService m_settingsService = null;
    }
}
