/*
 * Registers the emotes list node, whose single output pin is of EmoteRegionPin kind. Copying,
 * deleting and renaming are all switched off, and the node type and pin are kept in static
 * Metadata once RegisterType runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Belravel.Atf;
using Belravel.Atf.Controls.PropertyEditing;

using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class EmoteListModule: ModuleType
    {
        public EmoteListModule() :base("EmoteListModuleType", "Emotes", "Emotes")
        {
        }

        /// <summary>
        /// Static property, so the pin is shared by all instances, and setting it replaces the pin
        /// used for the whole type.
        /// </summary>
        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new EmoteRegionPin(), 0);

            RegisterImage(Resources.EmoteList);

            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            // The tagged descriptor collection is empty, so nodes of this type offer no
            // descriptors, not even Name, to property editors that read this tag.
            PropertyDescriptorCollection tempDescriptors = new PropertyDescriptorCollection(propertyDescriptors.ToArray());
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(tempDescriptors);

            return Metadata.s_type;
        }

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_outPin;
        }
    }
}
