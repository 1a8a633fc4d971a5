// Stand-in for the outside Belravel.Atf framework: Controls.Adaptable picking and layout contracts
// (IPickingAdapter, DiagramHitRecord, DiagramDrawingStyle, ILayoutConstraint). Written from this project's callers.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Belravel.Atf.Controls.Adaptable
{
    public enum DiagramDrawingStyle
    {
        Normal,
        Selected,
        LastSelected,
        Hot,
        Ghosted,
        Hidden,
        DragSource,
        DropTarget,
        Error
    }

    /// <summary>What a pick hit: the item and the part of it.</summary>
    public class DiagramHitRecord
    {
        public DiagramHitRecord()
        {
        }

        public DiagramHitRecord(object item)
        {
            Item = item;
        }

        public DiagramHitRecord(object item, object part)
        {
            Item = item;
            Part = part;
        }

        public object Item { get; set; }

        public object Part { get; set; }
    }

    public interface IPickingAdapter
    {
        DiagramHitRecord Pick(Point pickPoint);

        IEnumerable<object> Pick(Region pickRegion);

        Rectangle GetBounds(IEnumerable<object> items);
    }

    public interface ILayoutConstraint
    {
        bool Enabled { get; }

        Rectangle Constrain(Rectangle bounds, BoundsSpecified specified);
    }
}
