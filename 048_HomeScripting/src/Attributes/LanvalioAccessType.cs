#region Using Directives


using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

using Home.Core;
using Home.Scripting;

#endregion

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// Pending is listed first, so it has the value 0 and is what an unset LanvalioAccessType field or
    /// default(LanvalioAccessType) holds. This matches its documented role as the assumed default.
    /// Reordering the members would change that default and the stored numeric values.
    /// </summary>
    public enum LanvalioAccessType
    {
        /// <summary>
        /// Default to be assumed if no access type is explicitly 
        /// defined. These API members are excluded from API Reference
        /// documentation.
        /// </summary>
        Pending,
        /// <summary>
        /// Specifies the API member will be made available and supported in
        /// the upcoming release.
        /// </summary>
        Release,
        /// <summary>
        /// Specifies the API member is deprecated, designating this element
        /// no longer will receive updates. However, it will stay supported for
        /// backwards compatibility.
        /// </summary>
        Deprecated,
        /// <summary>
        /// Intended use for API members that are available and fully supported
        /// but should not be documented for other reasons.
        /// </summary>
        ReleaseUnDocumented
    }
}
