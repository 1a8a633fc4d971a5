/*
 * One shared static handler slot for target enumeration, null until set; a new assignment replaces
 * the old handler.
 */
namespace Tmapi.c
{
    internal static class EnumTargetsCallbackWrapper
    {
        // Fields
        public static EnumTargetsCallbackDelegate s_handler = null;
    }
}
