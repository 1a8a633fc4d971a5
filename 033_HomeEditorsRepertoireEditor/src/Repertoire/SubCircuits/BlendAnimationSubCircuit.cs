/*
 * Registers the BlendAnimation sub-circuit type with one AnimationPin input, one AnimationPin
 * output, a blend-node module as the seed root and an image. It then runs the shared sub-circuit
 * registration in the base class. The resulting type and both pins are kept in static Metadata
 * fields. Validation forwards to the base sub-circuit check.
 */
using Home.Editors.RepertoireEditor.Custom;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using System.Collections.Generic;
using System.ComponentModel;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class BlendAnimationSubCircuit : SubCircuitModuleType, IValidatable
    {
        public BlendAnimationSubCircuit()
            : base("blendAnimationFacadeType", "BlendAnimation", "BlendAnimation")
        {

        }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override DomNodeType RegisterType(
            XmlSchemaTypeLoader loader, 
            IPaletteService paletteService,
            IPaletteClient client, 
            ExtensionInfo extensionType, 
            bool internalBuild)
        {
            InPin = RegisterInputPin(string.Empty, new AnimationPin(), 0, false, true);
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new AnimationPin(), 0, false, true);
            // The root must be registered before base.RegisterType, because that call builds the
            // default sub-circuit and seeds it from the stored root type; BlendNodeModule must
            // already be registered, or the root is null and no root module is added.
            RegisterRoot(BlendNodeModule.Metadata.s_type, "BlendAnimation");

            RegisterImage(Resources.BlendAnimationImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<Belravel.Atf.Dom.PropertyDescriptor> properties = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            // An empty property collection is tagged on the type, so no editable properties are
            // listed for it.
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(new PropertyDescriptorCollection(properties.ToArray()));

            return Metadata.s_type;
        }

        /// <summary>
        /// Explicit interface implementation returning the base Validate result, which is null when
        /// no inner module reports errors or fatals.
        /// </summary>
        PluginResult IValidatable.Validate()
        {
            return Validate();
        }

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
            public static ElementType.Pin s_outPin;
        }

    }

}
