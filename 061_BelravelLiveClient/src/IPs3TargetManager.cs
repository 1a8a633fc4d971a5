namespace Belravel.Live.Client
{
    /// <summary>Interface for retrieving information about PlayStation 3 targets.</summary>
    public interface IPs3TargetManager
    {
        /// <summary>
        /// Gets list of available IPs3Targets.
        /// </summary>
        IPs3Target[] GetTargets();

        /// <summary>
        /// Find Ps3Target by name.
        /// </summary>
        /// <param name="name">Name of target to find.</param>
        /// <returns>IPs3Target if target is found, null otherwise.</returns>
        IPs3Target FindTarget(string name);
    }
}
