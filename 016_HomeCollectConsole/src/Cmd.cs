namespace Home.Collect.Console
{
    /// <summary>
    /// Positions of the command line arguments.
    /// </summary>
    enum Cmd
    {
        Build = 0,
        Files = 1
    }
}
