using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioBaseDocAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LanvalioBaseDocAttribute : Attribute
    {
        /// <summary>
        /// The m_name.
        /// </summary>
        private string m_name;

        /// <summary>
        /// The m_description.
        /// </summary>
        private string m_description;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioBaseDocAttribute"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        public LanvalioBaseDocAttribute(string name, string description)
        {
            // Both values are stored as given; nothing here checks for null or empty text.
            this.m_name = name;
            this.m_description = description;
        }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        public string Name
        {
            get
            {
                // The name is returned as stored, with no trimming or case change.
                return this.m_name;
            }

            set
            {
                this.m_name = value;
            }
        }

        /// <summary>
        /// Gets or sets Description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.m_description;
            }

            set
            {
                this.m_description = value;
            }
        }
    }
}
