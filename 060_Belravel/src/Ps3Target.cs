using System;

namespace Belravel {
namespace Live {
namespace Client {
    /// <summary>
    ///   Represents a PS3 target unit on the network.
    /// </summary>
    public class Ps3Target
    {
        private int m_handle;
        private string m_name;
        private System.Net.IPEndPoint m_ip;

        /// <summary>
        ///   Gets the hostname for the PS3 target device.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        ///   Gets the IPv4 socket address for the PS3 target device.
        /// </summary>
        public System.Net.IPEndPoint IPEndPoint
        {
            get
            {
                return m_ip;
            }
        }

        internal int Handle
        {
            get
            {
                return m_handle;
            }
        }

        public override bool Equals(object rhs)
        {
            // A null or non-Ps3Target argument yields a null here and compares unequal.
            Ps3Target rhsObj = rhs as Ps3Target;

            // Two targets are equal only when both the handle and the name match.
            if (!object.ReferenceEquals(rhsObj, null)
                && m_handle == rhsObj.m_handle
                && m_name == rhsObj.m_name)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // The hash combines the same two fields that Equals compares, so equal targets hash
            // alike; a null name would throw here.
            return m_handle ^ m_name.GetHashCode();
        }

        public override string ToString()
        {
            return m_name;
        }

        public static bool operator ==(Ps3Target lhs, Ps3Target rhs)
        {
            // Testing for null by reference keeps the overloaded operator from calling itself.
            if (object.ReferenceEquals(lhs, null))
                return object.ReferenceEquals(rhs, null);
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Ps3Target lhs, Ps3Target rhs)
        {
            return !(lhs == rhs);
        }
    }

} // end namespace Client
} // end namespace Live
} // end namespace Belravel
