// Stand-in for the outside Belravel.Atf framework: Controls.Adaptable.DiagramTheme, the fonts, brushes and pens
// the diagram renderers share, with pens registered by name. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;

namespace Belravel.Atf.Controls.Adaptable
{
    /// <summary>Fonts, brushes and pens of diagrams, shared by the renderers.</summary>
    [Export(typeof(DiagramTheme))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DiagramTheme : IDisposable
    {
        private readonly Dictionary<string, Pen> m_customPens = new Dictionary<string, Pen>();

        public event EventHandler Redraw;

        public DiagramTheme()
        {
            Font = new Font(FontFamily.GenericSansSerif, 8);
            TextBrush = new SolidBrush(Color.Black);
            OutlinePen = new Pen(Color.Black);
            FillBrush = new SolidBrush(Color.WhiteSmoke);
            SelectedPen = new Pen(Color.Tomato, 3);
            LastSelectedPen = new Pen(Color.Orange, 3);
            HotPen = new Pen(Color.Yellow, 2);
            GhostedPen = new Pen(Color.Gray);
        }

        public Font Font { get; set; }

        public Brush TextBrush { get; set; }

        public Pen OutlinePen { get; set; }

        public Brush FillBrush { get; set; }

        public Pen SelectedPen { get; set; }

        public Pen LastSelectedPen { get; set; }

        public Pen HotPen { get; set; }

        public Pen GhostedPen { get; set; }

        public void RegisterCustomPen(string name, Pen pen)
        {
            m_customPens[name] = pen;
            Redraw?.Invoke(this, EventArgs.Empty);
        }

        public Pen GetCustomPen(string name)
        {
            Pen pen;
            return name != null && m_customPens.TryGetValue(name, out pen) ? pen : null;
        }

        public Pen GetPen(DiagramDrawingStyle style)
        {
            switch (style)
            {
                case DiagramDrawingStyle.Selected:
                    return SelectedPen;
                case DiagramDrawingStyle.LastSelected:
                    return LastSelectedPen;
                case DiagramDrawingStyle.Hot:
                    return HotPen;
                case DiagramDrawingStyle.Ghosted:
                    return GhostedPen;
                default:
                    return OutlinePen;
            }
        }

        public void Dispose()
        {
            Font.Dispose();
        }
    }
}
