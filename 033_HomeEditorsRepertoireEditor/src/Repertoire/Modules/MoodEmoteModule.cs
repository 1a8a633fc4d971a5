/*
 * Defines an internal-only mood emote module. Like the behaviour emote module it takes an
 * EmoteGroupPin input and stores the same three string attributes, but its Resource is picked and
 * shown through a mood-specific editor and converter. Registration fills static Metadata with the
 * node type, the attribute handles and the pin, which the instance properties then read and write.
 * ObjectID and ScriptType are only editable in internal builds, and unlike the behaviour emote
 * module this class supplies no validation of its own.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;


namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class MoodEmoteModule: ModuleType
    {
        public MoodEmoteModule()
            : base("MoodEmoteModuleType", "MoodEmote", "MoodEmote", PaletteCategory.Emote)
        {
        }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        /// <summary>
        /// Reads and writes go through the AttributeInfo captured in RegisterType, so that method
        /// must have run before any instance property is used.
        /// </summary>
        public string Resource
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_resourceAttribute); }
            set { DomNode.SetAttribute(Metadata.s_resourceAttribute, value); }
        }

        public string ObjectID
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_objectID); }
            set { DomNode.SetAttribute(Metadata.s_objectID, value); }
        }

        public string ScriptType
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_scriptType); }
            set { DomNode.SetAttribute(Metadata.s_scriptType, value); }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_inPin = RegisterInputPin(string.Empty, new EmoteGroupPin(), 0, false, true);

            RegisterImage(Resources.EmoteImage);

            // The internal-only flag is set before the base registration builds the node type.
            InternalOnly = true;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(this.CreateAttribute<string>("Resource", "Resource"));
            Metadata.s_type.Define(this.CreateAttribute<string>("ObjectID", "ObjectID"));
            Metadata.s_type.Define(this.CreateAttribute<string>("ScriptType", "ScriptType"));
            // These lookups come after the Define calls that add the attributes to the type.
            Metadata.s_resourceAttribute = Metadata.s_type.GetAttributeInfo("Resource");
            Metadata.s_objectID = Metadata.s_type.GetAttributeInfo("ObjectID");
            Metadata.s_scriptType = Metadata.s_type.GetAttributeInfo("ScriptType");
            

            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            propertyDescriptors.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module"));
            // The mood editor and converter replace the behaviour-module picker that the behaviour
            // emote module uses, so Resource is chosen from the mood editor rather than from a
            // list of behaviour modules.
            propertyDescriptors.Add(CreateAttributePropertyDescriptor("Resource", Metadata.s_resourceAttribute, "Details", "Resource", false, new MoodTypeEditor(), new MoodTypeConverter()));

            if (internalBuild)
            {
                // As in the behaviour emote module, these two descriptors are added only for
                // internal builds; ScriptType offers MiniFocus or FullFocus.
                propertyDescriptors.Add(CreateAttributePropertyDescriptor("ObjectID", Metadata.s_objectID, "Details", "The target object ID", false, typeEditor: new ObjectTypeEditor()));
                propertyDescriptors.Add(CreateAttributePropertyDescriptor("ScriptType", Metadata.s_scriptType, "Details", "The script type", false, typeEditor: new EnumUITypeEditor(new [] { "MiniFocus", "FullFocus"}), converter: new EnumTypeConverter()));
            }

            PropertyDescriptorCollection tempDescriptors = new PropertyDescriptorCollection(propertyDescriptors.ToArray());
            // The descriptor collection is tagged on the shared node type, so all mood emote nodes
            // show the same fields.
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(tempDescriptors);

            return Metadata.s_type;
        }

        public static class Metadata
        {
            /// <summary>
            /// Static fields shared by all instances and empty until RegisterType runs.
            /// </summary>
            public static DomNodeType s_type;
            public static AttributeInfo s_resourceAttribute;
            public static AttributeInfo s_objectID;
            public static AttributeInfo s_scriptType;

            public static ElementType.Pin s_inPin;
        }
    }
}
