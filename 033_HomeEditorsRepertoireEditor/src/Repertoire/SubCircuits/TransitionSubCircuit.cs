/*
 * Defines the Transition sub-circuit module type. Registering it creates one input pin, uses
 * TransitionModule as the root of the sub-circuit, and stores the resulting node type and pin in
 * static metadata that every instance shares.
 */
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class TransitionSubCircuit : SubCircuitModuleType
    {
        public TransitionSubCircuit()
            : base("transitionFacadeType", "Transition", "Transition", PaletteCategory.Repertoire)
        {
        }

        public static DomNodeType DomNodeType
        {
            get { return Metadata.s_type; }
            set { Metadata.s_type = value; }
        }

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        /// <summary>
        /// Gets inputPin
        /// </summary>
        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin;}
            set { Metadata.s_inPin = value;}
        }

        /// <summary>
        /// TransitionModule's node type must already be registered, since its Metadata.s_type is
        /// read here. The pin, root and image are declared before base.RegisterType builds the
        /// type.
        /// </summary>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create submodule types.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new Pins.TransitionPin(), 0, false, true);

            RegisterRoot(Modules.TransitionModule.Metadata.s_type, "Transition");
            RegisterImage(Resources.TransitionImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            
            var propertyDescriptors = new System.Collections.Generic.List<PropertyDescriptor>();
            // The PropertyDescriptorCollection tag on the node type is always empty, because
            // nothing is ever added to the list.
            Metadata.s_type.SetTag<System.ComponentModel.PropertyDescriptorCollection>(new System.ComponentModel.PropertyDescriptorCollection(propertyDescriptors.ToArray()));

            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null when there is no sub-circuit or its root is not a TransitionModule.
        /// </summary>
        public Modules.TransitionModule GetTransitionModule()
        {
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null)
                return subCircuit.Root.As<Modules.TransitionModule>();
            return null;
        }
    }
}
