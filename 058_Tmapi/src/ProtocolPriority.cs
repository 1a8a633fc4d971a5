/*
 * Protocol priority as an int, with a single named value, DEFAULT, at 128.
 */
namespace Tmapi
{
    public enum ProtocolPriority : int
    {
        DEFAULT = 128
    }
}
