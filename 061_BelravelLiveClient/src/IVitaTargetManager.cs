namespace Belravel.Live.Client
{
    /// <summary>
    /// Interface wrapping a Vita target manager.
    /// </summary>
    public interface IVitaTargetManager
    {
        /// <summary>
        /// Gets the default target name.
        /// </summary>
        string GetDefaultVitaTargetName();

        /// <summary>
        /// Gets a list of targetnames to which we can connect.
        /// </summary>
        string[] GetVitaTargetNames();
    }
}
