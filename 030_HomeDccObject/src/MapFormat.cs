/*
 * Enumerates map formats; Resource is explicitly zero, making it the default.
 */
namespace Home.Dcc.Object
{
    public enum MapFormat
    {
        Resource = 0,

        Generated,

        Unknown
    };
}
