namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    using System.Collections.Generic;
    using Belravel.Atf.Adaptation;
    using Belravel.Atf.Applications;
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom;
    using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
    using Home.Editors.RepertoireEditor.Editors.TypeEditors;
    using Home.Editors.RepertoireEditor.Repertoire.Pins;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using Home.Editors.RepertoireEditor.Validation;
    using Home.Plugin;

    /// <summary>
    /// Action module containing schema specific editing
    /// </summary>
    public class ActionModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActionModule()
            : base("actionType", "Action", "Action")
        {
        }

        /// <summary>
        /// When the Dom node gets set, set up accessors for contained child nodes
        /// </summary>
        protected override void OnNodeSet()
        {
            // The adapter is created when the node is attached, so Attributes and Validate both
            // depend on OnNodeSet having run.
            m_actionAttributes = new DomNodeListAdapter<RepertoireAttributeType>(DomNode, Metadata.s_attributeChild);
        }

        /// <summary>
        /// Gets the attributes associtated with this action
        /// </summary>
        public IList<RepertoireAttributeType> Attributes
        {
            // The list is a live view over the Attribute children, so edits made through it change
            // the DOM directly.
            get { return m_actionAttributes; }
        }

        /// <summary>
        /// Gets or sets the initial state of the action
        /// </summary>
        public string InitialState
        {
            // This getter returns string.Empty rather than null by default, because of the default
            // set during registration.
            get { return (string)DomNode.GetAttribute(Metadata.s_initialStateAttribute); }
            set { DomNode.SetAttribute(Metadata.s_initialStateAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the layer attribute
        /// </summary>
        public string Layer
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_layerAttribute); }
            set { DomNode.SetAttribute(Metadata.s_layerAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the blocking attribute
        /// </summary>
        public bool Blocking
        {
            // The unboxing is safe on a fresh node only because of the false default assigned in
            // RegisterType.
            get { return (bool)DomNode.GetAttribute(Metadata.s_blockingAttribute); }
            set { DomNode.SetAttribute(Metadata.s_blockingAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the priority attribute
        /// </summary>
        public int Priority
        {
            // The int default of 0 covers nodes on which priority was never set.
            get { return (int)DomNode.GetAttribute(Metadata.s_priorityAttribute); }
            set { DomNode.SetAttribute(Metadata.s_priorityAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the speed of the action. Should the action need to be sped up/slowed down to a target duration
        /// </summary>
        public DomNode Duration
        {
            // The duration is optional (it is defined with a false multiplicity flag), so this
            // getter may return null.
            get { return DomNode.GetChild(Metadata.s_duration); }
            set { DomNode.SetChild(Metadata.s_duration, value); }
        }
    
        /// <summary>
        /// Get the state pin
        /// </summary>
        public static ElementType.Pin StatePin
        {
            get { return Metadata.s_statePin; }
            set { Metadata.s_statePin = value; }
        }

        /// <summary>
        /// Get the output pin
        /// </summary>
        public static ElementType.Pin OutputPin
        {
            get { return Metadata.s_outputPin; }
            set { Metadata.s_outputPin = value; }
        }

        /// <summary>
        /// All of these members are null until RegisterType has run once.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static AttributeInfo s_layerAttribute;
            public static AttributeInfo s_blockingAttribute;
            public static AttributeInfo s_priorityAttribute;
            public static AttributeInfo s_initialStateAttribute;
            public static ElementType.Pin s_statePin;
            public static ElementType.Pin s_outputPin;
            public static ChildInfo s_duration;
            public static ChildInfo s_attributeChild;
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
            // The pin indices order the pins, with State at 0 and Output at 1.
            Metadata.s_statePin = RegisterOutputPin("State", new StatePin(), 0);
            Metadata.s_outputPin = RegisterOutputPin("Output", new OutputTypePin(), 1, false, false);
            RegisterImage(Resources.ActionImage);

            // Rename is not disabled here, unlike the action list, which is why an empty name is
            // checked in Validate.
            AllowCopy = false;
            AllowDelete = false;

            // Attributes are defined after base registration because they are added to the
            // returned type.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            // add attributes
            Metadata.s_type.Define(this.CreateAttribute<string>("Layer", "Layer"));
            Metadata.s_type.Define(this.CreateAttribute<bool>("Blocking", "Blocking"));
            Metadata.s_type.Define(this.CreateAttribute<string>("InitialState", "InitialState"));
            Metadata.s_type.Define(this.CreateAttribute<int>("Priority", "Priority"));
            // Setting the list flag to true allows many Attribute children; these back the
            // m_actionAttributes adapter.
            Metadata.s_type.Define(new ChildInfo("Attribute", Schema.repertoireAttributeType.Type, true));
            // Duration is a single child of the base value type, so any value subtype can be
            // placed here.
            Metadata.s_type.Define(new ChildInfo("Duration", Schema.repertoireValueType.Type, false));
            
            // Each lookup name must exactly match its Define name, or the handle would be null and
            // the defaults below would throw.
            Metadata.s_priorityAttribute = Metadata.s_type.GetAttributeInfo("Priority");
            Metadata.s_blockingAttribute = Metadata.s_type.GetAttributeInfo("Blocking");
            Metadata.s_layerAttribute = Metadata.s_type.GetAttributeInfo("Layer");
            Metadata.s_initialStateAttribute = Metadata.s_type.GetAttributeInfo("InitialState");
            Metadata.s_attributeChild = Metadata.s_type.GetChildInfo("Attribute");
            Metadata.s_duration = Metadata.s_type.GetChildInfo("Duration");

            // The default types must match the unboxing casts in the properties: int, bool and
            // string.
            Metadata.s_priorityAttribute.DefaultValue = 0;
            Metadata.s_blockingAttribute.DefaultValue = false;
            Metadata.s_layerAttribute.DefaultValue = string.Empty;
            Metadata.s_initialStateAttribute.DefaultValue = string.Empty;

            {
                // customize ui
                List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
                properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module"));
                // The attribute list is edited through a custom editor and converter rather than
                // shown as raw children.
                properties.Add(CreateChildPropertyDescriptor("Attributes", Metadata.s_attributeChild, "Details", "Developer specified attributes", false, new AttributeTypeEditor(), new AttributeListTypeConverter()));
                // The true argument passed to the converter is specific to Duration; its meaning
                // lies in RepertoireValueTypeConverter.
                properties.Add(CreateChildPropertyDescriptor("Duration", Metadata.s_duration, "Details", "The duration that this action should play for", false, new DurationTypeEditor(), new RepertoireValueTypeConverter(true)));
                properties.Add(CreateAttributePropertyDescriptor("Layer", Metadata.s_layerAttribute, "Details", "The layer an action should be played on. Can be a new custom layer"));
                properties.Add(CreateAttributePropertyDescriptor("Blocking", Metadata.s_blockingAttribute, "Details", "Prevent behaviours interrupting this action"));
                properties.Add(CreateAttributePropertyDescriptor("Priority", Metadata.s_priorityAttribute, "Details", "If more than one action exists on a layer, set the priority"));
                properties.Add(CreateAttributePropertyDescriptor("InitialState", Metadata.s_initialStateAttribute, "Details", "The initial state"));

                // The descriptor order here sets the order of the property grid rows.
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
            // Every check adds fatal messages, and an empty result means the action is valid.
            PluginResult result = new PluginResult();

            // 1. Check name attribute is not empty
            if(string.IsNullOrEmpty(Name))
            {
                var message = new PluginMessage("Name attribute cannot be empty", PluginResult.PluginLevel.Fatal);
                // The parent is adapted to a SubCircuit; if it is not one, the tag set here is
                // null.
                message.SetTag(base.DomNode.Parent.As<SubCircuit>());
                message.SetTag(base.DomNode.As<Module>());
                result.Fatals.Add(message);
            }

            // 2. sys_category is reserved and should be a string type
            foreach(var attrib in m_actionAttributes)
            {
                // The comparison ignores case, so names such as "SYS_CATEGORY" are reserved too.
                // Each offending entry adds its own message.
                if(string.Compare(attrib.Name, "sys_category", true) == 0 && !attrib.Is<StringRepertoireAttributeType>())
                {
                    var message = new PluginMessage("sys_category attribute must be of type string", PluginResult.PluginLevel.Fatal);
                    message.SetTag(base.DomNode.Parent.As<SubCircuit>());
                    message.SetTag(base.DomNode.As<Module>());
                    result.Fatals.Add(message);
                }
            }

            // Both checks always run, so one call can report several fatals.
            return result;
        }

        /// <summary>
        /// This field stays null until OnNodeSet has run, and Validate would throw before then.
        /// </summary>
        private DomNodeListAdapter<RepertoireAttributeType> m_actionAttributes;
    }
}
