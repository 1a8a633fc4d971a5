/*
 * Single-bit flags that combine, for example NAME | HOMEDIR is 10.
 */
namespace Tmapi
{
    [System.Flags]
    public enum TargetInfoFlags : uint
    {
        BOOT = 32u,
        FILESERVEDIR = 16u,
        HOMEDIR = 8u,
        INFO = 4u,
        NAME = 2u,
        TARGETID = 1u
    }
}
