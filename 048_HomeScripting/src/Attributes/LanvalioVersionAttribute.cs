using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioVersionAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Delegate)] 
    public class LanvalioVersionAttribute : Attribute
    {
        /// <summary>
        /// The m_version.
        /// </summary>
        private Version m_version;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioVersionAttribute"/> class.
        /// </summary>
        /// <param name="version">
        /// The version.
        /// </param>
        public LanvalioVersionAttribute(string version)
        {
            // System.Version parsing throws on malformed text such as "1" or "abc"; it needs two
            // to four numeric parts, so "1.60" becomes major 1, minor 60.
            this.Version = new Version(version);
        }

        /// <summary>
        /// Gets or sets Version.
        /// </summary>
        public Version Version
        {
            get
            {
                // Comparing Version objects is numeric, so 1.60 is greater than 1.9, unlike a
                // string comparison.
                return this.m_version;
            }

            set
            {
                this.m_version = value;
            }
        }
    }
}
