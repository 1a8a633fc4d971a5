using Home.Editors.Viewer;

namespace Home.Project.View
{
    /// <summary>
    /// The views ask the viewer to redraw what it shows before the selection moves on.
    /// </summary>
    public static class ViewerExtensions
    {
        public static void InvalidateView(this Viewer viewer)
        {
            viewer.Invalidate(true);
        }
    }
}
