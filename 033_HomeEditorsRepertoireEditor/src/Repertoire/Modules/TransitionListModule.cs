/*
 * Defines the Transition list module, a node with one Transitions output pin that cannot be
 * copied, deleted or renamed. It has no child data, property descriptors or validation, and its
 * static Metadata is filled by RegisterType.
 */
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class TransitionListModule : ModuleType
    {
        /// <summary>
        /// Set by RegisterType and shared across instances; OutPin reads null before that call.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type = null;
            public static ElementType.Pin s_outPin = null;
        }
        #region Ctors
        public TransitionListModule()
            : base("transitionListType", 
                   "Transition",
                   "Transition")
        {
        }
        #endregion

        #region Properties

        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        #endregion

        #region Methods
        
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The module's only pin, at index 0.
            Metadata.s_outPin = RegisterOutputPin("Transitions", new TransitionPin(), 0);
            RegisterImage(Resources.TransitionList);
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        #endregion
    }
}
