/*
 * Delegates for reporting percentage progress with a message, and completion.
 */
using Home.Internal.Migration.Content;



namespace Home.Internal.Migration.Content
{
    public delegate void ProgressHandler(int percentage, string msg);
    public delegate void CompletedHandler();
}
