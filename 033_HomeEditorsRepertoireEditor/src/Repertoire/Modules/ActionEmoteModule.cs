/*
 * Defines an emote action node type for the circuit editor and checks its settings. RegisterType
 * must run before any instance is used, because it fills the static Metadata fields that the
 * Resource, ObjectID and ScriptType properties and InPin read. Registration creates the input pin,
 * the image, three string attributes and a flat property-descriptor list stored as the type's tag.
 * Validation collects fatals and warnings about the resource and the localised name, then merges
 * in the result of the plain Validate() call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Home.Object;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    /// <summary>A module that represents an emote action module</summary>
    public class ActionEmoteModule : ModuleType, IValidatable
    {
        #region Static Members

        /// <summary>This editor's Dom node type</summary>
        public static class Metadata
        {
            /// <summary>The type identifier</summary>
            public static DomNodeType s_type;

            /// <summary>The resource attribute</summary>
            public static AttributeInfo s_resourceAttribute;

            /// <summary>The ObjectID attribute</summary>
            public static AttributeInfo s_objectID;

            /// <summary>The script type attribute</summary>
            public static AttributeInfo s_scriptType;

            /// <summary>The input pin</summary>
            public static ElementType.Pin s_inPin;
        }

        #endregion

        /// <summary>Constructor</summary>
        public ActionEmoteModule()
            : base("ActionEmoteModuleType", "ActionEmote", "ActionEmote", PaletteCategory.Emote)
        {
        }

        #region Properties

        /// <summary>The only input pin on this module</summary>
        public static ElementType.Pin InPin
        {
            // Static and shared by every instance; it stays null until RegisterType assigns it.
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        /// <summary>Gets or sets the resource path representing the emote text</summary>
        public string Resource
        {
            // Metadata.s_resourceAttribute is only set by RegisterType, so this accessor relies on
            // registration having already run.
            get { return (string)DomNode.GetAttribute(Metadata.s_resourceAttribute); }
            set { DomNode.SetAttribute(Metadata.s_resourceAttribute, value); }
        }

        /// <summary>Gets or sets the target object (Default is any)</summary>
        public string ObjectID
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_objectID); }
            set { DomNode.SetAttribute(Metadata.s_objectID, value); }
        }

        /// <summary>Gets or sets the script type 'MiniFocus' or 'FullFocus'</summary>
        public string ScriptType
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_scriptType); }
            set { DomNode.SetAttribute(Metadata.s_scriptType, value); }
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
            Metadata.s_inPin = RegisterInputPin(string.Empty, new EmoteGroupPin(), 0, false, true);
            RegisterImage(Resources.EmoteImage);

            // Attributes can only be defined once the base call has returned the type object.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(CreateAttribute<string>("Resource", "Resource"));
            Metadata.s_type.Define(CreateAttribute<string>("ObjectID", "ObjectID"));
            Metadata.s_type.Define(CreateAttribute<string>("ScriptType", "ScriptType"));
            // Each lookup name must match the name given to Define above, or the wrong
            // AttributeInfo is found.
            Metadata.s_resourceAttribute = Metadata.s_type.GetAttributeInfo("Resource");
            Metadata.s_objectID = Metadata.s_type.GetAttributeInfo("ObjectID");
            Metadata.s_scriptType = Metadata.s_type.GetAttributeInfo("ScriptType");

            // The Resource editor offers nodes of the ActionModule type, the same set that
            // Validate later checks the value against.
            var outerType = new List<Belravel.Atf.Dom.PropertyDescriptor>
            {
                CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module, this name will be displayed in game and requires localisation", false),
                CreateAttributePropertyDescriptor("Resource", Metadata.s_resourceAttribute, "Details", "The action resource to use", false, new ModuleTypeEditor(ActionModule.Metadata.s_type))
            };

            // In non-internal builds ObjectID and ScriptType are still defined on the type but get
            // no descriptor, so the property grid does not show them.
            if (internalBuild)
            {
                outerType.Add(CreateAttributePropertyDescriptor("ObjectID", Metadata.s_objectID, "Details", "The target object ID", false, new ObjectTypeEditor()));
                // The enum editor limits the choice to exactly these two strings.
                outerType.Add(CreateAttributePropertyDescriptor("ScriptType", Metadata.s_scriptType, "Details", "The script type", false, new EnumUITypeEditor(new[] { "MiniFocus", "FullFocus" }), new EnumTypeConverter()));
            }

            // Modules are annoying in that nested PropertyDescriptors aren't natively supported.
            // So flatten them out into a single list to store
            var ps = new PropertyDescriptorCollection(outerType.ToArray());
            // The whole descriptor collection is attached as the type's tag rather than as nested
            // descriptors.
            Metadata.s_type.SetTag(ps);

            return Metadata.s_type;
        }

        /// <summary>Interface implementation for IValidateable</summary>
        /// <returns>A plugin result containing any warnings or fatals</returns>
        PluginResult IValidatable.Validate()
        {
            var result = new PluginResult();
            // The root Document supplies both the localisation data and the list of action node
            // names used below.
            var root = DomNode.GetRoot().As<Document>();
            if (string.IsNullOrEmpty(Resource))
            {
                var message = new PluginMessage("Emote resource must be set", PluginResult.PluginLevel.Fatal);
                // Each message is tagged with this module and its parent SubCircuit, the same
                // pattern used for every message in this method.
                message.SetTag<Module>(this);
                message.SetTag(GetParentAs<SubCircuit>());
                result.Fatals.Add(message);
            }

            // With no name, none of the localisation checks in the else branch run.
            if (string.IsNullOrEmpty(Name))
            {
                var message = new PluginMessage("Emote name must be set", PluginResult.PluginLevel.Fatal);
                message.SetTag<Module>(this);
                message.SetTag(GetParentAs<SubCircuit>());
                result.Fatals.Add(message);
            }
            else
            {
                ObjectLocalisedItem item = root.DocumentProvider.GetLocalisationData(Name);
                // A missing localisation entry is only a warning, unlike an empty name, which is
                // fatal.
                if (item == null)
                {
                    var message = new PluginMessage(string.Format("Emote name '{0}' must be localized", Name), PluginResult.PluginLevel.Warning);
                    message.SetTag<Module>(this);
                    message.SetTag(GetParentAs<SubCircuit>());
                    result.Warnings.Add(message);
                }
                else
                {
                    List<string> missingText = new List<string>();
                    // Empty phrases are gathered into one combined warning, while each phrase over
                    // 32 characters gets its own warning. For example, with phrases en="Wave" and
                    // fr="" the result is one warning naming fr. A 33-character phrase adds a
                    // separate length warning.
                    foreach (var phrase in item.Phrases)
                    {
                        if (string.IsNullOrEmpty(phrase.Value))
                        {
                            missingText.Add(phrase.Key);
                        }
                        else if (phrase.Value.Length > 32)
                        {
                            var message = new PluginMessage(string.Format("The localized text for emote name '{0}' in {1} is over 32 characters", Name, phrase.Key), PluginResult.PluginLevel.Warning);
                            message.SetTag<Module>(this);
                            message.SetTag(GetParentAs<SubCircuit>());
                            result.Warnings.Add(message);
                        }
                    }
                    if (missingText.Count > 0)
                    {
                        // string.Join lists every language key that has missing text. For example,
                        // keys fr and de produce "fr, de".
                        var message = new PluginMessage(string.Format("Emote name '{0}' must be localized in {1}", Name, string.Join(", ", missingText.ToArray())), PluginResult.PluginLevel.Warning);
                        message.SetTag<Module>(this);
                        message.SetTag(GetParentAs<SubCircuit>());
                        result.Warnings.Add(message);
                    }
                }
            }

            // These are the names of all ActionModule nodes in the document.
            var actions = root.NodeNamesOfType(ActionModule.Metadata.s_type);

            // Array.IndexOf uses default string equality, so Resource must match a node name
            // exactly and case-sensitively.
            bool action = Array.IndexOf(actions, Resource) >= 0;

            if (!action)
            {
                var message = new PluginMessage("Emote resource must be a valid selection", PluginResult.PluginLevel.Fatal);
                message.SetTag<Module>(this);
                message.SetTag(GetParentAs<SubCircuit>());
                result.Fatals.Add(message);
            }

            // Because an explicit interface implementation cannot be called by its simple name,
            // this call reaches a different Validate member and does not recurse into this method.
            var local = Validate();
            if (local != null)
            {
                if (result == null)
                    result = local;
                else
                    result.AddResult(local);
            }

            // The result is never null; when no problems are found, its lists are simply empty.
            return result;
        }
    }
}
