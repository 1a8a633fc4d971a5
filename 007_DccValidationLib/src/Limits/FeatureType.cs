namespace DccValidationLib.Limits
{
    /// <summary>
    /// Features a piece of content can include.
    /// </summary>
    /// <remarks>
    /// 036 spells them Inventory, Video, Browser and Flash: aliases of InventoryItem,
    /// VideoPlayback, WebBrowser and FlashPlayer.
    /// </remarks>
    public enum FeatureType
    {
        InventoryItem = 0,
        Furniture = 1,
        VideoPlayback = 2,
        WebBrowser = 3,
        FlashPlayer = 4,

        Inventory = InventoryItem,
        Video = VideoPlayback,
        Browser = WebBrowser,
        Flash = FlashPlayer,
    }
}
