/*
 * Registers a fixed emote-context node whose only connection is an output pin of EmoteGroupListPin
 * kind. It cannot be copied, deleted or renamed in the editor, and its type and pin are kept in
 * static Metadata. No property descriptors are attached, and the three-argument base constructor
 * is used, so no palette category is passed.
 */
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Belravel.Atf;
using Belravel.Atf.Controls.PropertyEditing;

using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class EmoteContextModule: ModuleType
    {
        public EmoteContextModule() :base("EmoteContextModuleType", "EmoteContext", "EmoteContext")
        {
        }

        /// <summary>
        /// Static, so the pin is shared across every instance of this node type.
        /// </summary>
        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new EmoteGroupListPin(), 0);

            RegisterImage(Resources.EmoteList);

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
