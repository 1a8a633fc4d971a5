/*
 * Defines the State sub-circuit type, rooted at a State module and tagged after registration with
 * an empty property descriptor collection. Validate requires the state's name to be unique among
 * the StateSubCircuit modules of its parent sub-circuit. It also requires at least one connection
 * leaving the root's animation pin, then merges the inherited validation.
 */
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Validation;
using System.Collections.Generic;
using System.ComponentModel;



// Repertoire Sub circuit module

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class StateSubCircuit : SubCircuitModuleType, IValidatable
    {
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        public StateSubCircuit()
            : base("stateFacadeType", "State", "State", PaletteCategory.Repertoire)
        { }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inPin = RegisterInputPin(string.Empty, new StatePin(), 0, false, true);

            RegisterRoot(StateModule.Metadata.s_type, "State");

            RegisterImage(Resources.StateImage);

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            // The tag needs the type that the base registration returns, so it comes after it. The
            // empty list gives a collection with no properties.
            List<Belravel.Atf.Dom.PropertyDescriptor> descriptors = new List<Belravel.Atf.Dom.PropertyDescriptor>();

            Metadata.s_type.SetTag(new PropertyDescriptorCollection(descriptors.ToArray()));

            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null when there is no inner circuit; otherwise the root is cast with As, without
        /// checking its type.
        /// </summary>
        public StateModule GetStateModule()
        {
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                return subCircuitFacade.Root.As<StateModule>();
            }
            return null;
        }

        PluginResult IValidatable.Validate()
        {
            PluginResult pluginResult = new PluginResult();
            DomNode parentDomNode = DomNode.Parent;

            // The uniqueness check runs only when this module's DOM parent is a SubCircuit. It
            // compares Name against sibling StateSubCircuit modules, and a non-null result is
            // merged.
            if (parentDomNode != null)
            {
                if (parentDomNode.Is<SubCircuit>())
                {
                    SubCircuit parentCircuit = parentDomNode.As<SubCircuit>();
                    PluginResult result = parentCircuit.CheckModulesForUniqueNames<StateSubCircuit>(Name);
                    if (result != null)
                    {
                        pluginResult.AddResult(result);
                    }
                }
            }

            SubCircuit subCircuitFacade = GetSubCircuit();
            // Only connections leaving the root on StateModule.AnimationPin count, so a root whose
            // only links use other pins still gets the fatal below.
            IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(subCircuitFacade.Root, StateModule.AnimationPin, subCircuitFacade.Connections);

            if (connections.Count == 0)
            {
                PluginMessage message = new PluginMessage("States must contain at least one animation.",
                    PluginResult.PluginLevel.Fatal);
                message.SetTag(subCircuitFacade.Root);
                message.SetTag(subCircuitFacade.As<SubCircuit>());
                pluginResult.Fatals.Add(message);
            }

            // The inherited Validate is reached by simple name and runs after both checks; its
            // non-null result is merged.
            PluginResult validationResult = Validate();
            if (validationResult != null)
            {
                pluginResult.AddResult(validationResult);
            }

            return pluginResult;
        }
    }
}
