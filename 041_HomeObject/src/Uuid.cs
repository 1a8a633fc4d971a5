using System;
using System.Text.RegularExpressions;

namespace Home.Object
{
    public class Uuid
    {
        /// <summary>
        /// Static method to create a new UUID
        /// </summary>
        /// <returns>A new UUID</returns>
        public static Uuid NewUuid()
        {
            return new Uuid(Guid.NewGuid());
        }

        /// <summary>
        /// Create a UUID from a UUID string. Not checked to ensure it is valid format
        /// </summary>
        /// <param name="uuid">String to make a UUID out of</param>
        public Uuid(string uuid)
        {
            // Hyphens are removed so that the "8-8-8-8" form used by ToString can be parsed as a
            // 32-digit Guid; a bad string throws FormatException.
            string strippedUuid = uuid.Replace("-", "");
            m_guid = new Guid(strippedUuid);
        }

        /// <summary>
        /// Create a UUID from a Guid
        /// </summary>
        /// <param name="guid">Guid to make the UUID out of</param>
        public Uuid(Guid guid)
        {
            m_guid = guid;
        }

        /// <summary>
        /// Determines if the given uuid is a valid uuid format
        /// </summary>
        /// <param name="uuid">Uuid to test</param>
        /// <returns>True if valid, false otherwise</returns>
        public static bool IsValid(string uuid)
        {
            // Accepts four groups of 8 hex digits with optional braces. The whole string must
            // match exactly, so leading or trailing text makes it invalid.
            string pattern = @"(?<uuid>(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}(\}){0,1}?)";
            Regex reg = new Regex(pattern);
            Match match = reg.Match(uuid);
            if ( match.Value != uuid )
            {
                return false;
            }

            return match.Success;
        }

        /// <summary>
        /// Gets the Guid for the UUID
        /// </summary>
        /// <returns>The objects guid</returns>
        public Guid ToGuid()
        {
            return m_guid;
        }

        /// <summary>
        /// Gets a string for the UUID - this is the normally UUID format
        /// </summary>
        /// <returns>The string version of the UUID</returns>
        public override string ToString()
        {
            // Regroups the 32 hex digits as 8-8-8-8 in upper case, for example "0123ABCD-…", which
            // is the form the constructor accepts back.
            string str = m_guid.ToString();
            str = str.Replace("-", "");
            string output = str.Substring(0, 8) + "-" + str.Substring(8, 8) + "-" + str.Substring(16, 8) + "-" + str.Substring(24, 8);
            return output.ToUpper();
        }

        public override bool Equals(object obj)
        {
            // Equality compares string forms, so any object whose ToString gives the same text is
            // counted as equal, even if it is not a Uuid.
            if (obj != null && obj.ToString() == ToString())
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same string as Equals, so equal Uuids hash the same.
            return ToString().GetHashCode();
        }

        private Guid m_guid;
    }
}
