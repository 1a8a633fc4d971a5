using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Outputs
{
    /// <summary>
    /// Denotes whether an output should be called on entry or exit to a state <br />
    /// </summary>
    [LanvalioEnumDoc("OutputType", "Whether onEntry or onExit")]
    [LanvalioExample("Resources/Examples/output_example.py")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioAuthor("script.author@studio.example")]
    [LanvalioVersion("1.70")]
    public enum OutputType
    {
        /// <summary>On entry type </summary>
        OnEntry,
        /// <summary>On exit type </summary>
        OnExit,
    }
}
