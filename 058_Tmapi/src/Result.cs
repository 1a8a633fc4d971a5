/*
 * Status codes returned by the Api wrappers; ResultCheck treats zero and positive values as
 * success and negatives as failure, and E_ERROR is int.MinValue.
 */
namespace Tmapi
{
    public enum Result : int
    {
        E_ERROR = -2147483648,
        E_BAD_ALIGN = -28,
        E_DEPRECATED = -27,
        E_DATA_TOO_LONG = -26,
        E_INSUFFICIENT_DATA = -25,
        E_EXISTING_CALLBACK = -24,
        E_DECI_ERROR = -23,
        E_BUSY = -22,
        E_BAD_PARAM = -21,
        E_NO_SEL = -20,
        E_NO_TARGETS = -19,
        E_BAD_MEMSPACE = -18,
        E_TARGET_RUNNING = -17,
        /// <summary>
        /// No member has the value -16, so casting -16 to Result shows only the number.
        /// </summary>
        E_DLL_NOT_INITIALISED = -15,
        E_TM_VERSION = -14,
        E_NOT_LISTED = -13,
        E_OUT_OF_MEM = -12,
        E_BAD_UNIT = -11,
        E_LOAD_ELF_FAILED = -10,
        E_TARGET_IN_USE = -9,
        E_HOST_NOT_FOUND = -8,
        E_TIMEOUT = -7,
        E_TM_COMMS_ERR = -6,
        E_COMMS_ERR = -5,
        E_NOT_CONNECTED = -4,
        E_BAD_TARGET = -3,
        E_TM_NOT_RUNNING = -2,
        E_NOT_IMPL = -1,
        S_NO_MSG = 3,
        S_CONNECTED = 2,
        S_PENDING = 1,
        S_Ok = 0
    }
}
