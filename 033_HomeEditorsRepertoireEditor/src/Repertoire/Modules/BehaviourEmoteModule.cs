/*
 * Defines an emote-category module that points at a behaviour module by name and, on validation,
 * checks that the reference and its in-game label are usable. RegisterType fills static Metadata
 * with the node type, three string attributes and an input pin of EmoteGroupPin kind, the same pin
 * kind the emote group module outputs. The object ID and script type fields are only editable in
 * internal builds. Validate gathers fatals, errors and warnings about the resource, the content of
 * its target behaviour, the localisation of the name and finally default pin checks into one
 * PluginResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Validation;
using Home.Object;
using Home.Plugin;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class BehaviourEmoteModule : ModuleType, IValidatable
    {
        public BehaviourEmoteModule() : base("BehaviourEmoteModuleType", "BehaviourEmote", "BehaviourEmote", PaletteCategory.Emote)
        {
        }

        /// <summary>
        /// Static, so the pin is shared by every instance of this module type.
        /// </summary>
        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public string ObjectID
        {
            get { return (string) DomNode.GetAttribute(Metadata.s_objectID); }
            set { DomNode.SetAttribute(Metadata.s_objectID, value); }
        }

        public string ScriptType
        {
            get { return (string) DomNode.GetAttribute(Metadata.s_scriptType); }
            set { DomNode.SetAttribute(Metadata.s_scriptType, value); }
        }

        public string Resource
        {
            get { return (string) DomNode.GetAttribute(Metadata.s_resourceAttribute); }
            set { DomNode.SetAttribute(Metadata.s_resourceAttribute, value); }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService,
            IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_inPin = RegisterInputPin(string.Empty, new EmoteGroupPin(), 0, false, true);

            RegisterImage(Resources.EmoteImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(this.CreateAttribute<string>("Resource", "Resource"));
            Metadata.s_type.Define(this.CreateAttribute<string>("ObjectID", "ObjectID"));
            Metadata.s_type.Define(this.CreateAttribute<string>("ScriptType", "ScriptType"));
            // The AttributeInfo lookups must come after the matching Define calls; the property
            // getters and setters use these fields.
            Metadata.s_resourceAttribute = Metadata.s_type.GetAttributeInfo("Resource");
            Metadata.s_objectID = Metadata.s_type.GetAttributeInfo("ObjectID");
            Metadata.s_scriptType = Metadata.s_type.GetAttributeInfo("ScriptType");

            var tempList = new List<PropertyDescriptor>();
            tempList.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details",
                "The name of the module, this name will be displayed in game and requires localisation"));
            // The Resource picker lists modules of the behaviour module type, so its value is a
            // behaviour module name, which Validate later looks up by name.
            tempList.Add(CreateAttributePropertyDescriptor("Resource", Metadata.s_resourceAttribute, "Details",
                "The behaviour resource to use", typeEditor: new ModuleTypeEditor(BehaviourModule.Metadata.s_type)));

            // Outside internal builds only Name and Resource appear in the property grid; ObjectID
            // and ScriptType stay defined on the type but get no descriptor.
            if (internalBuild)
            {
                tempList.Add(CreateAttributePropertyDescriptor("ObjectID", Metadata.s_objectID, "Details",
                    "The target object ID", typeEditor: new ObjectTypeEditor()));
                // The script type is chosen from the fixed pair MiniFocus and FullFocus.
                tempList.Add(CreateAttributePropertyDescriptor("ScriptType", Metadata.s_scriptType, "Details",
                    "The script type",
                    typeEditor: new EnumUITypeEditor(new[] {"MiniFocus", "FullFocus"}), converter: new EnumTypeConverter()));
            }

            var descriptors = new PropertyDescriptorCollection(tempList.ToArray());
            Metadata.s_type.SetTag(descriptors);

            return Metadata.s_type;
        }

        #region IValidatable

        PluginResult IValidatable.Validate()
        {
            PluginResult homePluginResult = new PluginResult();
            // The document found at the root supplies both the module lookup by name and the
            // localisation data used below.
            DomNode rootNode = DomNode.GetRoot();
            Document document = rootNode.As<Document>();

            // An unset or empty resource is fatal, and the behaviour lookup is skipped in that
            // case.
            if (string.IsNullOrEmpty(Resource))
            {
                PluginMessage message = new PluginMessage("Emote resource must be set",
                    PluginResult.PluginLevel.Fatal);
                message.SetTag<Module>(this);
                message.SetTag(DomNode.Parent.As<SubCircuit>());
                homePluginResult.Fatals.Add(message);
            }
            else
            {
                // Only the first module with a matching name is inspected when several share it.
                Module[] modsWithName = document.GetModulesOfNameAndType(Resource, BehaviourModule.Metadata.s_type);
                if (modsWithName.Length > 0)
                {
                    BehaviourModule module = modsWithName[0].As<BehaviourModule>();
                    SubCircuit currentSc = module.DomNode.Parent.As<SubCircuit>();
                    // The behaviour's parent subcircuit is viewed through its Facade as a
                    // BehaviourSubCircuit to test for locomotion state modules.
                    BehaviourSubCircuit curBhSc = currentSc.Facade.As<BehaviourSubCircuit>();
                    if (curBhSc.ContainsLocomotionStateModules())
                    {
                        // This is an Error rather than a Fatal, and it is tagged with the
                        // referenced behaviour module and its subcircuit instead of this emote.
                        PluginMessage errorMessage = new PluginMessage("Behaviour emote resource must not contain locomotions", PluginResult.PluginLevel.Error);
                        errorMessage.SetTag<Module>(module);
                        errorMessage.SetTag(curBhSc.As<SubCircuit>());
                        homePluginResult.Errors.Add(errorMessage);
                    }
                }
            }

            if (string.IsNullOrEmpty(Name))
            {
                PluginMessage message = new PluginMessage("Emote name must be set",
                    PluginResult.PluginLevel.Fatal);
                message.SetTag<Module>(this);
                message.SetTag(GetParentAs<SubCircuit>());
                homePluginResult.Fatals.Add(message);
            }
            else
            {
                // Localisation is looked up by the module Name itself; no entry gives a warning,
                // not a fatal.
                ObjectLocalisedItem item = document.DocumentProvider.GetLocalisationData(Name);

                if (item == null)
                {
                    PluginMessage message = new PluginMessage(string.Format("Emote name '{0}' must be localized", Name),
                        PluginResult.PluginLevel.Warning);
                    message.SetTag<Module>(this);
                    message.SetTag(GetParentAs<SubCircuit>());
                    homePluginResult.Warnings.Add(message);
                }
                else
                {
                    List<string> missingLanguages = new List<string>();

                    // Each phrase maps a language key to text: empty text collects the key for one
                    // combined warning, while text longer than 32 characters gets its own warning
                    // for that language.
                    foreach (KeyValuePair<string, string> pair in item.Phrases)
                    {
                        if (string.IsNullOrEmpty(pair.Value))
                        {
                            missingLanguages.Add(pair.Key);
                        }
                        else if (pair.Value.Length > 32)
                        {
                            // Example: a 33-character phrase gives one warning naming its
                            // language; a phrase of exactly 32 characters passes.
                            PluginMessage message = new PluginMessage(
                                string.Format("The localized text for emote name '{0}' in {1} is over 32 characters", Name, pair.Key),
                                PluginResult.PluginLevel.Warning);
                            message.SetTag<Module>(this);
                            message.SetTag(GetParentAs<SubCircuit>());
                            homePluginResult.Warnings.Add(message);
                        }
                    }

                    if (missingLanguages.Count > 0)
                    {
                        // Example: phrases en "Wave", fr "" and de "" collect fr and de, giving
                        // "Emote name 'Wave' must be localized in fr, de".
                        PluginMessage message = new PluginMessage(
                            string.Format("Emote name '{0}' must be localized in {1}", Name, String.Join(", ", missingLanguages.ToArray())),
                            PluginResult.PluginLevel.Warning);
                        message.SetTag<Module>(this);
                        message.SetTag(GetParentAs<SubCircuit>());
                        homePluginResult.Warnings.Add(message);
                    }
                }
            }

            //check all resource names to the nodes names
            string[] bhModNodeNames = document.NodeNamesOfType(BehaviourModule.Metadata.s_type);
            // Rechecks the resource against node names of the behaviour module type, whether or
            // not it was empty above.
            if (!(Array.IndexOf(bhModNodeNames, Resource) >= 0))
            {
                // A fresh result replaces the one built so far, so when this check fails the
                // returned result holds this fatal plus any default pin findings, and the earlier
                // messages are not returned.
                homePluginResult = new PluginResult();
                PluginMessage message = new PluginMessage("Emote resource must be a valid selection", PluginResult.PluginLevel.Fatal);
                message.SetTag<Module>(this);
                message.SetTag(DomNode.Parent.As<SubCircuit>());
                homePluginResult.Fatals.Add(message);
            }

            // The unqualified call reaches an inherited Validate, not this explicit interface
            // implementation, so it does not recurse.
            PluginResult validationResult = Validate(); //default pin validation
            if (validationResult != null)
            {
                if (homePluginResult == null)
                {
                    homePluginResult = validationResult;
                }
                else
                {
                    // The base findings are appended to the emote's own result through AddResult.
                    homePluginResult.AddResult(validationResult);
                }
            }
            return homePluginResult;
        }

        #endregion

        public static class Metadata
        {
            /// <summary>
            /// Static fields set by RegisterType and shared by all instances.
            /// </summary>
            public static DomNodeType s_type;
            public static AttributeInfo s_resourceAttribute;
            public static AttributeInfo s_objectID;
            public static AttributeInfo s_scriptType;

            public static ElementType.Pin s_inPin;
        }
    }
}
