using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioAccessAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LanvalioAccessAttribute : Attribute
    {
        /// <summary>
        /// The m_script access type.
        /// </summary>
        private LanvalioAccessType m_scriptAccessType;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioAccessAttribute"/> class.
        /// </summary>
        /// <param name="accessTarget">
        /// The access target.
        /// </param>
        public LanvalioAccessAttribute(LanvalioAccessType accessTarget)
        {
            // The value is stored as given; the constructor never validates the enum value.
            this.m_scriptAccessType = accessTarget;
        }

        /// <summary>
        /// Gets or sets ScriptAccessType.
        /// </summary>
        public LanvalioAccessType ScriptAccessType
        {
            get
            {
                // Documentation skips a type when this value is ReleaseUnDocumented, and reads
                // only the first access attribute on a type.
                return this.m_scriptAccessType;
            }

            set
            {
                this.m_scriptAccessType = value;
            }
        }
    }
}
