using Home.Editors.Viewer.Views;
using System.Windows.Forms;

namespace Home.Editors.Viewer
{
    /// <summary>
    /// Raised with the display and the thumbnail format (1 small, 2 large, 3 publisher) when a
    /// screenshot of the view is to be saved; the host chooses the file.
    /// </summary>
    public delegate void SaveScreenshotHandler(IDisplay display, object format);

    public partial class Viewer
    {
        public event SaveScreenshotHandler SaveScreenshot;

        /// <summary>
        /// Removes the shown display, leaving the viewer empty.
        /// </summary>
        public void RemoveContent()
        {
            Settings.glView = null;
            if (ctrl != null)
            {
                Controls.Remove(ctrl);
                ctrl.Dispose();
                ctrl = null;
            }
        }
    }
}
