namespace DccValidationLib.Limits
{
    /// <summary>
    /// Features a piece of content can include.
    /// </summary>
    public enum FeatureType
    {
        InventoryItem = 0,
        Furniture = 1,
        VideoPlayback = 2,
        WebBrowser = 3,
        FlashPlayer = 4,
    }
}
