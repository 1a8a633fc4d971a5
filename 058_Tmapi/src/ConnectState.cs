/*
 * Connection states of a target; CONNECTED is 0 and no member uses 4.
 */
namespace Tmapi
{
    public enum ConnectState : int
    {
        UNAVAILABLE = 5,
        IN_USE = 3,
        NOT_CONNECTED = 2,
        CONNECTING = 1,
        CONNECTED = 0
    }
}
