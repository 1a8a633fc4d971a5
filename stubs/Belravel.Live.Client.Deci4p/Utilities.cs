// Stand-in for the live-edit client implementation that LiveFactory loads (a device link): what
// LiveFactory asks of it by reflection (Utilities.Deci3Supported/Deci4pSupported) and the Vita
// target it creates. See LiveHost.cs.
namespace Belravel.Live.Client
{
    /// <summary>What this client implementation supports.</summary>
    public static class Utilities
    {
        /// <summary>No deci3 (IPs3Target) connections here: there is no IPs3TargetManager.</summary>
        public static bool Deci3Supported()
        {
            return false;
        }

        /// <summary>Vita targets are reached by name (see <see cref="LiveConnection.Connect(IVitaTarget)"/>).</summary>
        public static bool Deci4pSupported()
        {
            return true;
        }
    }

    /// <summary>A Vita target, known by its name.</summary>
    public class VitaTarget : IVitaTarget
    {
        public string Name { get; set; }
    }
}
