/*
 * Defines the top-level Repertoire node type: RegisterType creates five output pins (Actions,
 * Behaviours, Transitions, Emotes and Blends), locks the node against copy, delete and rename, and
 * stores the pins and the registered DomNodeType in static Metadata fields. Validate later reads
 * those same static pins to look up this module's outbound connections in its parent circuit. It
 * reports one fatal message for each pin that has no connection. RegisterType must therefore run
 * before any validation, or the pin statics are still null when they are passed to the connection
 * lookup.
 */
using System;
using System.Collections.Generic;
using Home.Plugin;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Validation;
using Home.Editors.RepertoireEditor.Helpers;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class RepertoireModule : ModuleType, IValidatable
    {
        public RepertoireModule() : base("repertoireType", "Repertoire", "Repertoire") { }

        /// <summary>
        /// Process-wide holders filled by RegisterType; every RepertoireModule instance shares
        /// them, and a second registration overwrites the previous values.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_outActionPin;
            public static ElementType.Pin s_outBehaviourPin;
            public static ElementType.Pin s_outTransitionPin;
            public static ElementType.Pin s_outEmotePin;
            public static ElementType.Pin s_outBlendPin;
        }

        /// <summary>
        /// The public pin properties wrap the Metadata fields, so assigning one of them replaces
        /// the pin that every instance's Validate uses.
        /// </summary>
        public static ElementType.Pin OutActionPin
        {
            get { return Metadata.s_outActionPin; }
            set { Metadata.s_outActionPin = value; }
        }

        public static ElementType.Pin OutBehaviourPin
        {
            get { return Metadata.s_outBehaviourPin; }
            set { Metadata.s_outBehaviourPin = value; }
        }

        public static ElementType.Pin OutTransitionPin
        {
            get { return Metadata.s_outTransitionPin; }
            set { Metadata.s_outTransitionPin = value; }
        }

        public static ElementType.Pin OutEmotePin
        {
            get { return Metadata.s_outEmotePin; }
            set { Metadata.s_outEmotePin = value; }
        }

        public static ElementType.Pin OutBlendPin
        {
            get { return Metadata.s_outBlendPin; }
            set { Metadata.s_outBlendPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Pin indices 0 to 4 follow the order of these calls; the Out*Pin properties are how
            // Validate finds each pin again, whatever its index.
            Metadata.s_outActionPin = RegisterOutputPin("Actions", new ActionPin(), 0);
            Metadata.s_outBehaviourPin = RegisterOutputPin("Behaviours", new BehaviourPin(), 1);
            Metadata.s_outTransitionPin = RegisterOutputPin("Transitions", new TransitionPin(), 2);
            Metadata.s_outEmotePin = RegisterOutputPin("Emotes", new EmotePin(), 3);
            Metadata.s_outBlendPin = RegisterOutputPin("Blends", new BlendPin(), 4);

            // These flags are set before base.RegisterType runs, together with the pins and the
            // image.
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            RegisterImage(Resources.RepertoireImage);
            // The type returned by the base registration is both cached in Metadata.s_type and
            // returned, so other types can refer to Repertoire's DomNodeType through the static.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            
            // The tag is an empty PropertyDescriptorCollection, because nothing is ever added to
            // the list.
            Metadata.s_type.SetTag(new System.ComponentModel.PropertyDescriptorCollection(properties.ToArray()));


            return Metadata.s_type;
        }

        /// <summary>
        /// Returns an empty PluginResult when the node has no parent or its parent is not a
        /// Circuit, so all checks are skipped there.
        /// </summary>
        PluginResult IValidatable.Validate()
        {
            PluginResult validationResults = new PluginResult();
            
            if (DomNode.Parent != null && DomNode.Parent.Is<Circuit>())
            {
                Circuit circuit = DomNode.Parent.As<Circuit>();
                // Each check asks ConnectionListHelper for an outbound connection from this module
                // on one pin within the parent circuit's connections; null means that pin is
                // unconnected.
                Connection con = ConnectionListHelper.GetOutBoundConnectionFor(As<Module>(), OutActionPin, circuit.Connections);
                if (con == null)
                {
                    // Each failure is tagged with both the circuit and the module, and is added to
                    // Fatals at Error level.
                    PluginMessage message = new PluginMessage("Action module must be connected to Repertoire module", PluginResult.PluginLevel.Error);
                    message.SetTag(circuit);
                    message.SetTag(As<Module>());
                    validationResults.Fatals.Add(message);
                }
                // The checks run in the order Action, Behaviour, Blend, Emote, Transition, which
                // sets the message order. For example, if only Emotes and Blends are wired, three
                // fatals come out: Action, Behaviour, Transition.
                con = ConnectionListHelper.GetOutBoundConnectionFor(As<Module>(), OutBehaviourPin, circuit.Connections);
                if (con == null)
                {
                    PluginMessage message = new PluginMessage("Behaviour module must be connected to Repertoire module", PluginResult.PluginLevel.Error);
                    message.SetTag(circuit);
                    message.SetTag(As<Module>());
                    validationResults.Fatals.Add(message);
                }
                con = ConnectionListHelper.GetOutBoundConnectionFor(As<Module>(), OutBlendPin, circuit.Connections);
                if (con == null)
                {
                    PluginMessage message = new PluginMessage("Blend module must be connected to Repertoire module", PluginResult.PluginLevel.Error);
                    message.SetTag(circuit);
                    message.SetTag(As<Module>());
                    validationResults.Fatals.Add(message);
                }
                con = ConnectionListHelper.GetOutBoundConnectionFor(As<Module>(), OutEmotePin, circuit.Connections);
                if (con == null)
                {
                    PluginMessage message = new PluginMessage("Emote module must be connected to Repertoire module", PluginResult.PluginLevel.Error);
                    message.SetTag(circuit);
                    message.SetTag(As<Module>());
                    validationResults.Fatals.Add(message);
                }
                con = ConnectionListHelper.GetOutBoundConnectionFor(As<Module>(), OutTransitionPin, circuit.Connections);
                if (con == null)
                {
                    PluginMessage message = new PluginMessage("Transition module must be connected to Repertoire module", PluginResult.PluginLevel.Error);
                    message.SetTag(circuit);
                    message.SetTag(As<Module>());
                    validationResults.Fatals.Add(message);
                }
            }


            return validationResults;
        }
    }
}
