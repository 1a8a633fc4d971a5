/*
 * Abstracts showing a popup menu at a point relative to a given control.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Home.Project.View.Interfaces
{
    public interface IContextMenu
    {
        void Show(Control control, Point position);
    }
}
