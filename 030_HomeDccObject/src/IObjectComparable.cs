/*
 * Lets an object decide whether another object counts as equivalent.
 */
namespace Home.Dcc.Object
{
    public interface IObjectComparable
    {
        bool IsEquivalent(object a);
    }
}
