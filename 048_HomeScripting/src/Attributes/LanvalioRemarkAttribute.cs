using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioRemarkAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LanvalioRemarkAttribute : Attribute
    {
        /// <summary>
        /// The m_remark severity.
        /// </summary>
        private RemarkSeverity m_remarkSeverity;

        /// <summary>
        /// The m_remark.
        /// </summary>
        private string m_remark;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioRemarkAttribute"/> class.
        /// </summary>
        /// <param name="remarkSeverity">
        /// The remark severity.
        /// </param>
        /// <param name="remark">
        /// The remark.
        /// </param>
        public LanvalioRemarkAttribute(RemarkSeverity remarkSeverity, string remark)
        {
            // Assigns through the properties rather than the fields, so any logic added to the
            // setters also runs at construction.
            this.Severity = remarkSeverity;
            this.Remark = remark;
        }

        /// <summary>
        /// Gets or sets Severity.
        /// </summary>
        public RemarkSeverity Severity
        {
            get
            {
                // AllowMultiple is set, so a member can carry several remarks of differing
                // severity.
                return this.m_remarkSeverity;
            }

            set
            {
                this.m_remarkSeverity = value;
            }
        }

        /// <summary>
        /// Gets or sets Remark.
        /// </summary>
        public string Remark
        {
            get
            {
                return this.m_remark;
            }

            set
            {
                this.m_remark = value;
            }
        }
    }
}
