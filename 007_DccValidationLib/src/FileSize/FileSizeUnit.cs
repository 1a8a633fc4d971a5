namespace DccValidationLib.FileSize
{
    /// <summary>
    /// Units for size limits; KB and KB1000 are separate units, so a limit's unit must be chosen
    /// with care.
    /// </summary>
    public enum FileSizeUnit
    {
        B = 0,
        KB = 1,
        KB1000 = 2,
    }
}
