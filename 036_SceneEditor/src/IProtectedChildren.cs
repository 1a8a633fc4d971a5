using System.Linq;
using Pridaren.Dom;
using System.Resources;
using Belravel.Atf.VectorMath;


namespace SceneEditor
{
    namespace Internal
    {
        /// <summary> 
        /// Indicates to <see cref="ChildUtil"/> that the given object should not be removed
        /// from the DomClass indicated by its <see cref="DomClassAttribute"/> attribute.
        /// </summary>
        /// <remarks>
        /// Often, we allow something like ElementCollections both at the scene and folder
        /// level.  Folders can be deleted from the ElementCollections to which they were
        /// attached, but we want to override that behaviour for top-level ElementCollections.
        /// This can be implemented by having a class derive from ElementCollection
        /// and implementing this interface, which determines if a given child can be
        /// deleted, based on the rules we specify.
        /// </remarks>
        internal interface IProtectedChildren : IDomObjectInterface
        {
            /// <summary>
            /// Determines if the given child of this object can be deleted.
            /// </summary>
            bool CanDeleteChild(DomObject o);
        }
    }
}
