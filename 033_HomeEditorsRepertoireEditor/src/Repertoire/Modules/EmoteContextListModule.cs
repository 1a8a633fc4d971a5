/*
 * Defines the emote-context-list module type. RegisterType registers one EmoteListPin output and
 * an image, and turns off copy and delete. It then lets the base class build the node type, stores
 * that type in the static Metadata class, and tags it with a property collection that exposes only
 * the label attribute as Name. Sub-circuits read Metadata.s_type and OutPin while building their
 * default graphs, so this registration must run before theirs.
 */
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using System.Collections.Generic;
using System.ComponentModel;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class EmoteContextListModule : ModuleType
    {
        //Constructor
        public EmoteContextListModule()
            : base("EmoteContextListModuleType", "EmoteContexts", "EmoteContexts")
        {

        }

        /// <summary>
        /// Static accessor over Metadata.s_outPin, so every instance shares one pin; it stays null
        /// until RegisterType assigns it.
        /// </summary>
        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        public override DomNodeType RegisterType(
            XmlSchemaTypeLoader loader,
            IPaletteService paletteService,
            IPaletteClient client,
            ExtensionInfo extensionType,
            bool internalBuild)
        {
            //We need to register UI elements for output pins
            OutPin = RegisterOutputPin(string.Empty, new Pins.EmoteListPin(), 0);

            RegisterImage(Resources.EmoteList);

            // Copy and delete are switched off here, ahead of the base registration call below.
            AllowCopy = false;
            AllowDelete = false;

            //Base class will create template module type from name, attributes, and inputs and outputs
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            // The list holds a single descriptor, so Name is the only property shown for this
            // module.
            List<Belravel.Atf.Dom.PropertyDescriptor> properties = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module"));

            var propertyCollection = new PropertyDescriptorCollection(properties.ToArray());
            // The collection is attached to the registered node type as a tag, keyed by its type.
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(propertyCollection);

            return Metadata.s_type;
        }

        /// <summary>
        /// Static registration results that other types read without holding an instance.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;

            //Store input/output connections
            public static ElementType.Pin s_outPin;
        }
    }
}
