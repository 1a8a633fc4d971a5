/*
 * Enumerates object kinds; Header is zero, so unset fields default to it.
 */
namespace Home.Dcc.Object
{
    public enum ObjectType
    {
        Header = 0,

        Clothing,

        Furniture,
    };
}
