// Stand-in for the outside Belravel.Atf framework: EmptyArray<T>, a shared empty array. Written from this
// project's callers.
namespace Belravel.Atf
{
    public static class EmptyArray<T>
    {
        public static readonly T[] Instance = new T[0];
    }
}

namespace Belravel.Atf
{
    public static class EmptyEnumerable<T>
    {
        public static readonly System.Collections.Generic.IEnumerable<T> Instance = new T[0];
    }
}
