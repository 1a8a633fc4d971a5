/*
 * Shows the chain of nested sub-circuits as a horizontal strip of breadcrumb controls, from the
 * document's outermost circuit down to the circuit being edited. Bind clears the strip and walks
 * upward from the context's circuit through TraverseLineage, which builds a map from module to
 * circuit. It then adds one BreadcrumbControl per entry, outermost first, puts separators between
 * them and selects only the last one. Selection and hover events from each breadcrumb are
 * re-raised unchanged through this control's own events, so a parent needs to subscribe only here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Drawing;

using Belravel.Atf;
using Belravel.Atf.Dom;

using Home.Core.CommandLine;
using Home.Editors.RepertoireEditor.Repertoire.Modules;

namespace Home.Editors.RepertoireEditor.Navigation
{
    public partial class BreadcrumbTrailControl : UserControl
    {
        public BreadcrumbTrailControl(Document document)
        {
            m_document = document;

            InitializeComponent();
        }

        /// <summary>
        /// Recursively fills log with each sub-circuit, keyed by the module of its facade. It then
        /// climbs through the facade's DOM parent until it reaches the document, where the
        /// outermost page is keyed by its repertoire module. Example: a sub-circuit B placed inside
        /// sub-circuit A on the document page records B, then A, then the document circuit. Entries
        /// are assigned through the indexer, so a repeated key overwrites the earlier entry instead
        /// of throwing.
        /// </summary>
        public void TraverseLineage(Dictionary<ModuleType, Circuit> log, SubCircuit current)
        {
            // A sub-circuit without a facade has no module to key it by, so the walk stops and
            // nothing is recorded for it.
            if (current.Facade == null)
                return;
            
            log[current.Facade.As<ModuleType>()] = current;

            DomNode parent = current.Facade.DomNode.Parent;

            if (parent == null)
                return;

            if (parent.Is<SubCircuit>())
            {
                TraverseLineage(log, parent.As<SubCircuit>());
            }
            // This check is independent of the one above. A parent that is the document ends the
            // walk, and the document node itself is viewed as the outermost circuit.
            if (parent.Is<Document>()) // path ends here
            {
                Circuit circuit = parent.As<Circuit>();

                // If the page holds several repertoire modules, the loop keeps the last one. If it
                // holds none, the outermost page is left out of the trail.
                ModuleType module = null;

                // modules must exist uniquely on outermost page.
                foreach (Module m in circuit.Modules)
                    if (m.Is<RepertoireModule>())
                        module = m.As<ModuleType>();

                if (module == null)
                    return;

                log[module] = circuit;
            }
        }

        /// <summary>
        /// Separator controls are skipped; only breadcrumb controls refresh themselves.
        /// </summary>
        public void RefreshTrail()
        {            
            foreach (Control c in m_panel.Controls)
            {
                if (c is BreadcrumbControl)
                    (c as BreadcrumbControl).RefreshTrail();
            }
        }

        /// <summary>
        /// A null context leaves the current trail untouched. A context whose circuit is not a
        /// sub-circuit clears the trail and shows nothing.
        /// </summary>
        public void Bind(EditingContext context)
        {
            if (context == null)
                return;
            
            RemoveBreadcrumbs();

            if (context.Circuit.Is<SubCircuit>())
            {
                Dictionary<ModuleType, Circuit> log = new Dictionary<ModuleType, Circuit>(); 
                TraverseLineage(log, context.Circuit.As<SubCircuit>());

                // TraverseLineage inserts entries innermost first. Reversing the keys gives
                // outermost-first order from left to right, provided the dictionary enumerates in
                // insertion order.
                List<ModuleType> names = new List<ModuleType>(log.Keys);
                names.Reverse();

                // Layout is suspended so that adding all the breadcrumbs and separators triggers
                // one layout pass at ResumeLayout rather than one per control.
                this.SuspendLayout();

                foreach (ModuleType moduleName in names)
                {
                    Circuit circuit = log[moduleName];
                    BreadcrumbControl bc = new BreadcrumbControl();
                    bc.Bind(moduleName, circuit, context);
                    bc.m_breadcrumbSelected += BreadcrumbSelected;
                    bc.m_breadcrumbHover += BreadcrumbHover;
                    bc.m_breadcrumbHoverLeave += BreadcrumbHoverLeave;
                    AddBreadcrumb(bc);
                }

                this.ResumeLayout();
            }
        }   

        private TabPage CreateTabPage(IDocument document)
        {
            TabPage page = new TabPage(document.Uri.LocalPath);
           
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            page.Controls.Add(panel);
            return page;
        }
       
        /// <summary>
        /// Keeps the panel alternating breadcrumb, separator, breadcrumb, so the last control is a
        /// breadcrumb when the cast below runs. The newest breadcrumb becomes the only selected
        /// one.
        /// </summary>
        public void AddBreadcrumb(BreadcrumbControl control)
        {
            // The panel only grows to fit the tallest breadcrumb added; nothing here shrinks it.
            if (control.Height > m_panel.Height)
            {
                m_panel.Height = control.Height;
            }

            bool first = (m_panel.Controls.Count == 0);

            if (!first)
            {
                (m_panel.Controls[m_panel.Controls.Count - 1] as BreadcrumbControl).Selected = false;
                m_panel.Controls.Add(new BreadcrumbSeparatorControl());
            }
            
            control.Selected = true;
            m_panel.Controls.Add(control);

            this.Invalidate();
        }

        /// <summary>
        /// Controls are copied out first, then the collection is cleared, and only then are they
        /// disposed. Clear does not dispose them, and disposing while enumerating the collection
        /// would modify it.
        /// </summary>
        public void RemoveBreadcrumbs()
        {
            List<Control> removed = new List<Control>();
            foreach (Control c in m_panel.Controls)
                removed.Add(c);
            m_panel.Controls.Clear();
            foreach (Control c in removed)
                c.Dispose();
        }

        #region OnBreadcrumbSelected Members
        /// <summary>
        /// Consumers subscribe here; each breadcrumb's events reach these through the private
        /// forwarding handlers.
        /// </summary>
        public event OnBreadcrumbSelected m_breadcrumbSelected;
        public event OnBreadcrumbHover m_breadcrumbHover;
        public event OnBreadcrumbHoverLeave m_breadcrumbHoverLeave;

        private void InvokeBreadcrumbSelected(BreadcrumbControl sender, Circuit circuit)
        {
            if (m_breadcrumbSelected != null)
                m_breadcrumbSelected(sender, circuit);
        }

        private void InvokeBreadcrumbHover(Circuit circuit, Point position)
        {
            if (m_breadcrumbHover != null)
                m_breadcrumbHover(circuit, position);
        }

        private void InvokeBreadcrumbHoverLeave(Circuit circuit)
        {
            if (m_breadcrumbHoverLeave != null)
                m_breadcrumbHoverLeave(circuit);
        }

        private void BreadcrumbHover(Circuit circuit, Point position)
        {

            InvokeBreadcrumbHover(circuit, position);
        }
        #endregion

        private void BreadcrumbSelected(BreadcrumbControl sender, Circuit circuit)
        {
            InvokeBreadcrumbSelected(sender, circuit);
        }
        private void BreadcrumbHoverLeave(Circuit circuit)
        {
            InvokeBreadcrumbHoverLeave(circuit);
        }

        private Document m_document;
    }
}
