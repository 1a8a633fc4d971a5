using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LANVALIOLibraryAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LANVALIOLibraryAttribute : Attribute
    {
        /// <summary>
        /// The m_library name.
        /// </summary>
        private string m_libraryName;

        /// <summary>
        /// Initializes a new instance of the <see cref="LANVALIOLibraryAttribute"/> class.
        /// </summary>
        /// <param name="libraryName">
        /// The library name.
        /// </param>
        public LANVALIOLibraryAttribute(string libraryName)
        {
            // The name is stored as given; only classes can carry this attribute.
            this.m_libraryName = libraryName;
        }

        /// <summary>
        /// Gets or sets LibraryName.
        /// </summary>
        public string LibraryName
        {
            get
            {
                // No check for null or empty names happens here.
                return this.m_libraryName;
            }

            set
            {
                this.m_libraryName = value;
            }
        }
    }
}
