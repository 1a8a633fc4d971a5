using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    /// <summary>A 'folder' module used to hold Behaviours</summary>
    public class BehaviourListModule : ModuleType
    {
        #region Static Members

        /// <summary>This editor's Dom node type</summary>
        public static class Metadata
        {
            /// <summary>The type identifier</summary>
            public static DomNodeType s_type;

            /// <summary>The output pin</summary>
            public static ElementType.Pin s_outPin;
        }

        #endregion

        /// <summary>Constructor</summary>
        public BehaviourListModule()
            : base("behaviourListType", "Behaviours", "Behaviours")
        {
        }

        #region Properties
        /// <summary>The only output pin on this module</summary>
        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }
        #endregion

        /// <summary>Initialize the custom type for this node</summary>
        /// <param name="loader">The type loader</param>
        /// <param name="paletteService">The palette service to register with</param>
        /// <param name="client">The palette client to register with</param>
        /// <param name="extensionType">The dynamic extension object that represents this dom type in the extension system</param>
        /// <param name="internalBuild"></param>
        /// <returns>This node's dom type</returns>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {   // Register basic dom types first
            // Image and output pin are registered before base.RegisterType so they are part of the
            // type.
            RegisterImage(Resources.BehaviourList);
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new BehaviourPin(), 0);
            // The folder cannot be copied, deleted or renamed; these flags must be set before
            // base.RegisterType to take effect on the type.
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            return Metadata.s_type;
        }
    }
}
