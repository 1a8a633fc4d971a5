// Stand-in for the outside Belravel.Atf framework: VectorMath.Vec2F, a 2D float vector. Written from this project's callers.
using System;
using System.Drawing;

namespace Belravel.Atf.VectorMath
{
    public struct Vec2F
    {
        public float X;
        public float Y;

        public Vec2F(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Vec2F(PointF p)
        {
            X = p.X;
            Y = p.Y;
        }

        public float Length
        {
            get { return (float)Math.Sqrt(X * X + Y * Y); }
        }

        public float LengthSquared
        {
            get { return X * X + Y * Y; }
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vec2F Normalize(Vec2F v)
        {
            float len = v.Length;
            return len > 0 ? new Vec2F(v.X / len, v.Y / len) : v;
        }

        public static float Dot(Vec2F a, Vec2F b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static float Distance(Vec2F a, Vec2F b)
        {
            return (a - b).Length;
        }

        public static Vec2F operator +(Vec2F a, Vec2F b) { return new Vec2F(a.X + b.X, a.Y + b.Y); }
        public static Vec2F operator -(Vec2F a, Vec2F b) { return new Vec2F(a.X - b.X, a.Y - b.Y); }
        public static Vec2F operator -(Vec2F a) { return new Vec2F(-a.X, -a.Y); }
        public static Vec2F operator *(Vec2F a, float s) { return new Vec2F(a.X * s, a.Y * s); }
        public static Vec2F operator *(float s, Vec2F a) { return new Vec2F(a.X * s, a.Y * s); }
        public static Vec2F operator /(Vec2F a, float s) { return new Vec2F(a.X / s, a.Y / s); }

        public static implicit operator PointF(Vec2F v)
        {
            return new PointF(v.X, v.Y);
        }

        public override string ToString()
        {
            return X + ", " + Y;
        }
    }
}
