using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioAuthorAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Delegate)]
    public class LanvalioAuthorAttribute : Attribute
    {
        /// <summary>
        /// The m_email.
        /// </summary>
        private string[] m_email;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioAuthorAttribute"/> class.
        /// </summary>
        /// <param name="email">
        /// The email.
        /// </param>
        public LanvalioAuthorAttribute(string email)
        {
            // A single address is wrapped in a one-element array, so Email never holds a bare
            // string and callers always iterate.
            this.Email = new string[] { email };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioAuthorAttribute"/> class.
        /// </summary>
        /// <param name="email">
        /// The email.
        /// </param>
        public LanvalioAuthorAttribute(string[] email)
        {
            // The array is stored as passed, so a null array here makes ValidateEmail do nothing.
            this.Email = email;
        }

        /// <summary>
        /// Gets or sets Email.
        /// </summary>
        public string[] Email
        {
            get
            {
                return this.m_email;
            }

            set
            {
                this.m_email = value;
            }
        }

        /// <summary>
        /// The validate email.
        /// </summary>
        /// <exception cref="System.Exception">
        /// Email is not a valid solrolia address
        /// </exception>
        public void ValidateEmail()
        {
            // A null Email passes validation silently; a null entry inside the array would throw
            // on Contains.
            if (this.Email != null)
            {
                foreach (string email in this.Email)
                {
                    // Only a substring check: any address that contains the domain text anywhere
                    // passes, wherever it appears.
                    if (!email.Contains("@solrolia.example"))
                    {
                        throw new Exception("Email is not a valid solrolia address");
                    }
                }
            }
        }
    }
}
