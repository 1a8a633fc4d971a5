namespace Home.Editors.RepertoireEditor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Home.Editors.RepertoireEditor.Runtime;
    using Region = System.Drawing.Region;
    using Belravel.Atf;
    using Belravel.Atf.Adaptation;
    using Belravel.Atf.Applications;
    using Belravel.Atf.Controls.Adaptable;
    using Belravel.Atf.Dom;

    /// <summary>
    /// Component that adapts the open circuit in the circuit document registry for viewing and layout.
    /// Ensures that the viewable canvas is sized to accomodate all of the circuit's elements.</summary>
    public class ViewingContext : Validator, IViewingContext, ILayoutContext
    {
        protected override void OnNodeSet()
        {
            // don't subscribe to OnChildInserted/OnChildRemoved below, since DomNode.NodeSet may not have been called
            m_circuit = DomNode.Cast<Circuit>();
            base.OnNodeSet();
        }

        /// <summary>
        /// Gets or sets the document's graph control</summary>
        public AdaptableControl Control
        {
            get
            {
                return m_control;
            }

            set
            {
                // Unhooks the previous control so its size and visibility changes no longer resize
                // this canvas.
                if (m_control != null)
                {
                    m_control.SizeChanged -= control_SizeChanged;
                    m_control.VisibleChanged -= control_VisibleChanged;
                }

                m_control = value;

                // Reset first, so a null control leaves no constraints active.
                m_layoutConstraints = EmptyEnumerable<ILayoutConstraint>.Instance;

                if (m_control != null)
                {
                    m_layoutConstraints = m_control.AsAll<ILayoutConstraint>();

                    m_control.SizeChanged += control_SizeChanged;
                    m_control.VisibleChanged += control_VisibleChanged;
                }

                // Runs even for a null control; SetCanvasBounds then does nothing.
                SetCanvasBounds();
            }
        }

        /// <summary>
        /// Gets a GDI rectangle bounding the item</summary>
        public Rectangle GetBounds(object item)
        {
            return GetBounds(new object[] { item });
        }

        /// <summary>
        /// Gets the GDI bounding rectangle enclosing all of the items</summary>
        public Rectangle GetBounds(IEnumerable<object> items)
        {
            Rectangle b = new Rectangle();
            foreach (IPickingAdapter picker in m_control.AsAll<IPickingAdapter>())
            {
                var bounds = picker.GetBounds(items);
                // Empty picker results are skipped and the first real one is taken as is, because
                // a union with an empty rectangle stretches to the origin. For example, a single
                // result of (100,100,50,50) stays that, rather than becoming (0,0,150,150). With
                // no results, an empty rectangle is returned.
                if (!bounds.IsEmpty)
                {
                    if (b.IsEmpty)
                        b = bounds;
                    else
                        b = Rectangle.Union(b, bounds);
                }
            }

            return b;
        }

        /// <summary>
        /// Gets the GDI bounding rectangle enclosing all of the items</summary>
        public Rectangle GetBounds()
        {
            // Only modules and annotations count. This needs a control to be set, since the
            // pickers come from it.
            List<object> items = new List<object>(m_circuit.Modules.AsIEnumerable<object>());
            items.AddRange(m_circuit.Annotations.AsIEnumerable<object>());

            Rectangle bounds = GetBounds(items);

            return bounds;
        }


        /// <summary>
        /// Gets the items that are visible in the control's window</summary>
        public IEnumerable<object> GetVisibleItems()
        {
            Rectangle windowBounds = Control.As<CanvasAdapter>().WindowBounds;

            Region windowRegion = new Region(windowBounds);
            // Lazily evaluated. An item returned by several pickers is yielded once per picker.
            foreach (IPickingAdapter picker in Control.AsAll<IPickingAdapter>())
                foreach (object visibleItem in picker.Pick(windowRegion))
                    yield return visibleItem;
        }


        /// <summary>
        /// Tests whether transform adapter can frame on the given set of objects, so this call won't throw</summary>
        public bool CanFrame(IEnumerable<object> items)
        {
            return Control.As<IViewingContext>().CanFrame(items);
        }

        /// <summary>
        /// Sets transform to view the given set of objects</summary>
        public void Frame(IEnumerable<object> items)
        {
            Control.As<IViewingContext>().Frame(items);
        }

        /// <summary>
        /// Tests whether the given set of objects can be made visible</summary>
        public bool CanEnsureVisible(IEnumerable<object> items)
        {
            return Control.As<IViewingContext>().CanFrame(items);
        }

        /// <summary>
        /// Sets transform to view the given set of objects</summary>
        public void EnsureVisible(IEnumerable<object> items)
        {
            Control.As<IViewingContext>().EnsureVisible(items);
        }

        /// <summary>
        /// Gets a rectangle enclosing the item</summary>
        BoundsSpecified ILayoutContext.GetBounds(object item, out Rectangle bounds)
        {
            var module = item.As<Module>();
            if (module != null)
            {
                // Modules and annotations report full bounds; any other item gets an empty
                // rectangle and None.
                bounds = module.Bounds;
                return BoundsSpecified.All;
            }

            var annotation = item.As<Annotation>();
            if (annotation != null)
            {
                bounds = annotation.Bounds;
                return BoundsSpecified.All;
            }

            bounds = new Rectangle();
            return BoundsSpecified.None;
        }

        /// <summary>
        /// Tests if an item will allow its bounds to be set</summary>
        BoundsSpecified ILayoutContext.CanSetBounds(object item)
        {
            // Only move modules and annotations
            if (item.Is<Module>())
                return BoundsSpecified.Location;
            if (item.Is<Annotation>())
                return BoundsSpecified.Location;

            return BoundsSpecified.None;
        }

        /// <summary>
        /// Sets the location and/or size of the item</summary>
        void ILayoutContext.SetBounds(object item, Rectangle bounds, BoundsSpecified specified)
        {
            // Constraints are applied before the item is touched, for both modules and
            // annotations.
            bounds = ConstrainBounds(bounds, specified);

            if (item.Is<Module>())
            {
                var module = item.As<Module>();
                // Modules keep their current size. Only the X or Y named in specified is taken
                // from the constrained bounds.
                var oldBounds = module.Bounds;

                if ((specified & BoundsSpecified.X) != 0)
                    oldBounds.X = bounds.X;
                if ((specified & BoundsSpecified.Y) != 0)
                    oldBounds.Y = bounds.Y;

                module.Bounds = oldBounds;
            }
            else if (item.Is<Annotation>())
            {
                var annotation = item.As<Annotation>();
                // Annotations take the whole constrained rectangle, whatever specified says.
                annotation.Bounds = bounds;
            }
        }

        private Rectangle ConstrainBounds(Rectangle bounds, BoundsSpecified specified)
        {
            // Enabled constraints are chained in order, each one getting the previous one's
            // output.
            foreach (var constraint in m_layoutConstraints)
                if (constraint.Enabled)
                    bounds = constraint.Constrain(bounds, specified);
            return bounds;
        }

        protected override void OnEnding(object sender, EventArgs e)
        {
            // Elements are synchronized before the transaction finishes, so the document is
            // current when it ends.
            foreach (Module module in m_circuit.Modules)
                module.Synchronize();

            foreach (Annotation annotation in m_circuit.Annotations)
                annotation.Synchronize();

            base.OnEnding(sender, e);
        }

        protected override void OnEnded(object sender, EventArgs e)
        {
            // The canvas is resized once per transaction, after all element moves are in.
            SetCanvasBounds();

            base.OnEnded(sender, e);
        }

        private void control_VisibleChanged(object sender, EventArgs e)
        {
            SetCanvasBounds();
        }

        private void control_SizeChanged(object sender, EventArgs e)
        {
            SetCanvasBounds();
        }

        /// <summary>
        /// Sets canvas bounds to accommodate the circuit, approximately twice the total element bounds in both directions</summary>
        private void SetCanvasBounds()
        {
            // Nothing happens while there is no control or it is hidden.
            if (m_control != null && m_control.Visible)
            {
                Rectangle r = GetBounds();

                ITransformAdapter transformAdapter = m_control.As<ITransformAdapter>();
                // Converts the element bounds from screen space back to canvas space before
                // sizing.
                r = GdiUtil.InverseTransform(transformAdapter.Transform, r);
                Rectangle win = m_control.ClientRectangle;
                // For example, elements at (50,40,300,200) in a 800x600 client area give a width
                // of max(600,800)=800 and a height of max(400,600)=600, so the canvas becomes
                // (0,0,850,640). The canvas never gets smaller than the window.
                r.Width = Math.Max(r.Width * 2, win.Width);
                r.Height = Math.Max(r.Height * 2, win.Height);
                CanvasAdapter canvasAdapter = m_control.As<CanvasAdapter>();
                canvasAdapter.Bounds = new Rectangle(0, 0, r.Right, r.Bottom);
            }
        }

        private Circuit m_circuit;
        private AdaptableControl m_control;
        private IEnumerable<ILayoutConstraint> m_layoutConstraints;
    }
}
