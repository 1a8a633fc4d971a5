namespace Belravel.Live.Client.Typed
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Permissions;

    /// <summary>
    /// One field of a composite type: a primitive element type repeated ArrayCount times.
    /// </summary>
    public class LiveTypeField
    {
        /// <summary>
        /// Gets the name of the field as declared in the server's assembly.
        /// </summary>
        public String Name
        {
            get
            {
                return this.m_name;
            }
        }

        /// <summary>
        /// Gets information about the primitive type this field is primitive to.
        /// </summary>
        public LivePrimitiveType Primitive
        {
            get
            {
                return this.m_primitive;
            }
        }

        /// <summary>
        /// If the field is an array of scalars, this value represents the size of that
        /// array. If the field is a scalar, this value is 1. This value is never 0 or
        /// below.
        /// </summary>
        public Int32 ArrayCount
        {
            get
            {
                return this.m_arrayCount;
            }
        }

        // A permanent unique number representing the field.
        public UInt32 Handle
        {
            get
            {
                return this.m_handle;
            }
        }

        /// <summary>
        /// These fields are only read here; no shown code in this class assigns them.
        /// </summary>
        private UInt32 m_handle;
        private LivePrimitiveType m_primitive;
        private Int32 m_arrayCount;
        private String m_name;
    }
}
