using Belravel.Atf;
using System.Linq;
using Pridaren.Dom;

namespace SceneEditor
{
    namespace Elements
    {
        /// <remarks>
        /// 'Initialisable' is used to improve performance.
        /// This interface is attached to each top level object in the scene hierarchy
        /// ( PE_Episode, Entity, etc )
        /// During the translation phase in which we import child SPPs we will set the initialisable state to false. This prevents
        /// us attaching extra child translators and minimises the wastage on events being fired from data structures that are
        /// repeatedly being added to.  When we finish the import we call a single method ( Initialise ) to force the translator to
        /// go through and process each of it's children - at this point they are guarenteed to be loaded and will not trigger
        /// events when we iterate through them to attach translators.
        /// </remarks>
        internal interface IInitialisable
        {
            /// <summary>
            /// Called once after all child SPPs are imported; children are loaded by then, so
            /// attaching translators while iterating over them fires no further events.
            /// </summary>
            void Initialise();
        }
    }
}
