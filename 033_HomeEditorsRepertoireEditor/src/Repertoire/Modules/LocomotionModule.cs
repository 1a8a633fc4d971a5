namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    using System.Collections.Generic;
    using Belravel.Atf.Adaptation;
    using Belravel.Atf.Applications;
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom;
    using Home.Editors.RepertoireEditor.Helpers;
    using Home.Editors.RepertoireEditor.Repertoire.Pins;
    using Home.Editors.RepertoireEditor.Validation;
    using Home.Plugin;

    /// <summary>
    /// Locomotion module containing schema specific editing
    /// </summary>
    public class LocomotionModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LocomotionModule()
            : base("LocomotionType", "Locomotion", "Locomotion", PaletteCategory.Repertoire)
        {
        }

        /// <summary>
        /// Gets or sets the speed attribute
        /// </summary>
        public float Speed
        {
            // The unboxing cast requires a float attribute; it works on a fresh node because the
            // default is set to 0.0f during registration.
            get { return (float)DomNode.GetAttribute(Metadata.s_speed); }
            set { DomNode.SetAttribute(Metadata.s_speed, value); }
        }

        /// <summary>
        /// Gets or sets the threshold attribute
        /// </summary>
        public float Threshold
        {
            get { return (float)DomNode.GetAttribute(Metadata.s_threshold); }
            set { DomNode.SetAttribute(Metadata.s_threshold, value); }
        }

        /// <summary>
        /// Gets the input pin
        /// </summary>
        public static ElementType.Pin InPin
        {
            // The pin is shared by every instance and is valid only after RegisterType has run;
            // before that it is null.
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        /// <summary>
        /// Gets the output pin
        /// </summary>
        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        /// <summary>
        /// These statics are filled in by RegisterType, so any access before registration sees
        /// nulls. s_resource is never assigned here.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
            public static ElementType.Pin s_outPin;
            public static AttributeInfo s_speed;
            public static AttributeInfo s_threshold;
            public static AttributeInfo s_resource;
        }

        /// <summary>
        /// Registers types with schema loader and enforces schema constraints
        /// </summary>
        /// <param name="loader">Schema loader</param>
        /// <param name="paletteService">PaletteService. Interface for registering palette items</param>
        /// <param name="client">PaletteClient parameter for PaletteService</param>
        /// <param name="extensionType">Which types to register</param>
        /// <param name="internalBuild">Set to true for an internal build, which might include internal Method</param>
        /// <returns>DomNodeType</returns>
        public override DomNodeType RegisterType(
            XmlSchemaTypeLoader loader,
            IPaletteService paletteService,
            IPaletteClient client,
            ExtensionInfo extensionType,
            bool internalBuild)
        {
            // The image and pins have to be registered before base.RegisterType, which builds the
            // type from them.
            RegisterImage(Resources.LocomotionImage);

            // The input pin has an empty label, and its last two flags differ from those of the
            // output pin.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new LocomotionPin(), 0, false, true);
            // The animation output pin is the one Validate looks up, so changing it changes what
            // counts as connected.
            Metadata.s_outPin = RegisterOutputPin("Animation", new AnimationPin(), 0, false, false);

            // Attributes can only be defined on the type once the base registration has returned
            // it.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            // add attributes
            Metadata.s_type.Define(CreateAttribute<float>("Speed", "Speed"));
            // Each name passed to CreateAttribute must match the one given to GetAttributeInfo
            // below, or the lookup returns null.
            Metadata.s_type.Define(CreateAttribute<float>("Threshold", "Threshold"));

            // The AttributeInfo objects are looked up after Define so that the cached handles
            // belong to this type.
            Metadata.s_speed = Metadata.s_type.GetAttributeInfo("Speed");
            Metadata.s_threshold = Metadata.s_type.GetAttributeInfo("Threshold");

            // A float default means the unboxing getters never see null on a new node.
            Metadata.s_speed.DefaultValue = 0.0f;
            Metadata.s_threshold.DefaultValue = 0.0f;

            {
                // customize ui
                List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
                // The Name row edits the shared module label attribute rather than a locomotion
                // attribute.
                properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module"));
                properties.Add(CreateAttributePropertyDescriptor("Speed", Metadata.s_speed, "Details", "The locomotion speed"));
                properties.Add(CreateAttributePropertyDescriptor("Threshold", Metadata.s_threshold, "Details", "The locomotion threshold"));

                // The property grid reads this tag, so only the three listed properties are shown
                // for this type.
                Metadata.s_type.SetTag(new System.ComponentModel.PropertyDescriptorCollection(properties.ToArray()));
            }

            return Metadata.s_type;
        }

        /// <summary>
        /// Validate this module
        /// </summary>
        /// <returns>Validation results</returns>
        PluginResult IValidatable.Validate()
        {
            // An empty result means the module is valid, and every problem found is reported as
            // fatal.
            PluginResult result = new PluginResult();

            // 1. Need an animation module connected to the animation pin.
            DomNode node = this.DomNode.Parent;
            // This assumes the parent is a circuit; a module without a parent, or one under a
            // different node, would throw at this point.
            Circuit circuit = node.As<Circuit>();
            // Only outbound connections from the animation pin count, and connections on any other
            // pin are ignored.
            Connection conn = ConnectionListHelper.GetOutBoundConnectionFor(this, OutPin, circuit.Connections);

            if (conn == null)
            {
                // The module and subcircuit tags let the message point back to the offending node.
                PluginMessage message = new PluginMessage("Locomotion module needs an animation module to be connected using the animation pin.", PluginResult.PluginLevel.Fatal);
                message.SetTag<Module>(this);
                message.SetTag<SubCircuit>(circuit.As<SubCircuit>());
                result.Fatals.Add(message);
            }

            // The result is returned whether or not a message was added.
            return result;
        }
    }
}
