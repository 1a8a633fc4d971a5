using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// Marks a scripting API argument. Named by a using alias in the repertoire editor's API; no
    /// parser reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class ArgumentAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a scripting API argument whose value is range checked. Named by a using alias in the
    /// repertoire editor's API; no parser reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class CheckArgumentRangeAttribute : Attribute
    {
    }
}
