using System;
using System.Collections.Generic;

using Home.Core;

namespace Home.Scripting.Validation
{
    /// <summary>
    /// Defines a (managed) object which can identify which types it provides
    /// and which it requires.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Gets a List containing the required types.
        /// </summary>
        /// <value>The required types.</value>
        List<Type> RequiredTypes { get; }

        /// <summary>
        /// Gets a Dictionary containing the provided types (key) and a flag (value) for each.
        /// </summary>
        /// <value>The provided types.</value>
        Dictionary<Type, bool> ProvidedTypes { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        string Identifier { get; }
    }
}
