/*
 * One shared static handler slot, null until set; assigning a new handler replaces any earlier
 * one.
 */
namespace Tmapi.c
{
    internal static class CustomProtocolCallbackWrapper
    {
        // Fields
        public static CustomProtocolCallbackDelegate s_handler = null;
    }
}
