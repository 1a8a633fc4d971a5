// Stand-in for the outside Belravel.Atf framework: Controls.Adaptable, the adaptable canvas control and its
// adapters. Plain stand-in: the adapters hold the state the code sets and reads back (context, transform,
// hover events) and draw nothing of their own. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;

namespace Belravel.Atf.Controls.Adaptable
{
    /// <summary>A control extended by adapters; As and AsAll find them.</summary>
    public class AdaptableControl : Control, IAdaptable, IDecoratable
    {
        private readonly List<ControlAdapter> m_adapters = new List<ControlAdapter>();
        private object m_context;

        public event EventHandler ContextChanging;
        public event EventHandler ContextChanged;

        public AdaptableControl()
        {
            DoubleBuffered = true;
        }

        public object Context
        {
            get { return m_context; }
            set
            {
                if (m_context == value)
                {
                    return;
                }
                ContextChanging?.Invoke(this, EventArgs.Empty);
                m_context = value;
                ContextChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
        }

        public T ContextAs<T>() where T : class
        {
            return m_context.As<T>();
        }

        public IEnumerable<ControlAdapter> Adapters
        {
            get { return m_adapters; }
        }

        /// <summary>Takes the adapters in order, replacing any held before, and binds each to this control.</summary>
        public void Adapt(params ControlAdapter[] adapters)
        {
            foreach (ControlAdapter adapter in m_adapters)
            {
                adapter.SetControl(null);
            }
            m_adapters.Clear();
            m_adapters.AddRange(adapters);
            foreach (ControlAdapter adapter in m_adapters)
            {
                adapter.SetControl(this);
            }
        }

        public T As<T>() where T : class
        {
            return Adaptation.Adapters.As<T>(this);
        }

        public IEnumerable<T> AsAll<T>() where T : class
        {
            return Adaptation.Adapters.AsAll<T>(this);
        }

        public object GetAdapter(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return m_adapters.FirstOrDefault(a => type.IsInstanceOfType(a));
        }

        public IEnumerable<object> GetDecorators(Type type)
        {
            return m_adapters.Where(a => type.IsInstanceOfType(a)).Cast<object>();
        }
    }

    public abstract class ControlAdapter : IAdaptable
    {
        private AdaptableControl m_control;

        public AdaptableControl AdaptedControl
        {
            get { return m_control; }
        }

        internal void SetControl(AdaptableControl control)
        {
            if (m_control != null)
            {
                Unbind(m_control);
            }
            m_control = control;
            if (m_control != null)
            {
                Bind(m_control);
            }
        }

        protected virtual void Bind(AdaptableControl control)
        {
        }

        protected virtual void Unbind(AdaptableControl control)
        {
        }

        public object GetAdapter(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return m_control == null ? null : m_control.GetAdapter(type);
        }
    }

    public interface ITransformAdapter
    {
        Matrix Transform { get; }

        PointF Translation { get; set; }

        PointF Scale { get; set; }

        bool UniformScale { get; set; }

        PointF MinScale { get; set; }

        PointF MaxScale { get; set; }

        event EventHandler TransformChanged;
    }

    /// <summary>Holds the canvas's pan and zoom.</summary>
    public class TransformAdapter : ControlAdapter, ITransformAdapter
    {
        private PointF m_translation;
        private PointF m_scale = new PointF(1, 1);

        public event EventHandler TransformChanged;

        public TransformAdapter()
        {
            MinScale = new PointF(float.Epsilon, float.Epsilon);
            MaxScale = new PointF(float.MaxValue, float.MaxValue);
        }

        public Matrix Transform
        {
            get
            {
                Matrix m = new Matrix();
                m.Translate(m_translation.X, m_translation.Y);
                m.Scale(m_scale.X, m_scale.Y);
                return m;
            }
        }

        public PointF Translation
        {
            get { return m_translation; }
            set
            {
                m_translation = value;
                OnTransformChanged();
            }
        }

        public PointF Scale
        {
            get { return m_scale; }
            set
            {
                float x = Math.Max(MinScale.X, Math.Min(MaxScale.X, value.X));
                float y = Math.Max(MinScale.Y, Math.Min(MaxScale.Y, value.Y));
                m_scale = UniformScale ? new PointF(x, x) : new PointF(x, y);
                OnTransformChanged();
            }
        }

        public bool UniformScale { get; set; }

        public PointF MinScale { get; set; }

        public PointF MaxScale { get; set; }

        private void OnTransformChanged()
        {
            TransformChanged?.Invoke(this, EventArgs.Empty);
            if (AdaptedControl != null)
            {
                AdaptedControl.Invalidate();
            }
        }
    }

    public static class TransformAdapters
    {
        /// <summary>Pans and zooms so that bounds (in canvas space) fill the control.</summary>
        public static void Frame(ITransformAdapter adapter, Rectangle bounds)
        {
            ControlAdapter controlAdapter = adapter as ControlAdapter;
            if (controlAdapter == null || controlAdapter.AdaptedControl == null || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            Size client = controlAdapter.AdaptedControl.ClientSize;
            float scale = Math.Min(client.Width / (float)bounds.Width, client.Height / (float)bounds.Height);
            adapter.Scale = new PointF(scale, scale);
            scale = adapter.Scale.X;
            adapter.Translation = new PointF(client.Width / 2f - (bounds.X + bounds.Width / 2f) * scale, client.Height / 2f - (bounds.Y + bounds.Height / 2f) * scale);
        }

        /// <summary>Pans, without zooming, so that bounds are inside the control if they weren't.</summary>
        public static void EnsureVisible(ITransformAdapter adapter, Rectangle bounds)
        {
            ControlAdapter controlAdapter = adapter as ControlAdapter;
            if (controlAdapter == null || controlAdapter.AdaptedControl == null)
            {
                return;
            }
            Rectangle client = controlAdapter.AdaptedControl.ClientRectangle;
            Rectangle onScreen = GdiUtil.Transform(adapter.Transform, bounds);
            if (client.Contains(onScreen))
            {
                return;
            }
            PointF t = adapter.Translation;
            adapter.Translation = new PointF(t.X + client.Width / 2f - (onScreen.X + onScreen.Width / 2f), t.Y + client.Height / 2f - (onScreen.Y + onScreen.Height / 2f));
        }
    }

    public class ViewingAdapter : ControlAdapter, IViewingContext
    {
        private readonly ITransformAdapter m_transformAdapter;

        public ViewingAdapter(ITransformAdapter transformAdapter)
        {
            m_transformAdapter = transformAdapter;
        }

        private Rectangle GetBounds(IEnumerable<object> items)
        {
            IPickingAdapter picker = AdaptedControl == null ? null : AdaptedControl.As<IPickingAdapter>();
            return picker == null ? Rectangle.Empty : picker.GetBounds(items);
        }

        public bool CanFrame(IEnumerable<object> items)
        {
            return items != null && items.Any();
        }

        public void Frame(IEnumerable<object> items)
        {
            TransformAdapters.Frame(m_transformAdapter, GetBounds(items));
        }

        public bool CanEnsureVisible(IEnumerable<object> items)
        {
            return CanFrame(items);
        }

        public void EnsureVisible(IEnumerable<object> items)
        {
            TransformAdapters.EnsureVisible(m_transformAdapter, GetBounds(items));
        }
    }

    public class CanvasAdapter : ControlAdapter
    {
        public Rectangle Bounds { get; set; }

        public Rectangle WindowBounds { get; set; }
    }

    public class HoverEventArgs<TObject, TPart> : EventArgs
    {
        public HoverEventArgs(TObject obj, TPart part, AdaptableControl control)
        {
            Object = obj;
            Part = part;
            AdaptableControl = control;
        }

        public TObject Object { get; private set; }

        public TPart Part { get; private set; }

        public AdaptableControl AdaptableControl { get; private set; }
    }

    /// <summary>Raises HoverStarted when the mouse rests over a picked item, HoverStopped when it moves off.</summary>
    public class HoverAdapter : ControlAdapter
    {
        private readonly Timer m_timer = new Timer();
        private object m_hoverObject;
        private Point m_lastPoint;

        public event EventHandler<HoverEventArgs<object, object>> HoverStarted;
        public event EventHandler HoverStopped;

        public HoverAdapter()
        {
            m_timer.Interval = 500;
            m_timer.Tick += (s, e) => StartHover();
        }

        public int HoverDelayTime
        {
            get { return m_timer.Interval; }
            set { m_timer.Interval = value; }
        }

        protected override void Bind(AdaptableControl control)
        {
            control.MouseMove += ControlMouseMove;
            control.MouseLeave += ControlMouseLeave;
        }

        protected override void Unbind(AdaptableControl control)
        {
            control.MouseMove -= ControlMouseMove;
            control.MouseLeave -= ControlMouseLeave;
        }

        private void ControlMouseMove(object sender, MouseEventArgs e)
        {
            m_lastPoint = e.Location;
            StopHover();
            m_timer.Start();
        }

        private void ControlMouseLeave(object sender, EventArgs e)
        {
            StopHover();
        }

        private void StartHover()
        {
            m_timer.Stop();
            IPickingAdapter picker = AdaptedControl == null ? null : AdaptedControl.As<IPickingAdapter>();
            DiagramHitRecord hit = picker == null ? null : picker.Pick(m_lastPoint);
            if (hit != null && hit.Item != null)
            {
                m_hoverObject = hit.Item;
                HoverStarted?.Invoke(this, new HoverEventArgs<object, object>(hit.Item, hit.Part, AdaptedControl));
            }
        }

        private void StopHover()
        {
            m_timer.Stop();
            if (m_hoverObject != null)
            {
                m_hoverObject = null;
                HoverStopped?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class ScrollbarAdapter : ControlAdapter
    {
        /// <summary>
        /// This stub discards both adapters and adds no scroll bars, whereas the framework's scroll
        /// bar adapter uses them to scroll the canvas over its bounds.
        /// </summary>
        public ScrollbarAdapter(ITransformAdapter transformAdapter, CanvasAdapter canvasAdapter)
        {
        }
    }

    public class AutoTranslateAdapter : ControlAdapter
    {
        /// <summary>
        /// The transform adapter is discarded here, so this stub never pans the canvas when a drag
        /// nears the control's edge, as the framework's adapter does.
        /// </summary>
        public AutoTranslateAdapter(ITransformAdapter transformAdapter)
        {
        }
    }

    /// <summary>
    /// Empty in this stub: dragging on the canvas draws no selection rectangle and selects nothing,
    /// unlike the framework's drag selector.
    /// </summary>
    public class RectangleDragSelector : ControlAdapter
    {
    }

    /// <summary>Pans with the middle mouse button.</summary>
    public class MouseTransformManipulator : ControlAdapter
    {
        private readonly ITransformAdapter m_transformAdapter;
        private Point m_last;
        private bool m_dragging;

        public MouseTransformManipulator(ITransformAdapter transformAdapter)
        {
            m_transformAdapter = transformAdapter;
        }

        protected override void Bind(AdaptableControl control)
        {
            control.MouseDown += (s, e) =>
            {
                m_dragging = e.Button == MouseButtons.Middle;
                m_last = e.Location;
            };
            control.MouseMove += (s, e) =>
            {
                if (m_dragging && AdaptedControl != null)
                {
                    PointF t = m_transformAdapter.Translation;
                    m_transformAdapter.Translation = new PointF(t.X + e.X - m_last.X, t.Y + e.Y - m_last.Y);
                    m_last = e.Location;
                }
            };
            control.MouseUp += (s, e) => m_dragging = false;
        }
    }

    /// <summary>Zooms with the mouse wheel.</summary>
    public class MouseWheelManipulator : ControlAdapter
    {
        private readonly ITransformAdapter m_transformAdapter;

        public MouseWheelManipulator(ITransformAdapter transformAdapter)
        {
            m_transformAdapter = transformAdapter;
        }

        protected override void Bind(AdaptableControl control)
        {
            control.MouseWheel += (s, e) =>
            {
                if (AdaptedControl == null)
                {
                    return;
                }
                float factor = e.Delta > 0 ? 1.1f : 1 / 1.1f;
                PointF scale = m_transformAdapter.Scale;
                m_transformAdapter.Scale = new PointF(scale.X * factor, scale.Y * factor);
            };
        }
    }

    public class GridAdapter : ControlAdapter
    {
        public bool Enabled { get; set; } = true;

        public int Spacing { get; set; } = 16;
    }

    /// <summary>
    /// Empty in this stub: clicking an item on the canvas doesn't change the selection, as the
    /// framework's selection adapter does.
    /// </summary>
    public class SelectionAdapter : ControlAdapter
    {
    }

    /// <summary>
    /// This stub only keeps the status service and handles no drag-and-drop on the control, unlike
    /// the framework's adapter.
    /// </summary>
    public class DragDropAdapter : ControlAdapter
    {
        public DragDropAdapter(IStatusService statusService)
        {
            StatusService = statusService;
        }

        public IStatusService StatusService { get; private set; }
    }

    /// <summary>Shows the context menu of the composed command providers on right click.</summary>
    public class ContextMenuAdapter : ControlAdapter
    {
        private readonly ICommandService m_commandService;
        private readonly IEnumerable<Lazy<IContextMenuCommandProvider>> m_providers;

        public ContextMenuAdapter(ICommandService commandService, IEnumerable<Lazy<IContextMenuCommandProvider>> providers)
        {
            m_commandService = commandService;
            m_providers = providers;
        }

        protected override void Bind(AdaptableControl control)
        {
            control.MouseUp += ControlMouseUp;
        }

        protected override void Unbind(AdaptableControl control)
        {
            control.MouseUp -= ControlMouseUp;
        }

        private void ControlMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || m_commandService == null || m_providers == null)
            {
                return;
            }
            IPickingAdapter picker = AdaptedControl.As<IPickingAdapter>();
            DiagramHitRecord hit = picker == null ? null : picker.Pick(e.Location);
            object target = hit == null ? null : hit.Item;
            List<object> commands = new List<object>();
            foreach (Lazy<IContextMenuCommandProvider> provider in m_providers)
            {
                commands.AddRange(provider.Value.GetCommands(AdaptedControl.Context, target));
            }
            m_commandService.RunContextMenu(commands, AdaptedControl.PointToScreen(e.Location));
        }
    }

    /// <summary>A small borderless window shown near the mouse.</summary>
    public class HoverBase : Form
    {
        public HoverBase()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackColor = SystemColors.Info;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }

    public class HoverLabel : HoverBase
    {
        private readonly Label m_label = new Label();

        public HoverLabel(string text)
        {
            m_label.Text = text;
            m_label.AutoSize = true;
            Controls.Add(m_label);
            Size = m_label.PreferredSize + new Size(4, 4);
        }

        public string Label
        {
            get { return m_label.Text; }
            set { m_label.Text = value; }
        }
    }
}
