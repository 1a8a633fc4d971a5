using System;

namespace Home.BAR
{
    /// <summary>
    /// The hash by which a file is known inside an archive. The name is taken as a path relative to
    /// the archive root: case and the kind of slash do not matter, so "Objects\A.xml" and
    /// "objects/a.xml" give the same value.
    /// </summary>
    public class AfsHash
    {
        private uint m_value;

        public AfsHash(string name)
        {
            m_value = Compute(Normalise(name));
        }

        public uint Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Lower case, forward slashes, no leading slash.
        /// </summary>
        public static string Normalise(string name)
        {
            return name.Replace('\\', '/').TrimStart('/').ToLowerInvariant();
        }

        /// <summary>
        /// 32-bit FNV-1a over the UTF-8 bytes of the normalised name.
        /// </summary>
        private static uint Compute(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return hash;
        }

        public override string ToString()
        {
            return m_value.ToString("X8");
        }
    }

    /// <summary>
    /// Key of the table of contents: the hash value of a file name.
    /// </summary>
    public class HashedFileName : IEquatable<HashedFileName>
    {
        private uint m_value;

        public HashedFileName(uint value)
        {
            m_value = value;
        }

        public uint Value
        {
            get { return m_value; }
        }

        public bool Equals(HashedFileName other)
        {
            return other != null && other.m_value == m_value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HashedFileName);
        }

        public override int GetHashCode()
        {
            return (int)m_value;
        }

        public override string ToString()
        {
            return m_value.ToString("X8");
        }
    }
}
