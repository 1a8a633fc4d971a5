namespace DccValidationLib.Validations
{
    /// <summary>
    /// Kind of resource a file refers to.
    /// </summary>
    public enum ResourceType
    {
        Model = 0,
        DDS = 1,
        NULL = 2,
    }
}
