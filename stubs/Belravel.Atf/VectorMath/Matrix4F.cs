// Stand-in for the outside Belravel.Atf framework: VectorMath.Matrix4F, a 4x4 float matrix in row-vector
// convention (points are row vectors multiplied on the left, translation in the fourth row). Written from this
// project's callers.
using System;

namespace Belravel.Atf.VectorMath
{
    public class Matrix4F
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        /// <summary>A new identity matrix.</summary>
        public Matrix4F()
        {
            M11 = M22 = M33 = M44 = 1;
        }

        public Matrix4F(float[] m)
        {
            Set(m);
        }

        public Matrix4F(Matrix4F m)
        {
            Set(m);
        }

        /// <summary>A translation matrix.</summary>
        public Matrix4F(Vec3F translation)
            : this()
        {
            Translation = translation;
        }

        public static Matrix4F Identity
        {
            get { return new Matrix4F(); }
        }

        public float[] M
        {
            get { return ToArray(); }
        }

        public float this[int i]
        {
            get { return ToArray()[i]; }
            set
            {
                float[] a = ToArray();
                a[i] = value;
                Set(a);
            }
        }

        public Vec3F Translation
        {
            get { return new Vec3F(M41, M42, M43); }
            set
            {
                M41 = value.X;
                M42 = value.Y;
                M43 = value.Z;
            }
        }

        public Vec3F XAxis
        {
            get { return new Vec3F(M11, M12, M13); }
        }

        public Vec3F YAxis
        {
            get { return new Vec3F(M21, M22, M23); }
        }

        public Vec3F ZAxis
        {
            get { return new Vec3F(M31, M32, M33); }
        }

        public float[] ToArray()
        {
            return new float[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
        }

        public void CopyTo(float[] array, int index)
        {
            ToArray().CopyTo(array, index);
        }

        /// <summary>Sets the sixteen elements, row by row.</summary>
        public void Set(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
                        float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            Set(new float[] { m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44 });
        }

        public void Set(float[] m)
        {
            M11 = m[0]; M12 = m[1]; M13 = m[2]; M14 = m[3];
            M21 = m[4]; M22 = m[5]; M23 = m[6]; M24 = m[7];
            M31 = m[8]; M32 = m[9]; M33 = m[10]; M34 = m[11];
            M41 = m[12]; M42 = m[13]; M43 = m[14]; M44 = m[15];
        }

        public void Set(Matrix4F m)
        {
            Set(m.ToArray());
        }

        /// <summary>Makes this a translation matrix.</summary>
        public void Set(Vec3F translation)
        {
            Set(Identity);
            Translation = translation;
        }

        public void SetIdentity()
        {
            Set(Identity);
        }

        public static Matrix4F CreateTranslation(Vec3F t)
        {
            return new Matrix4F(t);
        }

        public static Matrix4F CreateScale(Vec3F s)
        {
            Matrix4F m = new Matrix4F();
            m.M11 = s.X;
            m.M22 = s.Y;
            m.M33 = s.Z;
            return m;
        }

        public void Scale(Vec3F s)
        {
            Mul(CreateScale(s), this);
        }

        public void Scale(float s)
        {
            Scale(new Vec3F(s, s, s));
        }

        /// <summary>Lengths of the three axis rows.</summary>
        public Vec3F GetScale()
        {
            return new Vec3F(XAxis.Length, YAxis.Length, ZAxis.Length);
        }

        public void RotX(float a)
        {
            Set(Identity);
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            M22 = c; M23 = s; M32 = -s; M33 = c;
        }

        public void RotY(float a)
        {
            Set(Identity);
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            M11 = c; M13 = -s; M31 = s; M33 = c;
        }

        public void RotZ(float a)
        {
            Set(Identity);
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            M11 = c; M12 = s; M21 = -s; M22 = c;
        }

        /// <summary>Sets this to the rotation by Euler angles in radians: about X, then Y, then Z.</summary>
        public void Rotation(Vec3F euler)
        {
            Matrix4F x = new Matrix4F(), y = new Matrix4F(), z = new Matrix4F();
            x.RotX(euler.X);
            y.RotY(euler.Y);
            z.RotZ(euler.Z);
            Mul(Multiply(x, y), z);
        }

        /// <summary>Sets this to a * b (a applied first).</summary>
        public void Mul(Matrix4F a, Matrix4F b)
        {
            float[] x = a.ToArray();
            float[] y = b.ToArray();
            float[] r = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += x[i * 4 + k] * y[k * 4 + j];
                    }
                    r[i * 4 + j] = sum;
                }
            }
            Set(r);
        }

        public static Matrix4F Multiply(Matrix4F a, Matrix4F b)
        {
            Matrix4F r = new Matrix4F();
            r.Mul(a, b);
            return r;
        }

        public static Matrix4F operator *(Matrix4F a, Matrix4F b)
        {
            return Multiply(a, b);
        }

        public void Transpose(Matrix4F m)
        {
            float[] a = m.ToArray();
            float[] r = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    r[j * 4 + i] = a[i * 4 + j];
                }
            }
            Set(r);
        }

        /// <summary>Sets this to the inverse of m (Gauss-Jordan); leaves identity if m is singular.</summary>
        public void Invert(Matrix4F m)
        {
            float[] a = m.ToArray();
            float[] inv = Identity.ToArray();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(a[r * 4 + col]) > Math.Abs(a[pivot * 4 + col]))
                    {
                        pivot = r;
                    }
                }
                if (Math.Abs(a[pivot * 4 + col]) < 1e-12f)
                {
                    Set(Identity);
                    return;
                }
                if (pivot != col)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        float t = a[col * 4 + k]; a[col * 4 + k] = a[pivot * 4 + k]; a[pivot * 4 + k] = t;
                        t = inv[col * 4 + k]; inv[col * 4 + k] = inv[pivot * 4 + k]; inv[pivot * 4 + k] = t;
                    }
                }
                float d = a[col * 4 + col];
                for (int k = 0; k < 4; k++)
                {
                    a[col * 4 + k] /= d;
                    inv[col * 4 + k] /= d;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col)
                    {
                        continue;
                    }
                    float f = a[r * 4 + col];
                    if (f == 0)
                    {
                        continue;
                    }
                    for (int k = 0; k < 4; k++)
                    {
                        a[r * 4 + k] -= f * a[col * 4 + k];
                        inv[r * 4 + k] -= f * inv[col * 4 + k];
                    }
                }
            }
            Set(inv);
        }

        public static Matrix4F Inverse(Matrix4F m)
        {
            Matrix4F r = new Matrix4F();
            r.Invert(m);
            return r;
        }

        /// <summary>Sets this to m with the three axis rows scaled to unit length (scale removed).</summary>
        public void Normalize(Matrix4F m)
        {
            Set(m);
            Vec3F x = Vec3F.Normalize(m.XAxis), y = Vec3F.Normalize(m.YAxis), z = Vec3F.Normalize(m.ZAxis);
            M11 = x.X; M12 = x.Y; M13 = x.Z;
            M21 = y.X; M22 = y.Y; M23 = y.Z;
            M31 = z.X; M32 = z.Y; M33 = z.Z;
        }

        /// <summary>Transforms a point (translation applied).</summary>
        public void Transform(Vec3F p, out Vec3F result)
        {
            result = new Vec3F(
                p.X * M11 + p.Y * M21 + p.Z * M31 + M41,
                p.X * M12 + p.Y * M22 + p.Z * M32 + M42,
                p.X * M13 + p.Y * M23 + p.Z * M33 + M43);
        }

        public Vec3F Transform(Vec3F p)
        {
            Vec3F r;
            Transform(p, out r);
            return r;
        }

        /// <summary>Transforms a direction (no translation).</summary>
        public void TransformVector(Vec3F v, out Vec3F result)
        {
            result = new Vec3F(
                v.X * M11 + v.Y * M21 + v.Z * M31,
                v.X * M12 + v.Y * M22 + v.Z * M32,
                v.X * M13 + v.Y * M23 + v.Z * M33);
        }

        public void TransformNormal(Vec3F v, out Vec3F result)
        {
            Matrix4F inv = Inverse(this);
            Matrix4F it = new Matrix4F();
            it.Transpose(inv);
            it.TransformVector(v, out result);
        }

        public void Transform(Vec4F p, out Vec4F result)
        {
            result = new Vec4F(
                p.X * M11 + p.Y * M21 + p.Z * M31 + p.W * M41,
                p.X * M12 + p.Y * M22 + p.Z * M32 + p.W * M42,
                p.X * M13 + p.Y * M23 + p.Z * M33 + p.W * M43,
                p.X * M14 + p.Y * M24 + p.Z * M34 + p.W * M44);
        }

        public void Transform(Plane3F plane, out Plane3F result)
        {
            Vec3F point;
            Transform(plane.Normal * plane.Distance, out point);
            Vec3F normal;
            TransformNormal(plane.Normal, out normal);
            normal.Normalize();
            result = new Plane3F(normal, point);
        }

        public bool EqualsMatrix(Matrix4F m)
        {
            float[] a = ToArray(), b = m.ToArray();
            for (int i = 0; i < 16; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            return string.Join(" ", Array.ConvertAll(ToArray(), f => f.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
