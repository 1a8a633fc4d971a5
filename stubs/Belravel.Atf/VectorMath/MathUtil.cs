// Stand-in for the outside Belravel.Atf framework: VectorMath.MathUtil, math constants. Written from this project's callers.
namespace Belravel.Atf.VectorMath
{
    public static class MathUtil
    {
        public const float Pi = (float)System.Math.PI;
    }
}
