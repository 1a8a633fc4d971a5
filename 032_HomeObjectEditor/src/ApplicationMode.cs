namespace Home.ObjectEditor
{
    /// <summary>
    /// How the object editor was started.
    /// </summary>
    public enum ApplicationMode
    {
        GUI,
        CommandLineScript
    }
}
