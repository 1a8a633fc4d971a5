/*
 * A Repertoire palette node whose inner sub-circuit is rooted at a BehaviourModule, with one
 * Behaviour input pin. Validate requires a unique Name among sibling BehaviourSubCircuits and at
 * least one state connection from the root's StatePin. It also forbids mixing StateSubCircuit and
 * LocomotionStateSubCircuit targets, then merges the base type's Validate result.
 * ContainsLocomotionStateModules answers a related question across all modules in the inner
 * sub-circuit.
 */
using System.Collections.Generic;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Plugin;

using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class BehaviourSubCircuit : SubCircuitModuleType, IValidatable
    {
        public BehaviourSubCircuit() : base("behaviorFacadeType", "Behaviour", "Behaviour", PaletteCategory.Repertoire) { }

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // BehaviourModule must already be registered, so that its static s_type is set for
            // RegisterRoot.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new BehaviourPin(), 0, false, true);
            RegisterRoot(BehaviourModule.Metadata.s_type, "Behaviour");
            RegisterImage(Resources.BehaviourImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            Metadata.s_type.SetTag(new System.ComponentModel.PropertyDescriptorCollection(properties.ToArray()));
            return Metadata.s_type;
        }

        /// <summary>
        /// Scans every module in the inner sub-circuit, connected to the root or not, and returns
        /// true at the first locomotion state. Returns false for a sub-circuit with no modules.
        /// </summary>
        public bool ContainsLocomotionStateModules()
        {
            SubCircuit subCircuit = GetSubCircuit();
            foreach (Module module in subCircuit.Modules)
            {
                if(module.Is<LocomotionStateSubCircuit>())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// As in ActionSubCircuit, the root is adapted without a prior Is check; only a missing
        /// sub-circuit gives null directly.
        /// </summary>
        public BehaviourModule GetBehaviourModule()
        {
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null)
            {
                return subCircuit.Root.As<BehaviourModule>();
            }
            return null;
        }

        PluginResult IValidatable.Validate()
        {
            PluginResult result = new PluginResult();
            DomNode parent = DomNode.Parent;
            if (parent != null)
            {
                // The name check only applies when the parent is a SubCircuit. A null result from
                // it adds nothing.
                if (parent.Is<SubCircuit>())
                {
                    SubCircuit subCircuit = parent.As<SubCircuit>();
                    PluginResult temp = subCircuit.CheckModulesForUniqueNames<BehaviourSubCircuit>(Name);
                    if (temp != null)
                    {
                        result.AddResult(temp);
                    }
                }
            }

            SubCircuit theSubCircuit = GetSubCircuit();
            // States are the inner root's outbound connections on BehaviourModule.StatePin. An
            // empty list adds the "at least one state" fatal.
            IList<Connection> states = ConnectionListHelper.GetOutBoundConnectionsFor(theSubCircuit.Root, BehaviourModule.StatePin, theSubCircuit.Connections);
            if (states.Count == 0)
            {
                PluginMessage message = new PluginMessage("Behaviours must contain at least one state", PluginResult.PluginLevel.Error);
                message.SetTag(theSubCircuit.Root);
                message.SetTag(theSubCircuit.As<SubCircuit>());
                result.Fatals.Add(message);
            }
            // Plain and locomotion states are counted separately; a target matching neither is
            // ignored.
            int count = 0;
            int lcount = 0;
            foreach (Connection connection in states)
            {
                if(connection.InputModule.Is<StateSubCircuit>())
                {
                    count++;
                }
                if(connection.InputModule.Is<LocomotionStateSubCircuit>())
                {
                    lcount ++;
                }
            }
            // Only a mix is rejected. For example, two state targets and one locomotion target
            // gives count 2 and lcount 1, which adds one fatal. All-locomotion and all-plain both
            // pass.
            if (count > 0 && lcount > 0)
            {
                PluginMessage message = new PluginMessage("Using both state and locomotion state nodes is not allowed", PluginResult.PluginLevel.Error);
                message.SetTag(theSubCircuit.As<SubCircuit>());
                result.Fatals.Add(message);
            }

            // This runs the base type's Validate, because the unqualified name cannot reach this
            // explicit interface member; a non-null result is merged in.
            PluginResult results = Validate();
            if (results != null)
            {
                if (result == null)
                {
                    result = results;
                }
                else
                {
                    result.AddResult(results);
                }
            }

            return result;
        }
    }
}
