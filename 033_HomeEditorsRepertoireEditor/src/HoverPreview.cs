/*
 * Builds the hover popups shown over items in the circuit editor, and renders single-module
 * thumbnails. GetHoverForm picks the path: an item that adapts to a Circuit gets a scaled-down
 * live view of that circuit in a bordered control, and any other item gets a text label listing
 * its non-null property values. GetModuleImage draws one module to a bitmap by briefly hiding the
 * other modules of its containing circuit. Both graphical paths follow the same steps. They
 * synchronise modules and annotations, then adapt a control with transform, graph and validation
 * adapters, then size and translate it from renderer bounds measured with a temporary Graphics.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Validation;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor
{
    using Graphics = System.Drawing.Graphics;
    public static class HoverPreview
    {
        #region Static methods

        /// <summary>
        /// Returns null when no popup could be built, and in that case nothing is shown; a returned
        /// form is already visible and positioned.
        /// </summary>
        public static HoverBase GetHoverForm(object hoverItem, Point position, CircuitRenderer<Module, Connection, ICircuitPin> renderer)
        {
            HoverBase form = null;

            // Circuit-adaptable items take the graphical preview; everything else falls through to
            // the property-text overload.
            Circuit circuit = hoverItem.As<Circuit>();

            if (circuit != null)
            {
                form = CreateHoverForm(circuit, renderer);
            }
            else
            {
                form = CreateHoverForm(hoverItem, renderer);
            }

            if (form != null)
            {
                // Offsets the popup 12 pixels right and down from the given point, for example
                // (100,50) puts the form at (112,62); Location is set before Show so it appears
                // there at once.
                form.Location = new Point(position.X + 12, position.Y + 12);
                form.Show();
            }

            return form;
        }

        /// <summary>
        /// Lists each property of the target's type descriptor whose value is non-null as "Name:
        /// value", one per line; returns null when the target has no descriptor or every value is
        /// null.
        /// </summary>
        private static HoverBase CreateHoverForm(object hoverTarget, CircuitRenderer<Module, Connection, ICircuitPin> renderer)
        {
            StringBuilder builder = new StringBuilder();

            ICustomTypeDescriptor ctd = hoverTarget.As<ICustomTypeDescriptor>();

            if (ctd != null)
            {
                foreach (PropertyDescriptor property in ctd.GetProperties())
                {
                    object value = property.GetValue(hoverTarget);
                    if (value != null)
                    {
                        builder.Append(property.Name);
                        builder.Append(": ");
                        builder.Append(value.ToString());
                        builder.Append("\n");
                    }
                }
            }

            HoverBase hoverBase = null;

            if (builder.Length > 0)
            {
                // Every appended entry ends in "\n", so this drops only the final newline, for
                // example "Name: A\nId: 3\n" becomes "Name: A\nId: 3".
                builder.Length = builder.Length - 1;
                hoverBase = new HoverLabel(builder.ToString());
            }

            return hoverBase;
        }

        /// <summary>
        /// Returns null, and disposes the temporary control, when the module has no parent or when
        /// its parent is neither a circuit nor a group whose own parent is a circuit; otherwise the
        /// caller receives a new bitmap sized to the module plus a margin.
        /// </summary>
        public static Image GetModuleImage(Module module, CircuitRenderer<Module, Connection, ICircuitPin> renderer)
        {
            Bitmap image = null;

            AdaptableControl tempPreviewControl = new AdaptableControl();
            tempPreviewControl.BackColor = SystemColors.Control;
            tempPreviewControl.Dock = System.Windows.Forms.DockStyle.Fill;

            DomNode parentNode = module.DomNode.Parent;

            if (parentNode == null)
            {
                tempPreviewControl.Dispose();
                return image;
            }

            Circuit circuit = null;

            if (parentNode.Is<Circuit>())
            {
                circuit = parentNode.As<Circuit>();
            }

            // Only one level of group nesting is climbed; a module inside a group inside a group
            // yields no circuit and no image.
            if (parentNode.Is<Group>())
            {
                Group group = parentNode.As<Group>();
                if (group.DomNode.Parent.Is<Circuit>())
                {
                    circuit = group.DomNode.Parent.As<Circuit>();
                }
            }

            if (circuit == null)
            {
                tempPreviewControl.Dispose();
                return image;
            }

            // Synchronise the modules to ensure the inputs and outputs are all up to date
            foreach (Module m in circuit.Modules)
            {
                m.Synchronize();
            }

            // Synchronise the annotations to ensure that they are all up to date
            foreach (Annotation a in circuit.Annotations)
            {
                a.Synchronize();
            }

            // Hide the other modules
            foreach (Module m in circuit.Modules)
            {
                // Hiding every module and then unhiding the target means the rendered circuit
                // shows only the hovered module.
                m.Hidden = true;
            }

            // Show the module we are hovering over
            module.Hidden = false;

            TransformAdapter transformer = new TransformAdapter();

            tempPreviewControl.Adapt(transformer,
                    new GraphAdapter<Module, Connection, ICircuitPin>(renderer, transformer),
                    new ValidationGraphicAdapter<Module, Connection, ICircuitPin>(renderer, transformer)
            );

            // Set the control to display the circuit
            tempPreviewControl.Context = circuit;

            // We want to control the size and position of the control so we create temporary Graphics object
            // to compute grid size and size of control and translation to encompass all modules
            using (Graphics g = tempPreviewControl.CreateGraphics())
            {
                // Bounds come back in circuit coordinates, which is why the translation below
                // subtracts their X and Y.
                Rectangle moduleBounds = renderer.GetBounds(module, g);

                // Compute size of my string
                SizeF stringSize = g.MeasureString(module.Name, renderer.Theme.Font);

                // Modify rectangle to contain text

                if ((int)stringSize.Width > moduleBounds.Width)
                {
                    // Widens the box to fit the name and shifts it left by half the difference so
                    // the text stays centred, for example a box 80 wide at X 100 with text 120
                    // wide becomes 120 wide at X 80.
                    int difference = (int)stringSize.Width - moduleBounds.Width;
                    moduleBounds.Width = Math.Max(moduleBounds.Width, (int)stringSize.Width);
                    moduleBounds.Offset(-(difference / 2), 0);
                }

                // Adds an 8-pixel margin on every side at scale 1, for example bounds
                // (80,40,120,60) give a 136 by 76 control, and translation (-72,-32) puts the
                // box's corner at (8,8).
                tempPreviewControl.Size = new Size((int)Math.Round((moduleBounds.Width + 16) * 1f), (int)Math.Round((moduleBounds.Height + 16) * 1f));
                transformer.Translation = new PointF((float)Math.Round((8 - moduleBounds.X) * 1f), (float)Math.Round((8 - moduleBounds.Y) * 1f));
                transformer.Scale = new PointF(1, 1);

                image = new Bitmap(tempPreviewControl.Width, tempPreviewControl.Height);
                tempPreviewControl.DrawToBitmap(image, new Rectangle(0, 0, tempPreviewControl.Width, tempPreviewControl.Height));
            }

            // Unhide all modules
            foreach (Module m in circuit.Modules)
            {
                // Every module ends visible after this, whatever its Hidden value was before the
                // preview ran.
                m.Hidden = false;
            }

            tempPreviewControl.Dispose();
            return image;
        }

        /// <summary>
        /// Shows the whole circuit at three-quarter scale inside a borderless HoverBase sized to
        /// fit all modules.
        /// </summary>
        private static HoverBase CreateHoverForm(Circuit circuit, CircuitRenderer<Module, Connection, ICircuitPin> renderer)
        {
            AdaptableControl control = new AdaptableControl();
            control.BackColor = Color.White;
            control.Dock = System.Windows.Forms.DockStyle.Fill;

            // Synchronise the modules to ensure the inputs and outputs are all up to date
            foreach (Module m in circuit.Modules)
            {
                m.Synchronize();
            }

            // Synchronise the annotations to ensure that they are all up to date
            foreach (Annotation a in circuit.Annotations)
            {
                a.Synchronize();
            }

            TransformAdapter transformer = new TransformAdapter();

            control.Adapt(transformer,
                    new GraphAdapter<Module, Connection, ICircuitPin>(renderer, transformer),
                    new ValidationGraphicAdapter<Module, Connection, ICircuitPin>(renderer, transformer)
            );

            control.Paint += (sender, e) =>
            {
                Rectangle r = control.ClientRectangle;
                // Subtracting one from width and height keeps the right and bottom edges of the
                // 1-pixel frame inside the client area.
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark,
                    r.X, r.Y, r.Width - 1, r.Height - 1);
            };

            // Set the control to display the circuit
            control.Context = circuit;

            // We want to control the size and position of the control so we create temporary Graphics object
            // to compute grid size and size of control and translation to encompass all modules
            using (Graphics g = control.CreateGraphics())
            {
                Rectangle graphBounds = renderer.GetBounds(circuit.Modules.AsIEnumerable<Module>(), g);

                // The 16-unit margin and the graph are both scaled by 0.75, for example bounds X
                // 40, Y 20, 400 by 200 give a 324 by 174 control with translation (-18,-3), so the
                // margin is 12 pixels on screen.
                control.Size = new Size((int)Math.Round((graphBounds.Width + 32) * 0.75f), (int)Math.Round((graphBounds.Height + 32) * 0.75f));
                transformer.Translation = new PointF((float)Math.Round((16 - graphBounds.X) * 0.75f), (float)Math.Round((16 - graphBounds.Y) * 0.75f));
                transformer.Scale = new PointF(0.75f, 0.75f);
            }

            // Create the hover form
            HoverBase hover = new HoverBase();
            // The control is docked to fill, so the form takes the control's computed size rather
            // than the other way round.
            hover.Size = control.Size;
            hover.Controls.Add(control);

            return hover;
        }

        #endregion
    }
}
