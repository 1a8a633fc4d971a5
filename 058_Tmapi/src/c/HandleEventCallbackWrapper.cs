/*
 * One shared static event handler slot, null until set; assigning a new handler replaces the
 * previous one.
 */
namespace Tmapi.c
{
    internal static class HandleEventCallbackWrapper
    {
        // Fields
        public static HandleEventCallbackDelegate s_handler = null;
    }
}
