namespace DccValidationLib.Limits
{
    /// <summary>
    /// Kinds of content that asset limits can be defined for.
    /// </summary>
    public enum AssetType
    {
        PublicSpace = 0,
        PersonalSpace = 1,
        Clubhouse = 2,
        VideoSpace = 3,
        Game16Space = 4,
        Game32Space = 5,
        Game60Space = 6,
        PublicNoVideo = 7,
        PersonalVideoSpace = 8,
        Active = 9,
        Furniture = 10,
    }
}
