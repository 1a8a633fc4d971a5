using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    /// <summary>
    /// An enumeration of comparison types <br />
    /// </summary>
    [LanvalioEnumDoc("ComparisonType", "An enumeration of comparison types")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioAuthor("script.author@studio.example")]
    [LanvalioVersion("1.70")]
    public enum ComparisonType
    {
        /// <summary>Equality comparison </summary>
        Equal,

        /// <summary>Not equal comparison </summary>
        Not_Equal,

        /// <summary>Less than comparison </summary>
        Less_Than,

        /// <summary>Less than or equal to comparison </summary>
        Less_Than_Or_Equal_To,

        /// <summary>Greater than comparison </summary>
        Greater_Than,

        /// <summary>Greater than or equal to comparison </summary>
        Greater_Than_Or_Equal_To
    }
}
