/*
 * Declares a single-method contract for views that can display data.
 */
namespace Home.Editors.Viewer.Views
{
    public interface IDisplay
    {
        void DisplayData();
    }
}
