using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioHelpAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LanvalioHelpAttribute : Attribute
    {
        /// <summary>
        /// The m_help.
        /// </summary>
        private string m_help;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioHelpAttribute"/> class.
        /// </summary>
        /// <param name="help">
        /// The help.
        /// </param>
        public LanvalioHelpAttribute(string help)
        {
            // The text is stored verbatim; the attribute can be placed on any target.
            this.m_help = help;
        }

        /// <summary>
        /// Gets or sets Help.
        /// </summary>
        public string Help
        {
            get
            {
                return this.m_help;
            }

            set
            {
                this.m_help = value;
            }
        }
    }
}
