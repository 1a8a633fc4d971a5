using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioSeeAlsoAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LanvalioSeeAlsoAttribute : Attribute
    {
        /// <summary>
        /// The m_associated types.
        /// </summary>
        private Type[] m_associatedTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioSeeAlsoAttribute"/> class.
        /// </summary>
        /// <param name="associatedTypes">
        /// The associated types.
        /// </param>
        public LanvalioSeeAlsoAttribute(params Type[] associatedTypes)
        {
            // The array is kept by reference; it is not copied.
            this.AssociatedTypes = associatedTypes;
        }

        /// <summary>
        /// Gets or sets AssociatedTypes.
        /// </summary>
        public Type[] AssociatedTypes
        {
            get
            {
                // May be null if null was passed to the constructor.
                return this.m_associatedTypes;
            }

            set
            {
                this.m_associatedTypes = value;
            }
        }
    }
}
