/*
 * Sets what SieveSettings.Accept expects of each toggled bit: MustBlock wants it set, MustAllow
 * wants it clear.
 */
namespace Home.Dcc.CollisionFilter
{
    public enum BitFilter
    {
        MustBlock = 0,
        MustAllow = 1,
    }
}
