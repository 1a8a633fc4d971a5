// Stand-in for the outside Belravel.Atf framework: Controls.Adaptable.Graphs (graph and circuit contracts,
// the diagram theme, graph and circuit renderers and the graph adapters). Plain stand-in: the renderers lay
// nodes out by their bounds and draw boxes, lines and labels only, enough for the code to run and pick.
// Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Belravel.Atf.Adaptation;

namespace Belravel.Atf.Controls.Adaptable.Graphs
{
    public interface IGraphNode
    {
        string Name { get; }

        Rectangle Bounds { get; }
    }

    /// <summary>Where an edge attaches to a node (a pin, for circuits).</summary>
    public interface IEdgeRoute
    {
    }

    public interface IGraphEdge<TNode>
        where TNode : class, IGraphNode
    {
        TNode FromNode { get; }

        TNode ToNode { get; }

        string Label { get; }
    }

    public interface IGraphEdge<TNode, TEdgeRoute> : IGraphEdge<TNode>
        where TNode : class, IGraphNode
        where TEdgeRoute : class, IEdgeRoute
    {
        TEdgeRoute FromRoute { get; }

        TEdgeRoute ToRoute { get; }
    }

    public interface IGraph<TNode, TEdge, TEdgeRoute>
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        IEnumerable<TNode> Nodes { get; }

        IEnumerable<TEdge> Edges { get; }
    }

    public interface ICircuitPin : IEdgeRoute
    {
        string Name { get; }

        string TypeName { get; }

        int Index { get; }

        bool AllowFanIn { get; }

        bool AllowFanOut { get; }
    }

    public interface ICircuitElementType
    {
        string Name { get; }

        Size InteriorSize { get; }

        Image Image { get; }

        IList<ICircuitPin> Inputs { get; }

        IList<ICircuitPin> Outputs { get; }
    }

    public interface ICircuitElement : IGraphNode
    {
        ICircuitElementType Type { get; }
    }

    public interface IAnnotation
    {
        string Text { get; }

        Point Location { get; }

        Rectangle Bounds { get; }

        void SetTextSize(Size size);
    }

    public interface IAnnotatedDiagram
    {
        IEnumerable<IAnnotation> Annotations { get; }
    }

    public class GraphHitRecord<TNode, TEdge, TEdgeRoute> : DiagramHitRecord
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        public GraphHitRecord()
        {
        }

        public GraphHitRecord(TNode node, TEdgeRoute route)
            : base(node, route)
        {
            Node = node;
            FromRoute = route;
        }

        public GraphHitRecord(TEdge edge)
            : base(edge)
        {
            Edge = edge;
        }

        public TNode Node { get; set; }

        public TEdge Edge { get; set; }

        public TEdgeRoute FromRoute { get; set; }

        public TEdgeRoute ToRoute { get; set; }
    }

    public interface IGraphAdapter<TNode, TEdge, TEdgeRoute>
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        DiagramDrawingStyle GetStyle(object item);

        void SetStyle(object item, DiagramDrawingStyle style);

        void ResetStyle(object item);

        GraphHitRecord<TNode, TEdge, TEdgeRoute> Pick(Point p);

        IEnumerable<TNode> Pick(Region pickRegion);

        Rectangle GetBounds(IEnumerable<TNode> nodes);
    }

    public abstract class GraphRenderer<TNode, TEdge, TEdgeRoute> : IDisposable
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        public event EventHandler Redraw;

        public abstract void Draw(TNode node, DiagramDrawingStyle style, Graphics g);

        public abstract void Draw(TEdge edge, DiagramDrawingStyle style, Graphics g);

        public abstract Rectangle GetBounds(TNode node, Graphics g);

        public virtual Rectangle GetBounds(IEnumerable<TNode> nodes, Graphics g)
        {
            Rectangle result = Rectangle.Empty;
            bool first = true;
            foreach (TNode node in nodes)
            {
                Rectangle bounds = GetBounds(node, g);
                result = first ? bounds : Rectangle.Union(result, bounds);
                first = false;
            }
            return result;
        }

        public abstract GraphHitRecord<TNode, TEdge, TEdgeRoute> Pick(IGraph<TNode, TEdge, TEdgeRoute> graph, TEdge priorityEdge, Point p, Graphics g);

        protected void OnRedraw()
        {
            Redraw?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>Circuits as labelled boxes at their bounds, wires as straight lines between box centres.</summary>
    public class CircuitRenderer<TElement, TWire, TPin> : GraphRenderer<TElement, TWire, TPin>
        where TElement : class, ICircuitElement
        where TWire : class, IGraphEdge<TElement, TPin>
        where TPin : class, ICircuitPin, IEdgeRoute
    {
        private readonly DiagramTheme m_theme;

        public CircuitRenderer(DiagramTheme theme)
        {
            m_theme = theme;
            m_theme.Redraw += (s, e) => OnRedraw();
        }

        public DiagramTheme Theme
        {
            get { return m_theme; }
        }

        public override Rectangle GetBounds(TElement element, Graphics g)
        {
            Rectangle bounds = element.Bounds;
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                return bounds;
            }
            SizeF text = g.MeasureString(element.Name ?? string.Empty, m_theme.Font);
            return new Rectangle(bounds.Location, new Size((int)text.Width + 16, (int)text.Height + 16));
        }

        public override void Draw(TElement element, DiagramDrawingStyle style, Graphics g)
        {
            if (style == DiagramDrawingStyle.Hidden)
            {
                return;
            }
            Rectangle bounds = GetBounds(element, g);
            g.FillRectangle(m_theme.FillBrush, bounds);
            g.DrawRectangle(m_theme.GetPen(style), bounds);
            g.DrawString(element.Name ?? string.Empty, m_theme.Font, m_theme.TextBrush, bounds.X + 4, bounds.Y + 4);
        }

        public override void Draw(TWire wire, DiagramDrawingStyle style, Graphics g)
        {
            if (style == DiagramDrawingStyle.Hidden || wire.FromNode == null || wire.ToNode == null)
            {
                return;
            }
            Pen pen = (wire.FromRoute != null ? m_theme.GetCustomPen(wire.FromRoute.TypeName) : null) ?? m_theme.GetPen(style);
            g.DrawLine(pen, Center(GetBounds(wire.FromNode, g)), Center(GetBounds(wire.ToNode, g)));
        }

        private static Point Center(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public override GraphHitRecord<TElement, TWire, TPin> Pick(IGraph<TElement, TWire, TPin> graph, TWire priorityEdge, Point p, Graphics g)
        {
            foreach (TElement element in graph.Nodes.Reverse())
            {
                if (GetBounds(element, g).Contains(p))
                {
                    return new GraphHitRecord<TElement, TWire, TPin>(element, null);
                }
            }
            foreach (TWire wire in graph.Edges)
            {
                if (wire.FromNode == null || wire.ToNode == null)
                {
                    continue;
                }
                using (GraphicsPath path = new GraphicsPath())
                using (Pen pen = new Pen(Color.Black, 6))
                {
                    path.AddLine(Center(GetBounds(wire.FromNode, g)), Center(GetBounds(wire.ToNode, g)));
                    if (path.IsOutlineVisible(p, pen))
                    {
                        return new GraphHitRecord<TElement, TWire, TPin>(wire);
                    }
                }
            }
            return new GraphHitRecord<TElement, TWire, TPin>();
        }
    }

    /// <summary>Draws the context's graph with the renderer, and picks in it.</summary>
    public class GraphAdapter<TNode, TEdge, TEdgeRoute> : ControlAdapter, IGraphAdapter<TNode, TEdge, TEdgeRoute>, IPickingAdapter
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        private readonly GraphRenderer<TNode, TEdge, TEdgeRoute> m_renderer;
        private readonly ITransformAdapter m_transformAdapter;
        private readonly Dictionary<object, DiagramDrawingStyle> m_styles = new Dictionary<object, DiagramDrawingStyle>();

        public GraphAdapter(GraphRenderer<TNode, TEdge, TEdgeRoute> renderer, ITransformAdapter transformAdapter)
        {
            m_renderer = renderer;
            m_transformAdapter = transformAdapter;
        }

        public GraphRenderer<TNode, TEdge, TEdgeRoute> Renderer
        {
            get { return m_renderer; }
        }

        private IGraph<TNode, TEdge, TEdgeRoute> Graph
        {
            get { return AdaptedControl == null ? null : AdaptedControl.ContextAs<IGraph<TNode, TEdge, TEdgeRoute>>(); }
        }

        protected override void Bind(AdaptableControl control)
        {
            control.Paint += ControlPaint;
            m_renderer.Redraw += RendererRedraw;
        }

        protected override void Unbind(AdaptableControl control)
        {
            control.Paint -= ControlPaint;
            m_renderer.Redraw -= RendererRedraw;
        }

        private void RendererRedraw(object sender, EventArgs e)
        {
            if (AdaptedControl != null)
            {
                AdaptedControl.Invalidate();
            }
        }

        private void ControlPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            IGraph<TNode, TEdge, TEdgeRoute> graph = Graph;
            if (graph == null)
            {
                return;
            }
            Matrix saved = e.Graphics.Transform;
            e.Graphics.Transform = m_transformAdapter.Transform;
            foreach (TEdge edge in graph.Edges)
            {
                m_renderer.Draw(edge, GetStyle(edge), e.Graphics);
            }
            foreach (TNode node in graph.Nodes)
            {
                m_renderer.Draw(node, GetStyle(node), e.Graphics);
            }
            e.Graphics.Transform = saved;
        }

        public DiagramDrawingStyle GetStyle(object item)
        {
            DiagramDrawingStyle style;
            if (m_styles.TryGetValue(item, out style))
            {
                return style;
            }
            ISelectionContext selection = AdaptedControl == null ? null : AdaptedControl.ContextAs<ISelectionContext>();
            if (selection != null && selection.SelectionContains(item))
            {
                return Equals(selection.LastSelected, item) ? DiagramDrawingStyle.LastSelected : DiagramDrawingStyle.Selected;
            }
            return DiagramDrawingStyle.Normal;
        }

        public void SetStyle(object item, DiagramDrawingStyle style)
        {
            m_styles[item] = style;
        }

        public void ResetStyle(object item)
        {
            m_styles.Remove(item);
        }

        public GraphHitRecord<TNode, TEdge, TEdgeRoute> Pick(Point p)
        {
            IGraph<TNode, TEdge, TEdgeRoute> graph = Graph;
            if (graph == null || AdaptedControl == null)
            {
                return new GraphHitRecord<TNode, TEdge, TEdgeRoute>();
            }
            p = GdiUtil.InverseTransform(m_transformAdapter.Transform, p);
            using (Graphics g = AdaptedControl.CreateGraphics())
            {
                return m_renderer.Pick(graph, null, p, g);
            }
        }

        public IEnumerable<TNode> Pick(Region pickRegion)
        {
            IGraph<TNode, TEdge, TEdgeRoute> graph = Graph;
            List<TNode> result = new List<TNode>();
            if (graph == null || AdaptedControl == null)
            {
                return result;
            }
            using (Graphics g = AdaptedControl.CreateGraphics())
            {
                RectangleF rect = GdiUtil.InverseTransform(m_transformAdapter.Transform, pickRegion.GetBounds(g));
                foreach (TNode node in graph.Nodes)
                {
                    if (m_renderer.GetBounds(node, g).IntersectsWith(Rectangle.Round(rect)))
                    {
                        result.Add(node);
                    }
                }
            }
            return result;
        }

        public Rectangle GetBounds(IEnumerable<TNode> nodes)
        {
            if (AdaptedControl == null)
            {
                return Rectangle.Empty;
            }
            using (Graphics g = AdaptedControl.CreateGraphics())
            {
                return m_renderer.GetBounds(nodes, g);
            }
        }

        DiagramHitRecord IPickingAdapter.Pick(Point pickPoint)
        {
            return Pick(pickPoint);
        }

        IEnumerable<object> IPickingAdapter.Pick(Region pickRegion)
        {
            return Pick(pickRegion).Cast<object>();
        }

        Rectangle IPickingAdapter.GetBounds(IEnumerable<object> items)
        {
            return GetBounds(items.AsIEnumerable<TNode>());
        }
    }

    public class GraphNodeEditAdapter<TNode, TEdge, TEdgeRoute> : ControlAdapter
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        public GraphNodeEditAdapter(GraphRenderer<TNode, TEdge, TEdgeRoute> renderer, IGraphAdapter<TNode, TEdge, TEdgeRoute> graphAdapter, ITransformAdapter transformAdapter)
        {
            Renderer = renderer;
            GraphAdapter = graphAdapter;
        }

        public GraphRenderer<TNode, TEdge, TEdgeRoute> Renderer { get; private set; }

        public IGraphAdapter<TNode, TEdge, TEdgeRoute> GraphAdapter { get; private set; }
    }

    public class GraphEdgeEditAdapter<TNode, TEdge, TEdgeRoute> : ControlAdapter
        where TNode : class, IGraphNode
        where TEdge : class, IGraphEdge<TNode, TEdgeRoute>
        where TEdgeRoute : class, IEdgeRoute
    {
        public GraphEdgeEditAdapter(GraphRenderer<TNode, TEdge, TEdgeRoute> renderer, IGraphAdapter<TNode, TEdge, TEdgeRoute> graphAdapter, ITransformAdapter transformAdapter)
        {
            Renderer = renderer;
            GraphAdapter = graphAdapter;
        }

        public GraphRenderer<TNode, TEdge, TEdgeRoute> Renderer { get; private set; }

        public IGraphAdapter<TNode, TEdge, TEdgeRoute> GraphAdapter { get; private set; }
    }

    public class AnnotationAdapter : ControlAdapter
    {
        public AnnotationAdapter(DiagramTheme theme)
        {
            Theme = theme;
        }

        public DiagramTheme Theme { get; private set; }
    }

    public class LabelEditAdapter : ControlAdapter
    {
        public LabelEditAdapter(DiagramTheme theme)
        {
            Theme = theme;
        }

        public DiagramTheme Theme { get; private set; }
    }
}
