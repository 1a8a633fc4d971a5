using System.Net;

namespace Belravel.Live.Client
{
    /// <summary>Interface wrapping a PlayStation 3 target.</summary>
    public interface IPs3Target
    {
        /// <summary>Name of target.</summary>
        string Name { get; }

        /// <summary>IPEndPoint of target.</summary>
        IPEndPoint IPEndPoint { get; }

        /// <summary> Handle of target. Meant only for internal use by LiveEdit. </summary>
        int Handle { get; }
    }
}
