namespace DccValidationLib.Log
{
    /// <summary>
    /// Any Error entry stops the clothing checks early; warnings and info entries never do.
    /// </summary>
    /// <remarks>
    /// 051 names the most severe level Fatal; it means Error here, and its one line is written
    /// Error. No alias member: LogEntry prints the severity's name, and an alias of Error would
    /// print as "Fatal".
    /// </remarks>
    public enum LogSeverity
    {
        Error = 0,
        Warning = 1,
        Info = 2,
    }
}
