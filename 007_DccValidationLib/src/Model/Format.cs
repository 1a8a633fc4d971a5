namespace DccValidationLib.Model
{
    /// <summary>
    /// Whether a texture map is generated or comes from a resource file.
    /// </summary>
    public enum Format
    {
        generated = 0,
        resource = 1,
    }
}
