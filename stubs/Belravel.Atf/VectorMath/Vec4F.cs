// Stand-in for the outside Belravel.Atf framework: VectorMath.Vec4F, a 4D float vector (also used for colours). Written from this project's callers.
namespace Belravel.Atf.VectorMath
{
    public struct Vec4F
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vec4F(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Vec4F(float s)
        {
            X = Y = Z = W = s;
        }

        public Vec4F(Vec3F v, float w)
        {
            X = v.X;
            Y = v.Y;
            Z = v.Z;
            W = w;
        }

        public float this[int i]
        {
            get { return i == 0 ? X : i == 1 ? Y : i == 2 ? Z : W; }
            set
            {
                if (i == 0) X = value;
                else if (i == 1) Y = value;
                else if (i == 2) Z = value;
                else W = value;
            }
        }

        public float[] ToArray()
        {
            return new float[] { X, Y, Z, W };
        }

        public static Vec4F operator +(Vec4F a, Vec4F b) { return new Vec4F(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Vec4F operator -(Vec4F a, Vec4F b) { return new Vec4F(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Vec4F operator *(Vec4F a, float s) { return new Vec4F(a.X * s, a.Y * s, a.Z * s, a.W * s); }

        public override string ToString()
        {
            return X + ", " + Y + ", " + Z + ", " + W;
        }
    }
}
