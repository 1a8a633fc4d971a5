/*
 * Defines the EmoteContext sub-circuit type: one emote-list input pin at index 0, an inner circuit
 * rooted at an EmoteContext module, and the node type, with the pin and node type stored in shared
 * static Metadata fields that RegisterType fills.
 */
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class EmoteContextSubCircuit : SubCircuitModuleType
    {
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        public EmoteContextSubCircuit()
            : base("EmoteContextSubCircuitType", "EmoteContext", "EmoteContext")
        { }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inPin = RegisterInputPin(string.Empty, new EmoteListPin(), 0, false, true);

            RegisterRoot(EmoteContextModule.Metadata.s_type, "EmoteContext");

            RegisterImage(Resources.EmoteList);
            // Copy, delete and rename are switched off for this type, and all three flags are set
            // before the base registration runs.
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null when there is no inner circuit; otherwise it casts Root with As without
        /// checking its type first.
        /// </summary>
        public EmoteContextModule GetEmoteContextModule()
        {
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                return subCircuitFacade.Root.As<EmoteContextModule>();
            }
            return null;
        }
    }
}
