using Home.Scripting.Attributes;
using Home.Core;
using log4net;

namespace LanvalioApi.Core.Communication
{
    /// <summary>
    /// Result codes for operations with the TargetManager, can be accessed through the TargetException's ResultCode.
    /// </summary>
    [LanvalioEnumDoc("TargetResult", "Result codes for operations with the Target Manager, can be accessed through the TargetException's ResultCode")]
    [LanvalioVersion("1.55")]
    [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    [LanvalioAuthor("author_one@devteam.example")]
    [LanvalioExample("Examples/target_result_example.py")]
    public enum TargetResult
    {
        /// <summary>
        /// The operation succeeded
        /// </summary>
        [LanvalioFieldDoc("SUCCEEDED", "The operation succeeded")]
        SUCCEEDED = 0x00000000,

        /// <summary>
        /// Failed to start the TargetManager
        /// </summary>
        [LanvalioFieldDoc("TM_FAILED_TO_START", "Failed to start the Target Manager")]
        TM_FAILED_TO_START = -2,

        /// <summary>
        /// The operation failed due to a communications error with the target
        /// </summary>
        [LanvalioFieldDoc("TARGET_COMMS_ERROR", "The operation failed due to a communications error with the target")]
        TARGET_COMMS_ERROR = -5,

        /// <summary>
        /// The operation failed because the specified target was in use
        /// </summary>
        [LanvalioFieldDoc("TARGET_IN_USE", "The operation failed because the specified target was in use")]
        TARGET_IN_USE = -9,

        /// <summary>
        /// The operation failed because there were no targets in the TargetManager
        /// </summary>
        [LanvalioFieldDoc("TM_NO_TARGETS", "The operation failed because there were no targets in the Target Manager")]
        TM_NO_TARGETS = -19,

        /// <summary>
        /// The operation failed because the target could not be found
        /// </summary>
        [LanvalioFieldDoc("TARGET_NOT_FOUND", "The operation failed because the target could not be found")]
        TARGET_NOT_FOUND = -100,

        /// <summary>
        /// The operation failed because the target was not connected
        /// </summary>
        [LanvalioFieldDoc("TARGET_NOT_CONNECTED", "The operation failed because the target was not connected")]
        TARGET_NOT_CONNECTED = -101,

        /// <summary>
        /// The operation failed because the Target Manager was not initialized, call TargetManager.Initialize()
        /// </summary>
        [LanvalioFieldDoc("TM_NOT_INITIALISED", "The operation failed because the Target Manager was not initialized, call TargetManager.Initialize()")]
        TM_NOT_INITIALIZED = -102,

        /// <summary>
        /// The operation failed due to an unrecognised error
        /// </summary>
        [LanvalioFieldDoc("FAILED", "The operation failed due to an unrecognised error")]
        FAILED = -200,
    }
}
