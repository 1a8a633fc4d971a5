/*
 * Names the two byte orders as enum values, with Big as 1 and Little as 0.
 */
namespace Belravel {
namespace Live {
namespace Client {
    public enum Endian
    {
        Big = 1,
        Little = 0
    }
}
}
}
