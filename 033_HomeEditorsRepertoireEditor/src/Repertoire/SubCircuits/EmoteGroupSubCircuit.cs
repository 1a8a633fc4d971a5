/*
 * Defines the EmoteGroup sub-circuit type, rooted at an EmoteGroup module, and the checks an emote
 * group must pass. RegisterType stores the input pin and node type in shared static Metadata
 * fields and tags the type with an empty property descriptor collection. Validate works on the
 * inner circuit. It requires at least one connection leaving the root and requires a name. It
 * checks that name's localisation for every listed language. When the document uses an animation
 * pack, it also rejects names reserved under the parent's facade name. The inherited validation is
 * merged in last.
 */
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Object;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class EmoteGroupSubCircuit : SubCircuitModuleType, IValidatable
    {
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        public EmoteGroupSubCircuit()
            : base("EmoteGroupSubCircuitType", "EmoteGroup", "EmoteGroup", PaletteCategory.Emote)
        { }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inPin = RegisterInputPin(string.Empty, new EmoteGroupListPin(), 0, false, true);

            RegisterImage(Resources.EmoteList);

            RegisterRoot(EmoteGroupModule.Metadata.s_type, "emoteGroup");

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            // The descriptor list is empty, so the collection tagged onto the type holds no
            // properties. Tagging needs s_type, so it has to follow the base registration.
            List<Belravel.Atf.Dom.PropertyDescriptor> descriptors = new List<Belravel.Atf.Dom.PropertyDescriptor>();

            Metadata.s_type.SetTag(new PropertyDescriptorCollection(descriptors.ToArray()));

            return Metadata.s_type;
        }
        
        PluginResult IValidatable.Validate()
        {
            PluginResult pluginResult = new PluginResult();

            // The document is reached through the DOM root. Its DocumentProvider supplies the
            // localisation data and the animation-pack flag used below.
            DomNode rootFacadeDomNode = DomNode.GetRoot();
            Document rootDocument = rootFacadeDomNode.As<Document>();

            SubCircuit subCircuit = GetSubCircuit();
            // Every check except the inherited one is skipped when there is no inner circuit.
            if (subCircuit != null)
            {
                Module module = subCircuit.Root;
                if(module != null)
                {
                    // Counts connections leaving the root module on any of its pins; none means
                    // the group holds no emotes, which is fatal.
                    IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(subCircuit.Root, subCircuit.Connections);
                    if(connections.Count == 0)
                    {
                        PluginMessage message = new PluginMessage("Emote group must contain at least one emote",
                           PluginResult.PluginLevel.Fatal);
                        message.SetTag(subCircuit);
                        pluginResult.Fatals.Add(message);
                    }
                }
                
                // A missing name is fatal and skips the localisation checks, which need a name to
                // look up.
                if(string.IsNullOrEmpty(Name))
                {
                    PluginMessage message = new PluginMessage("Emote group name must be set",
                           PluginResult.PluginLevel.Fatal);
                    message.SetTag((Module)this);
                    message.SetTag(GetParentAs<SubCircuit>());
                    pluginResult.Fatals.Add(message);
                }
                else
                {
                    ObjectLocalisedItem localisationItem = rootDocument.DocumentProvider.GetLocalisationData(Name);
                    // Having no localisation entry at all is only a warning.
                    if (localisationItem == null)
                    {
                        PluginMessage message = new PluginMessage(string.Format("Emote name '{0}' must be localized", Name),
                            PluginResult.PluginLevel.Warning);
                        message.SetTag((Module)this);
                        message.SetTag(GetParentAs<SubCircuit>());
                        pluginResult.Warnings.Add(message);
                    }
                    else
                    {
                        List<string> missingLanguage = new List<string>();
                        // Phrases are keyed by language. Empty text is collected into one combined
                        // warning, while text longer than 32 characters gets its own warning for
                        // each language. For example, phrases en "Wave" and fr empty give one
                        // warning naming fr.
                        foreach (KeyValuePair<string, string> pair in localisationItem.Phrases)
                        {
                            if (string.IsNullOrEmpty(pair.Value))
                            {
                                missingLanguage.Add(pair.Key);
                            }
                            else
                            {
                                if (pair.Value.Length > 32)
                                {
                                    PluginMessage message = new PluginMessage(string.Format("The localized text for emote name '{0}' in {1} is over 32 characters", Name, pair.Key ),
                                        PluginResult.PluginLevel.Warning);
                                    message.SetTag((Module)this);
                                    message.SetTag(GetParentAs<SubCircuit>());
                                    pluginResult.Warnings.Add(message);
                                }
                            }
                        }
                        if(missingLanguage.Count > 0)
                        {
                            PluginMessage message = new PluginMessage(string.Format("Emote name '{0}' must be localized in {1}", Name, string.Join(", ", missingLanguage.ToArray())),
                                   PluginResult.PluginLevel.Warning);
                            message.SetTag((Module)this);
                            message.SetTag(GetParentAs<SubCircuit>());
                            pluginResult.Warnings.Add(message);
                        }
                    }
                }

                // This check applies only when the document uses an animation pack and this inner
                // circuit has a facade whose DOM parent is a SubCircuit. The reserved table is
                // keyed by that parent's facade name, and a Name found in the matching list is
                // fatal.
                if(rootDocument.DocumentProvider.UsesAnimationPack() && subCircuit.Facade != null)
                {
                    if(subCircuit.Facade.DomNode.Parent.Is<SubCircuit>())
                    {
                        SubCircuit parentSubCircuit = subCircuit.Facade.DomNode.Parent.As<SubCircuit>();
                        if(parentSubCircuit != null)
                        {
                            RepertoireConfig repertoireConfig = RepertoireConfig.GetInstance();
                            RepertoireEmotes repertoireEmotes = repertoireConfig.GetEmotes();
                            if(repertoireEmotes.ReservedContextGroupNames.ContainsKey(parentSubCircuit.Facade.Name))
                            {
                                List<string> reservedNamesArr = repertoireEmotes.ReservedContextGroupNames[parentSubCircuit.Facade.Name];
                                if(reservedNamesArr.Contains(Name))
                                {
                                    PluginMessage message = new PluginMessage("Emote group names must not clash with standard emote groups when animation packs are used",
                                       PluginResult.PluginLevel.Fatal);
                                    message.SetTag((Module)this);
                                    message.SetTag(GetParentAs<SubCircuit>());
                                    pluginResult.Fatals.Add(message);

                                }

                            }
                        }
                    }

                }
                



            }

            // The inherited Validate is called by simple name and runs whether or not an inner
            // circuit exists. A non-null result is merged into the messages gathered above.
            PluginResult result = Validate();
            if (result != null)
            {
                if (pluginResult == null)
                {
                    pluginResult = result;
                }
                else
                {
                    pluginResult.AddResult(result);
                }
            }

            return pluginResult;
        }

        /// <summary>
        /// Returns null when there is no inner circuit; otherwise it casts Root with As without
        /// checking its type.
        /// </summary>
        public EmoteGroupModule GetEmoteGroupModule()
        {
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                return subCircuitFacade.Root.As<EmoteGroupModule>();
            }
            return null;
        }
    }
}
