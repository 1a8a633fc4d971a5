namespace Home.ObjectEditor.Commands
{
    /// <summary>
    /// A plug-in whose commands can be listened to.
    /// </summary>
    public interface ICommandListenable
    {
        CommandListener CommandListener { get; }
    }
}
