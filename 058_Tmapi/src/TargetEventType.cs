namespace Tmapi
{
    /// <summary>
    /// The value 3 has no name, and UNKNOWN sits apart at 20.
    /// </summary>
    public enum TargetEventType : int
    {
        TTY_STREAM_DELETED = 13,
        TTY_STREAM_ADDED = 12,
        POWER_STATUS_CHANGE = 11,
        MODULE_STOPPED_REMOVE = 10,
        MODULE_STOPPED = 9,
        MODULE_DONE_RESIDENT = 8,
        MODULE_DONE_REMOVE = 7,
        MODULE_RUNNING = 6,
        MODULE_LOAD = 5,
        DETAILS = 4,
        RESET_END = 2,
        RESET_STARTED = 1,
        UNKNOWN = 20,
        UNIT_STATUS_CHANGE = 0
    }
}
