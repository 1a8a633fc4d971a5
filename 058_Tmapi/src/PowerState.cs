/*
 * Power states of a target; UNKNOWN is 4 and no member uses 3.
 */
namespace Tmapi
{
    public enum PowerState : int
    {
        SWITCHING_ON = 5,
        SUSPENDED = 2,
        ON = 1,
        OFF = 0,
        UNKNOWN = 4
    }
}
