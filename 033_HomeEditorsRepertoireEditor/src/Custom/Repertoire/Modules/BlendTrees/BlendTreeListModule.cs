/*
 * Registers the blend tree list module type: a single unnamed blend output pin and a tree-list
 * image, with copy, delete and rename turned off. The built type and the pin are kept in static
 * Metadata.
 */
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees
{
    public class BlendTreeListModule : ModuleType
    {
        public BlendTreeListModule() : base("blendTreeListType", "BlendTrees", "Join BlendTree modules to this module") {}

        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService,
            IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            RegisterImage(Resources.TreeList);

            // Registered at index 0 with both flags true. The pin object is shared by every
            // instance through the static OutPin, and assigning OutPin swaps it for all of them.
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new BlendPin(), 0, true, true);

            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            return Metadata.s_type;
        }

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_outPin;
        }
    }
}
