/*
 * Declares delegate types for signalling completion and reporting text progress messages.
 */
namespace Home.Assets.Packaging
{
    public class Events
    {
        public delegate void CompletedHandler();

        public delegate void ProgressHandler(string msg);

    }
}
