namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    using Belravel.Atf.Applications;
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Repertoire.Pins;

    /// <summary>
    /// Action list module containing schema specific editing
    /// </summary>
    public class ActionListModule : ModuleType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActionListModule() : base("actionListType", "Actions", "Join Action modules to this module")
        {
        }

        /// <summary>
        /// Gets the out pin
        /// </summary>
        public static ElementType.Pin OutPin
        {
            // The pin is valid only after RegisterType has run.
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        /// <summary>
        /// These statics are shared by every action list instance and are populated at
        /// registration.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_outPin;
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
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The image and pin must be registered before base.RegisterType builds the type.
            RegisterImage(Resources.ActionList);

            // The output pin has an empty label and only the three basic arguments, so the
            // remaining flags keep their defaults.
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new ActionPin(), 0);

            // The flags are set before base registration so that they can take effect for this
            // type; these modules cannot be copied, deleted or renamed.
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            // No attributes or property descriptors are added, so only what the base type provides
            // is shown.
            return Metadata.s_type;
        }
    }
}
