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
        Hint
    }
}
