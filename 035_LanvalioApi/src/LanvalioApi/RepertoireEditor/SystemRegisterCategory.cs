/*
 * Names the five categories a system register can belong to, exposed to the scripting layer with
 * protected rather than public access and no per-member documentation.
 */
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// A system register category. <br />
    /// </summary>
    [LanvalioEnumDoc("SystemRegisterCategory", "")]
    [LanvalioAccess(LanvalioAccessType.Protected)]
    [LanvalioAuthor("script.author@studio.example")]
    [LanvalioVersion("1.75")]
    public enum SystemRegisterCategory
    {
        IsInAction,

        Seating,

        Emote,

        Idle,

        System
    }
}
