namespace Belravel.Live.Client.Typed
{
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A structure type whose layout is described by a list of fields, each naming its primitive
    /// type and element count.
    /// </summary>
    public class LiveCompositeType : LiveType
    {
        /// <summary>
        /// Returns the non-inherited fields defined on this composite type.
        /// </summary>
        public ReadOnlyCollection<LiveTypeField> Fields
        {
            get
            {
                return this.m_fields;
            }
        }

        /// <summary>
        /// Holds only the fields declared on this type, so inherited fields have to be gathered
        /// from elsewhere.
        /// </summary>
        private ReadOnlyCollection<LiveTypeField> m_fields;
    }
}
