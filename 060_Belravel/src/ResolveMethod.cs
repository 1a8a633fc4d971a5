/*
 * Lists three resolve choices: Name as 0, then Offset and Raw.
 */
namespace Belravel {
namespace Live {
namespace Client {
namespace Typed {
    public enum ResolveMethod
    {
        Name = 0,
        Offset,
        Raw
    }
}
}
}
}
