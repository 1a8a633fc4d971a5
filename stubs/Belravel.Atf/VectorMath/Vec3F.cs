// Stand-in for the outside Belravel.Atf framework: VectorMath.Vec3F, a 3D float vector. Written from this project's callers.
using System;
using System.Globalization;

namespace Belravel.Atf.VectorMath
{
    public struct Vec3F : IFormattable
    {
        public float X;
        public float Y;
        public float Z;

        public static readonly Vec3F ZeroVector = new Vec3F(0, 0, 0);
        public static readonly Vec3F XAxis = new Vec3F(1, 0, 0);
        public static readonly Vec3F YAxis = new Vec3F(0, 1, 0);
        public static readonly Vec3F ZAxis = new Vec3F(0, 0, 1);

        public Vec3F(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vec3F(float[] v)
        {
            X = v[0];
            Y = v[1];
            Z = v[2];
        }

        public float this[int i]
        {
            get { return i == 0 ? X : i == 1 ? Y : Z; }
            set
            {
                if (i == 0) X = value;
                else if (i == 1) Y = value;
                else Z = value;
            }
        }

        public float Length
        {
            get { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public float LengthSquared
        {
            get { return X * X + Y * Y + Z * Z; }
        }

        public float[] ToArray()
        {
            return new float[] { X, Y, Z };
        }

        public void Set(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vec3F Normalize(Vec3F v)
        {
            float len = v.Length;
            return len > 0 ? new Vec3F(v.X / len, v.Y / len, v.Z / len) : v;
        }

        public static Vec3F Add(Vec3F a, Vec3F b) { return new Vec3F(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vec3F Sub(Vec3F a, Vec3F b) { return new Vec3F(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vec3F Neg(Vec3F a) { return new Vec3F(-a.X, -a.Y, -a.Z); }
        public static Vec3F Mul(Vec3F a, float s) { return new Vec3F(a.X * s, a.Y * s, a.Z * s); }
        public static Vec3F Mul(Vec3F a, Vec3F b) { return new Vec3F(a.X * b.X, a.Y * b.Y, a.Z * b.Z); }
        public static Vec3F Div(Vec3F a, float s) { return new Vec3F(a.X / s, a.Y / s, a.Z / s); }
        public static Vec3F Div(Vec3F a, Vec3F b) { return new Vec3F(a.X / b.X, a.Y / b.Y, a.Z / b.Z); }
        public static float Dot(Vec3F a, Vec3F b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        public static Vec3F Cross(Vec3F a, Vec3F b)
        {
            return new Vec3F(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static float Distance(Vec3F a, Vec3F b)
        {
            return Sub(a, b).Length;
        }

        public static Vec3F operator +(Vec3F a, Vec3F b) { return Add(a, b); }
        public static Vec3F operator -(Vec3F a, Vec3F b) { return Sub(a, b); }
        public static Vec3F operator -(Vec3F a) { return Neg(a); }
        public static Vec3F operator *(Vec3F a, float s) { return Mul(a, s); }
        public static Vec3F operator *(float s, Vec3F a) { return Mul(a, s); }
        public static Vec3F operator *(Vec3F a, Vec3F b) { return Mul(a, b); }
        public static Vec3F operator /(Vec3F a, float s) { return Div(a, s); }
        public static bool operator ==(Vec3F a, Vec3F b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vec3F a, Vec3F b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            return obj is Vec3F && this == (Vec3F)obj;
        }

        /// <summary>Whether each component lies within tolerance of the other vector's.</summary>
        public bool Equals(Vec3F other, float tolerance)
        {
            return Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance && Math.Abs(Z - other.Z) <= tolerance;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }

        /// <summary>Parses "x, y, z" (commas or spaces between the numbers), invariant culture.</summary>
        public static Vec3F Parse(string s)
        {
            string[] parts = s.Split(new char[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3)
            {
                throw new FormatException("Vec3F needs three numbers: " + s);
            }
            return new Vec3F(
                float.Parse(parts[0], CultureInfo.InvariantCulture),
                float.Parse(parts[1], CultureInfo.InvariantCulture),
                float.Parse(parts[2], CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>"x, y, z", separated by the culture's list separator.</summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            CultureInfo culture = formatProvider as CultureInfo ?? CultureInfo.CurrentCulture;
            string sep = culture.TextInfo.ListSeparator + " ";
            return X.ToString(format, formatProvider) + sep + Y.ToString(format, formatProvider) + sep + Z.ToString(format, formatProvider);
        }
    }
}
