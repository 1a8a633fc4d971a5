namespace DccValidationLib.FileSize
{
    /// <summary>
    /// Units for size limits; KB and KB1000 are separate units, so a limit's unit must be chosen
    /// with care.
    /// </summary>
    /// <remarks>
    /// 051 spells KB1000 Megabyte (its "512 megabytes" scene file limit): an alias of KB1000, the
    /// unit that prints as MB.
    /// </remarks>
    public enum FileSizeUnit
    {
        B = 0,
        KB = 1,
        KB1000 = 2,

        Megabyte = KB1000,
    }
}
