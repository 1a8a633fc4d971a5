#region Using Directives


using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

using Home.Core;
using Home.Scripting;

#endregion

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// Critical is first, so it is the default value of 0.
    /// </summary>
    public enum RemarkSeverity
    {
        Critical,
        Hint,

        // The callers' names for a severity, by meaning:
        //   Warning, WARNING, High, Deprecation -> Critical (the reader must heed it)
        //   Info, Information, Normal, Medium, Notice, Notification -> Hint (for information)
        Warning = Critical,
        WARNING = Critical,
        High = Critical,
        Deprecation = Critical,
        Info = Hint,
        Information = Hint,
        Normal = Hint,
        Medium = Hint,
        Notice = Hint,
        Notification = Hint
    }
}
