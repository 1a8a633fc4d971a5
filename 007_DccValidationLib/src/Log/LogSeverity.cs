namespace DccValidationLib.Log
{
    /// <summary>
    /// Any Error entry stops the clothing checks early; warnings and info entries never do.
    /// </summary>
    public enum LogSeverity
    {
        Error = 0,
        Warning = 1,
        Info = 2,
    }
}
