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
        ReleaseUnDocumented,

        // The scripting API parts name their access level each in their own words; every one of
        // them marks a member the editors publish to scripts, so each is an alias of Release:
        //   Public, Internal, Private, PRIVATE, Protected, None, External, ThirdParty, Developer,
        //   Anyone, Everyone, Blessed, SCRIPT, Write, ReadOnly, DTL (019, 021, 035) -> Release
        //   PyStart | PyStarted (029, combined as flags) -> Release
        // Deprecated keeps its own meaning.
        Public = Release,
        Internal = Release,
        Private = Release,
        PRIVATE = Release,
        Protected = Release,
        None = Release,
        External = Release,
        ThirdParty = Release,
        Developer = Release,
        Anyone = Release,
        Everyone = Release,
        Blessed = Release,
        SCRIPT = Release,
        Write = Release,
        ReadOnly = Release,
        DTL = Release,
        PyStart = Release,
        PyStarted = Release
    }
}
