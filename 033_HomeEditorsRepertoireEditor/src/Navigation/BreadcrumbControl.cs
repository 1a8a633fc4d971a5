/*
 * Shows one breadcrumb as a rendered picture of a module and raises events when that picture is
 * clicked, hovered or left, or when the bound sub-circuit changes. A Bind overload must run first.
 * It wires the DOM, validation and mouse handlers and draws the image through UpdateImage. The
 * first overload also stores the module and renderer so that RefreshTrail and validation changes
 * can redraw later. Every event reports the circuit held in m_circuit, which only the first Bind
 * overload sets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Belravel.Atf.Controls;
using Belravel.Atf.Applications;


namespace Home.Editors.RepertoireEditor.Navigation
{
    /// <summary>
    /// A custom control showing a picture of the circuit and storing meta data associated with it
    /// </summary>
    public class BreadcrumbControl : UserControl
    {
        /// <summary>
        /// Set only by Bind(ModuleType, Circuit, EditingContext), and assigned before any early
        /// return. Circuit and EditingContext therefore reflect the last call even when no image
        /// was drawn.
        /// </summary>
        private Circuit m_circuit = null;
        private EditingContext m_context = null;   
        /// <summary>
        /// Module whose picture is drawn: the module passed to Bind, or the sub-circuit's Facade
        /// when that module is a SubCircuitModuleType. Kept with m_renderer so RefreshTrail can
        /// redraw without arguments.
        /// </summary>
        private Module m_module = null;
        private CircuitRenderer<Module, Connection, ICircuitPin> m_renderer = null;
        /// <summary>
        /// Only read by OnPaint; the setter invalidates so a repaint follows each change.
        /// </summary>
        private bool m_selected = false;

        /// <summary>
        /// Selection passes this control and m_circuit, which lets the handler open that circuit's
        /// editor.
        /// </summary>
        public event OnBreadcrumbSelected m_breadcrumbSelected;
        /// <summary>
        /// Hover passes m_circuit and the cursor position in screen coordinates, taken from
        /// Cursor.Position.
        /// </summary>
        public event OnBreadcrumbHover m_breadcrumbHover;
        public event OnBreadcrumbHoverLeave m_breadcrumbHoverLeave;
        public event OnBreadcrumbModified m_breadcrumbModified;

        public BreadcrumbControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True if Circuit is selected false otherwise
        /// </summary>
        public bool Selected
        {
            get { return m_selected; }
            set
            {
                m_selected = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the circuit associated with this breadcrum
        /// </summary>
        public Circuit Circuit
        {
            get { return m_circuit; }
        }

        public EditingContext EditingContext
        {
            get
            {
                return m_context;
            }
        }

        /// <summary>
        /// Renders the module with the given renderer through HoverPreview. It then resizes both
        /// the picture box and the whole control to the image, so a 120x80 image yields a 120x80
        /// breadcrumb. When no image comes back, the previous picture and size stay.
        /// </summary>
        public void UpdateImage(Module module, CircuitRenderer<Module, Connection, ICircuitPin> renderer)
        {
            Image image = HoverPreview.GetModuleImage(module, renderer);

            if (image == null)
                return;

            m_pictureBox.Image = image;
            m_pictureBox.Size = image.Size;
            Size = image.Size;
        }

        /// <summary>
        /// Does nothing until the first Bind overload has stored both a module and a renderer past
        /// its viewing-context check.
        /// </summary>
        public void RefreshTrail()
        {
            if (m_module != null && m_renderer != null)
                UpdateImage(m_module, m_renderer);
        }

        /// <summary>
        /// Binds to a module inside a circuit. The renderer comes from the graph adapter on the
        /// context's viewing control, so a context without a viewing control leaves the image
        /// undrawn. Only SubCircuit circuits get DOM change handlers, so only their edits raise
        /// m_breadcrumbModified.
        /// </summary>
        public void Bind(ModuleType module, Circuit circuit, EditingContext context)
        {
            m_circuit   = circuit;
            m_context   = context;

            ViewingContext vc = context.As<ViewingContext>();

            if (vc == null || vc.Control == null)
                return;

            GraphAdapter<Module, Connection, ICircuitPin> control_adapter = vc.Control.As<GraphAdapter<Module, Connection, ICircuitPin>>();

            m_renderer = control_adapter.Renderer as CircuitRenderer<Module, Connection, ICircuitPin>;

            m_module = module;
            // A sub-circuit module type is shown through the facade of the circuit's SubCircuit
            // adapter rather than through the type itself.
            if (m_module.Is<SubCircuitModuleType>() && m_circuit != null)
                m_module = m_circuit.As<SubCircuit>().Facade;

            if (m_module != null)
            {
                if (circuit.Is<SubCircuit>())
                {
                    m_circuit.DomNode.AttributeChanged += DomNode_AttributeChanged;
                    m_circuit.DomNode.ChildInserted += DomNode_ChildInserted;
                }

                // Redraws the picture whenever the module's validation state changes.
                m_module.ValidationStateChanged += ValidationStateChanged;
                m_label.Text = string.Empty;

                m_pictureBox.MouseClick += BreadcrumbControlClick;
                m_pictureBox.MouseHover += BreadcrumbControlHover;
                m_pictureBox.MouseLeave += BreadcrumbControlHoverLeave;

                UpdateImage(m_module.As<ModuleType>(), m_renderer);
            }
            
        }

        /// <summary>
        /// Binds to a whole editing context without storing circuit, context, module or renderer.
        /// RefreshTrail and the event arguments are therefore unaffected by this overload. A
        /// sub-circuit context is pictured through its Facade, and any other context through a
        /// freshly created RepertoireModule DOM node.
        /// </summary>
        public void Bind(EditingContext context)
        {
            if (context == null)
                return;

            ViewingContext vc = context.As<ViewingContext>();
            if (vc == null || vc.Control == null)
                return;

            GraphAdapter<Module, Connection, ICircuitPin> control_adapter = vc.Control.As<GraphAdapter<Module, Connection, ICircuitPin>>();

            CircuitRenderer<Module, Connection, ICircuitPin> renderer = control_adapter.Renderer as CircuitRenderer<Module, Connection, ICircuitPin>;

            Module module = null;
            SubCircuit circuit = context.Circuit.As<SubCircuit>();

            if(circuit != null)
                module = circuit.Facade;
            else
                module = new DomNode(RepertoireModule.Metadata.s_type).As<Module>();

            if (module != null)
            {
                if (circuit != null)
                {
                    circuit.DomNode.AttributeChanged += DomNode_AttributeChanged;
                    circuit.DomNode.ChildInserted += DomNode_ChildInserted;
                }
                m_label.Text = string.Empty;

                m_pictureBox.MouseClick += BreadcrumbControlClick;
                m_pictureBox.MouseHover += BreadcrumbControlHover;
                m_pictureBox.MouseLeave += BreadcrumbControlHoverLeave;

                UpdateImage(module.As<ModuleType>(), renderer);
            }
        }

        private void DomNode_ChildInserted(object sender, ChildEventArgs e)
        {
            InvokeBreadcrumbModified();
        }

        private void DomNode_AttributeChanged(object sender, AttributeEventArgs e)
        {
            InvokeBreadcrumbModified();
        }

        private void InvokeBreadcrumbSelected()
        {
            if (m_breadcrumbSelected != null)
                m_breadcrumbSelected(this, m_circuit);
        }

        private void InvokeBreadcrumbHover(Point position)
        {
            if (m_breadcrumbHover != null)
                m_breadcrumbHover(m_circuit, position);
        }

        private void InvokeBreadcrumbHoverLeave()
        {
            if (m_breadcrumbHoverLeave != null)
                m_breadcrumbHoverLeave(m_circuit);
        }

        private void InvokeBreadcrumbModified()
        {
            if (m_breadcrumbModified != null)
                m_breadcrumbModified(this);
        }

        /// <summary>
        /// The sender is adapted back to a Module, so the module whose validation changed is the
        /// one redrawn, using the renderer from the last full Bind.
        /// </summary>
        private void ValidationStateChanged(object sender, EventArgs e)
        {
            Module module = sender.As<Module>();
            UpdateImage(module.As<ModuleType>(), m_renderer);
        }

        private void BreadcrumbControlHover(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates, which the hover handler uses to place its
            // preview.
            InvokeBreadcrumbHover(Cursor.Position);
        }

        private void BreadcrumbControlHoverLeave(object sender, EventArgs e)
        {
            InvokeBreadcrumbHoverLeave();
        }

        private void BreadcrumbControlClick(object sender, MouseEventArgs e)
        {
            InvokeBreadcrumbSelected();
        }


        private void OnPaint(object sender, PaintEventArgs e)
        {
            if (m_selected == true)
                BorderStyle = BorderStyle.None;
            else
                BorderStyle = BorderStyle.None;
        }

        #region Component Designer generated code

        ///<summary>
        ///Required designer variable.
        ///</summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Its text is cleared by both Bind overloads, leaving the picture box as the visible
        /// content.
        /// </summary>
        private System.Windows.Forms.LinkLabel m_label;
        private System.Windows.Forms.PictureBox m_pictureBox;

        ///<summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        ///<summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            this.m_label = new System.Windows.Forms.LinkLabel();
            this.m_pictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
            this.SuspendLayout();
            this.m_label.AutoSize = true;
            this.m_label.Location = new System.Drawing.Point(17, 13);
            this.m_label.Name = "m_label";
            this.m_label.Size = new System.Drawing.Size(0, 13);
            this.m_label.TabIndex = 0;
            this.m_pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pictureBox.Location = new System.Drawing.Point(0, 0);
            this.m_pictureBox.Name = "m_pictureBox";
            this.m_pictureBox.Size = new System.Drawing.Size(100, 100);
            this.m_pictureBox.TabIndex = 1;
            this.m_pictureBox.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_label);
            this.Controls.Add(this.m_pictureBox);
            this.Name = "BreadcrumbControl";
            this.Size = new System.Drawing.Size(100, 100);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
