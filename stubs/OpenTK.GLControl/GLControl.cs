// Stand-in for the outside OpenGL WinForms control (OpenTK.GLControl), which is not among the
// packages that restore here. Plain: it creates no OpenGL context, so no GL surface exists and
// the drawing code of a derived view never runs; everything else a view does (layout, input,
// loading its data) works as on any UserControl.
using System;
using System.Windows.Forms;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        /// <summary>
        /// Whether the GL surface (window and context) has been created. This stand-in never
        /// creates one, so views that draw only when it exists skip their GL calls.
        /// </summary>
        public new bool IsHandleCreated
        {
            get { return false; }
        }

        /// <summary>
        /// Queues a redraw of the GL surface; as there is none, nothing is queued (as a control
        /// without a handle ignores Invalidate). Without this, a view that invalidates on every
        /// idle tick would keep the message loop from ever reaching other windows' events.
        /// </summary>
        public new void Invalidate()
        {
        }

        /// <summary>
        /// Presents the back buffer; with no GL surface there is nothing to present.
        /// </summary>
        public void SwapBuffers()
        {
        }

        /// <summary>
        /// Makes the control's context current; there is none in this stand-in.
        /// </summary>
        public void MakeCurrent()
        {
        }
    }
}
