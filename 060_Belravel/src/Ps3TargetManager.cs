using System.Runtime.InteropServices;

namespace Belravel {
namespace Live {
namespace Client {
    /// <summary>
    ///   Manages PS3 target connections.
    /// </summary>
    public class Ps3TargetManager
    {
        /// <summary>
        /// Set once by the static constructor; every instance checks it before it can be used.
        /// </summary>
        private static bool s_tmApiLoaded;

        /// <summary>
        ///   Create a new PS3 target manager.
        /// </summary>
        public Ps3TargetManager()
        {
            if ( !s_tmApiLoaded ) 
            {
                throw new LiveInternalErrorException("Couldn't load the PS3 Target Manager .dll");
            }
        }

        static Ps3TargetManager()
        {
            try
            {
                // If the native comms library can't be loaded or initialised, this raises an
                // SEHException, which marks the API as unavailable.
                Native.SNPS3InitTargetComms();
            }
            catch (SEHException)
            {
                Ps3TargetManager.s_tmApiLoaded = false;
                return;
            }

            Ps3TargetManager.s_tmApiLoaded = true;
        }
    } // end Ps3TargetManager
} // end namespace Client
} // end namespace Live
} // end namespace Belravel
