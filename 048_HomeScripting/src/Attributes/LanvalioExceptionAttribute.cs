using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioExceptionAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LanvalioExceptionAttribute : Attribute
    {
        /// <summary>
        /// The m_exception type.
        /// </summary>
        private Type m_exceptionType;

        /// <summary>
        /// The m_description.
        /// </summary>
        private string m_description;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioExceptionAttribute"/> class.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        public LanvalioExceptionAttribute(Type type, string description)
        {
            // Type and description are stored as given; the type is not checked to derive from
            // Exception.
            this.m_exceptionType = type;
            this.m_description = description;
        }

        /// <summary>
        /// Gets or sets ExceptionType.
        /// </summary>
        public Type ExceptionType
        {
            get
            {
                // The attribute is limited to methods, and without AllowMultiple a method can
                // declare only one of these.
                return this.m_exceptionType;
            }

            set
            {
                this.m_exceptionType = value;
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
