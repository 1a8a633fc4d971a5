using System.Collections.Generic;

namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Interface representing a LiveType fields.
    /// </summary>
    public interface ILiveTypedItemFieldCollection : IList<ILiveTypedItemField>, System.Collections.IList
    {
        /// <summary>
        /// Retrieves a TypedItemField for a field name.
        /// </summary>
        ILiveTypedItemField this[string fieldName] { get; }
    }
}
