/*
 * Registers an emote-group node that outputs an EmoteGroupPin, the pin kind that the behaviour and
 * mood emote modules take as input. It cannot be copied or deleted, but unlike the emote context
 * and emote list nodes it can still be renamed, and Name is its only property. The node type and
 * pin are kept in static Metadata, filled when RegisterType runs.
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
    public class EmoteGroupModule: ModuleType
    {
        public EmoteGroupModule() :base("EmoteGroupModuleType", "EmoteGroup", "EmoteGroup")
        {
        }

        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new EmoteGroupPin(), 0);

            RegisterImage(Resources.EmoteList);

            AllowCopy = false;
            AllowDelete = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            // Only the label attribute from the base module schema is exposed; this type defines
            // no attributes of its own.
            propertyDescriptors.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details",
                    "The name of the module, this name will be displayed in game and requires localisation"));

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
