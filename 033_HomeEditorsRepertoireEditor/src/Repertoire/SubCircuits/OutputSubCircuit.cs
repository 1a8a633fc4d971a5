/*
 * Defines the Output sub-circuit type: one output-type input pin at index 0, an inner circuit
 * rooted at an Output module, and the Output image. RegisterType fills the shared static Metadata
 * fields with the pin and the node type it gets from the base registration.
 */
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

// Repertoire Sub circuit module

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class OutputSubCircuit : SubCircuitModuleType
    {
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inputPin;
        }

        public OutputSubCircuit()
            : base("outputFacadeType", "Output", "Output", PaletteCategory.Output)
        { }

        public static ElementType.Pin InputPin
        {
            get { return Metadata.s_inputPin; }
            set { Metadata.s_inputPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inputPin = RegisterInputPin(string.Empty, new OutputTypePin(), 0, false, true);

            RegisterRoot(OutputModule.Metadata.s_type, "Output");

            RegisterImage(Resources.OutputImage);

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null when there is no inner circuit; otherwise it casts the root with As without
        /// checking that it is an OutputModule.
        /// </summary>
        public OutputModule GetOutputModule()
        {
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                return subCircuitFacade.Root.As<OutputModule>();
            }
            return null;
        }
    }
}
