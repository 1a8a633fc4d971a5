namespace Belravel.Live.Client
{
    /// <summary>Decorator pattern class that wraps a <see cref="ILiveItem"/> instance.</summary>
    public interface ILiveItemDecorator : ILiveItem
    {
        /// <summary> Gets the underlying decorated instance. </summary>
        ILiveItem DecoratedItem { get; }
    }
}
