/*
 * Defines the callback signature and the severity levels that validation and packaging code use to
 * pass output messages back to a caller. Each message is a text string paired with a MessageType,
 * and the enum values run from least severe (INFO) to most severe (FATAL).
 */
using System;
using System.Linq;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Reporting
{
    /*
     * Message type and delegates for message reporting
     */
    #region Delegates

    [LanvalioVersionAttribute("1.70")]
    [LanvalioAccessAttribute(LanvalioAccessType.Developer)]
    [LanvalioDelegateDocAttribute("MessageOutput", "Delegate used to return output messages from processes such as validating and packaging")]
    public delegate void MessageOutput(
        [LanvalioParameterDocAttribute("message", "The message which was output")] string message,
        [LanvalioParameterDocAttribute("type", "The message type")] MessageType type);

    #endregion
    
    #region MessageType
    /// <summary>
    /// The values are implicit, so INFO is 0 and FATAL is 3. Validator maps each plugin result
    /// level onto one of these four values.
    /// </summary>
    [LanvalioVersionAttribute("1.70")]
    [LanvalioAccessAttribute(LanvalioAccessType.Developer)]
    [LanvalioEnumDocAttribute("MessageType", "The types of messages which can be returned through the MessageOutput delegate")]
    [LanvalioAuthorAttribute("content_author@studio.example")]
    public enum MessageType
    {
        [LanvalioFieldDocAttribute("INFO", "The message is only information")]
        INFO,
        [LanvalioFieldDocAttribute("WARNING", "The message is a warning, the content will work in Home but may have some undesired effects")]
        WARNING,
        /// <summary>
        /// In Validator, a plugin result that holds any error or fatal makes the validation return
        /// false.
        /// </summary>
        [LanvalioFieldDocAttribute("ERROR", "The message is an error, the content will not cause Home to crash but will be faulty and can not be packaged")]
        ERROR,
        [LanvalioFieldDocAttribute("FATAL", "The message is a fatal error, the content will cause Home to crash and can not be packaged")]
        FATAL
    }
    #endregion
}
