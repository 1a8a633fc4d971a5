/*
 * Event categories as ints from 100 to 106, with UNKNOWN set apart at 120.
 */
namespace Tmapi
{
    public enum EventType : int
    {
        UNKNOWN = 120,
        PAD_NOTIFY = 106,
        FILE_TRACE = 105,
        PAD = 104,
        FTP = 103,
        SYSTEM = 102,
        TARGET = 101,
        TTY = 100,
    }
}
