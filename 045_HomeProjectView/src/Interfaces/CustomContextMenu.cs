/*
 * Wraps an existing ContextMenuStrip behind IContextMenu so the view can show that strip through
 * the interface.
 */
using System.Windows.Forms;

namespace Home.Project.View.Interfaces
{
    public class CustomContextMenu : IContextMenu
    {
        private ContextMenuStrip m_ctxStrip;

        public CustomContextMenu(ContextMenuStrip ctrl)
        {
            m_ctxStrip = ctrl;
        }

        /// <summary>
        /// The position is taken relative to the client area of the given control.
        /// </summary>
        public void Show(Control control, System.Drawing.Point position)
        {
            m_ctxStrip.Show(control, position);
        }
    }
}
