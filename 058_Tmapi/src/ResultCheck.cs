/*
 * Classifies a Result by its sign alone, so S_PENDING (1) and S_NO_MSG (3) count as succeeded and
 * E_ERROR (int.MinValue) counts as failed.
 */
namespace Tmapi
{
    public class ResultCheck
    {
        // Methods
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool Succeeded(Result res)
        {
            return (int)res >= 0;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool Failed(Result res)
        {
            return (int)res < 0;
        }
    }
}
