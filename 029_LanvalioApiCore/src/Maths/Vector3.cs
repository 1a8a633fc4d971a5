using Home.Scripting.Attributes;
using System;

namespace LanvalioApi.Core.Maths
{
    /// <summary>
    /// A simple vector structure containing 3 float components.
    /// </summary>
    [LanvalioClassDoc("Vector3", "A simple vector structure containing 3 float components.")]
    [LANVALIOLibrary("Math")]
    [LanvalioVersion("1.55")]
    [LanvalioAuthor("author_two@devteam.example")]
    [LanvalioExample("Examples/vector3_example.py")]
    [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    [LanvalioTest("Tests/vector3_tests.py")]
    public class Vector3
    {
        /// <summary>
        /// Raised only by the X, Y and Z setters; the arithmetic operators return new Vector3
        /// objects and never raise it.
        /// </summary>
        public event EventHandler OnChanged;

        /// <summary>
        /// All components and arithmetic go through this wrapped Vec3F value.
        /// </summary>
        internal Belravel.Atf.VectorMath.Vec3F m_vec;

        /// <summary>
        /// Creates a Vector3.
        /// </summary>
        /// <param name="x">The x component to initialise the Vector3 with.</param>
        /// <param name="y">The y component to initialise the Vector3 with.</param>
        /// <param name="z">The z component to initialise the Vector3 with.</param>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioConstructorDoc("Vector3", "Creates a new Vector3 object")]
        public Vector3(
            [LanvalioParameterDoc("x", "The x component to initialise the Vector3 with")] float x,
            [LanvalioParameterDoc("y", "The y component to initialise the Vector3 with")] float y,
            [LanvalioParameterDoc("z", "The z component to initialise the Vector3 with")] float z)
        {
            this.m_vec = new Belravel.Atf.VectorMath.Vec3F(x, y, z);
        }

        /// <summary>
        /// Wraps an existing Vec3F result, which lets the operators build their return values
        /// without unpacking the components.
        /// </summary>
        public Vector3(Belravel.Atf.VectorMath.Vec3F vec)
        {
            this.m_vec = vec;
        }

        /// <summary>
        /// The x component of this Vector3
        /// </summary>
        [LanvalioVersion("1.55")]
        [LanvalioPropertyDoc("X", "The x component")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public float X
        {
            get
            {
                return this.m_vec.X;
            }
            set
            {
                // The value is stored first, so a handler reading X inside OnChanged sees the new
                // value.
                this.m_vec.X = value;

                if (this.OnChanged != null)
                {
                    // The event fires on every assignment, even when the new value equals the old
                    // one.
                    this.OnChanged(this, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// The y component of this Vector3
        /// </summary>
        [LanvalioVersion("1.55")]
        [LanvalioPropertyDoc("Y", "The y component")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public float Y
        {
            get
            {
                return this.m_vec.Y;
            }
            set
            {
                // The value is stored before OnChanged fires, as for X.
                this.m_vec.Y = value;

                if (this.OnChanged != null)
                {
                    this.OnChanged(this, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// The z component of this Vector3
        /// </summary>
        [LanvalioVersion("1.55")]
        [LanvalioPropertyDoc("Z", "The z component")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public float Z
        {
            get
            {
                return this.m_vec.Z;
            }
            set
            {
                // The value is stored before OnChanged fires, as for X.
                this.m_vec.Z = value;

                if (this.OnChanged != null)
                {
                    this.OnChanged(this, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Negation operator
        /// </summary>
        /// <param name="v">Vector</param>
        /// <returns>The additive inverse of v</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator -", "Negation operator")]
        [return: LanvalioReturnValueDoc("Vector3", "The additive inverse of v")]
        public static Vector3 operator -(
            [LanvalioParameterDoc("v", "Vector")] Vector3 v)
        {
            // The result is a new object with no OnChanged subscribers, and v is left unchanged.
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Neg(v.m_vec));
        }


        /// <summary>
        /// Addition operator
        /// </summary>
        /// <param name="v1">Vector 1</param>
        /// <param name="v2">Vector 2</param>
        /// <returns>The result of v1 + v2</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator +", "Addition operator")]
        [return: LanvalioReturnValueDoc("Vector3", "The result of v1 + v2")]
        public static Vector3 operator +(
            [LanvalioParameterDoc("v1", "Vector 1")] Vector3 v1, 
            [LanvalioParameterDoc("v2", "Vector 2")] Vector3 v2)
        {
            // The result is a new Vector3; v1 and v2 are left unchanged and raise no OnChanged.
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Add(v1.m_vec, v2.m_vec));
        }


        /// <summary>
        /// Subtraction operator
        /// </summary>
        /// <param name="v1">Vector 1</param>
        /// <param name="v2">Vector 2</param>
        /// <returns>The result of v1 - v2</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator -", "Subtraction operator")]
        [return: LanvalioReturnValueDoc("Vector3", "The result of v1 - v2")]
        public static Vector3 operator -(
            [LanvalioParameterDoc("v1", "Vector 1")] Vector3 v1, 
            [LanvalioParameterDoc("v2", "Vector 2")] Vector3 v2)
        {
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Sub(v1.m_vec, v2.m_vec));
        }


        /// <summary>
        /// Scale operator.
        /// </summary>
        /// <param name="v">Vector.</param>
        /// <param name="s">Scale factor.</param>
        /// <returns>The scaled vector.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator *", "Multiplies vector by a constant")]
        [return: LanvalioReturnValueDoc("Vector3", "The scaled vector")]
        public static Vector3 operator *(
            [LanvalioParameterDoc("v", "Vector")] Vector3 v, 
            [LanvalioParameterDoc("s", "Scale factor")] float s)
        {
            // This and the scale-first overload below give the same result, so s * v equals v * s.
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Mul(v.m_vec, s));
        }


        /// <summary>
        /// Scale operator.
        /// </summary>
        /// <param name="s">Scale factor.</param>
        /// <param name="v">Vector.</param>
        /// <returns>The scaled vector.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator *", "Multiplies vector by a constant")]
        [return: LanvalioReturnValueDoc("Vector3", "The scaled vector")]
        public static Vector3 operator *(
            [LanvalioParameterDoc("s", "Scale factor")] float s, 
            [LanvalioParameterDoc("v", "Vector")] Vector3 v)
        {
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Mul(v.m_vec, s));
        }


        /// <summary>
        /// Multiplication operator
        /// </summary>
        /// <param name="v1">Vector 1</param>
        /// <param name="v2">Vector 2</param>
        /// <returns>The result of v1 * v2.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator *", "Multiplies two vectors")]
        [return: LanvalioReturnValueDoc("Vector3", "The result of v1 * v2")]
        public static Vector3 operator *(
            [LanvalioParameterDoc("v1", "Vector 1")] Vector3 v1, 
            [LanvalioParameterDoc("v2", "Vector 2")] Vector3 v2)
        {
            // This multiplies component by component: (1,2,3) * (4,5,6) gives (4,10,18).
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Mul(v1.m_vec, v2.m_vec));
        }


        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="v">Vector.</param>
        /// <param name="s">Divisor.</param>
        /// <returns>The scaled vector.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator /", "Divides vector by a constant")]
        [return: LanvalioReturnValueDoc("Vector3", "The scaled vector")]
        public static Vector3 operator /(
            [LanvalioParameterDoc("v", "Vector")] Vector3 v, 
            [LanvalioParameterDoc("s", "Divisor")] float s)
        {
            // The divisor is turned into a reciprocal and multiplied in. When s is 0, 1.0f / s is
            // float infinity, so no exception is thrown.
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Mul(v.m_vec, 1.0f / s));
        }

        /// <summary>
        /// Division operator
        /// </summary>
        /// <param name="v1">Vector 1</param>
        /// <param name="v2">Vector 2</param>
        /// <returns>The result of v1 / v2.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator /", "Divides two vectors")]
        [return: LanvalioReturnValueDoc("Vector3", "The result of v1 / v2")]
        public static Vector3 operator /(
            [LanvalioParameterDoc("v1", "Vector 1")] Vector3 v1, 
            [LanvalioParameterDoc("v2", "Vector 2")] Vector3 v2)
        {
            // This divides component by component: (4,10,18) / (4,5,6) gives (1,2,3).
            return new Vector3(Belravel.Atf.VectorMath.Vec3F.Div(v1.m_vec, v2.m_vec));
        }


        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="v1">Left hand vector.</param>
        /// <param name="v2">Right hand vector.</param>
        /// <returns>True if the vectors v1 and v2 are equal, otherwise false.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType)(LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator ==", "Equality operator")]
        [return: LanvalioReturnValueDoc("bool", "True if the vectors v1 and v2 are equal")]
        public static bool operator ==(
            [LanvalioParameterDoc("v1", "Left hand vector")] Vector3 v1, 
            [LanvalioParameterDoc("v1", "Right hand vector")] Vector3 v2)
        {
            // The comparison is on component values, not on references. A null operand is equal
            // only to another null.
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
                return ReferenceEquals(v1, v2);
            return (v1.m_vec.Equals(v2.m_vec));
        }


        /// <summary>
        /// Inequality operator
        /// </summary>
        /// <param name="v1">Left hand vector.</param>
        /// <param name="v2">Right hand vector.</param>
        /// <returns>True if the vectors v1 and v2 are not equal, otherwise false.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("operator !=", "Inequality operator")]
        [return: LanvalioReturnValueDoc("bool", "True if the vectors v1 and v2 are not equal")]
        public static bool operator !=(
            [LanvalioParameterDoc("v1", "Left hand vector")] Vector3 v1, 
            [LanvalioParameterDoc("v1", "Right hand vector")] Vector3 v2)
        {
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
                return !ReferenceEquals(v1, v2);
            return !(v1.m_vec.Equals(v2.m_vec));
        }


        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified Object.
        /// </summary>
        /// <param name="obj">An Object to compare to this instance.</param>
        /// <returns>True if obj and this instance are the same type and represent the same value; otherwise, false.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("Equals", "Indicates whether this instance and a specified object are equal.")]
        [return: LanvalioReturnValueDoc("bool", "True if obj and this instance are the same type and represent the same value; otherwise, false")]
        public override bool Equals(
            [LanvalioParameterDoc("obj", "Another object to compare to.")] object obj)
        {
            // Any object that is not a Vector3, null included, returns false.
            if (obj is Vector3)
            {
                Vector3 other = (Vector3)obj;

                return this.m_vec.Equals(other.m_vec);
            }

            return false;
        }


        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("GetHashCode", "Returns the hash code for this instance.")]
        [return: LanvalioReturnValueDoc("int", "A 32-bit signed integer that is the hash code for this instance")]
        public override int GetHashCode()
        {
            // The hash is taken from the same Vec3F that Equals compares, so equal vectors give
            // equal hashes.
            return m_vec.GetHashCode();
        }


        /// <summary>
        /// Returns the string representation of this Vector3 structure.
        /// </summary>
        /// <returns>A string representation of this Vector3.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("ToString", "Returns the string representation of this Vector3 structure")]
        [return: LanvalioReturnValueDoc("string", "A string representing this Vector3")]
        public override string ToString()
        {
            // Null format and provider leave the choice of formatting to Vec3F.
            return m_vec.ToString(null, null);
        }


        /// <summary>
        /// Returns the string representation of this Vector3 structure with the specified formatting information.
        /// </summary>
        /// <param name="format">Standard numeric format string characters valid for a floating point.</param>
        /// <param name="formatProvider">The culture-specific formatting provider.</param>
        /// <returns>A string representation of this Vector3.</returns>
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioMethodDoc("ToString", "Returns the string representation of this Vector3 structure with the specified formatting information.")]
        [return: LanvalioReturnValueDoc("string", "A string representing this Vector3")]
        public string ToString(
            [LanvalioParameterDoc("format", "Standard numeric format string characters valid for a floating point")] string format, 
            [LanvalioParameterDoc("formatProvider", "The culture specific formatting provider")] IFormatProvider formatProvider)
        {
            return m_vec.ToString(format, formatProvider);
        }
    }
}
