namespace Belravel.Live.Client
{
    /// <summary>
    /// Interface wrapping a Vita target.
    /// </summary>
    public interface IVitaTarget
    {
        /// <summary>
        /// Name of target.
        /// </summary>
        string Name { get; set; }
    }
}
