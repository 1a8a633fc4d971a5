/*
 * Defines the Result module, a node with one unnamed value input pin that cannot be copied or
 * deleted. It has no child data, property descriptors or validation, and its static Metadata is
 * filled by RegisterType.
 */
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class ResultModule : ModuleType
    {
        /// <summary>
        /// Set by RegisterType and shared by all instances; InPin reads null before that call.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type = null;
            public static ElementType.Pin s_inPin = null;
        }

        #region Ctors

        public ResultModule()
            : base("resultType", 
                   "Result",
                   "Result")
        {
        }

        #endregion

        #region Properties

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        #endregion

        #region Methods
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_inPin = RegisterInputPin(string.Empty, new ValuePin(), 0, false, true);
            RegisterImage(Resources.ResultImage);
            // Copy and delete are turned off, and the pin and image registered, before
            // base.RegisterType builds the type.
            AllowCopy = false;
            AllowDelete = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        #endregion
    }
}
