/*
 * Declares a parameterless void delegate type for cancel notifications.
 */
namespace Home.Editors
{
    public delegate void CancelEventHandler();
}
