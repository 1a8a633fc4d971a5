// Stand-in for the outside Belravel.Atf framework: EmptyArray<T>, a shared empty array. Written from this
// project's callers.
namespace Belravel.Atf
{
    public static class EmptyArray<T>
    {
        public static readonly T[] Instance = new T[0];
    }
}
