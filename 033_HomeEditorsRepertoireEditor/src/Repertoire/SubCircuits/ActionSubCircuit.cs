/*
 * A palette node in the Repertoire category whose inner sub-circuit is rooted at an ActionModule,
 * with one Action input pin. Validate combines three kinds of checks: the node's Name must be
 * unique among ActionSubCircuits in the enclosing SubCircuit; the inner root's StatePin must lead
 * somewhere; no connected target may be a LocomotionStateSubCircuit. The base type's own Validate
 * result is then merged in.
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
    public class ActionSubCircuit : SubCircuitModuleType, IValidatable
    {
        public ActionSubCircuit() : base("actionFacadeType", "Action", "Action", PaletteCategory.Repertoire) { }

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
            // Registration order matters: ActionModule must already have registered for its
            // Metadata.s_type to be non-null here.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new ActionPin(), 0, false, true);
            RegisterRoot(ActionModule.Metadata.s_type, "Action");
            RegisterImage(Resources.ActionImage);
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            // The tag is an empty descriptor collection, since the property list stays empty.
            Metadata.s_type.SetTag(new System.ComponentModel.PropertyDescriptorCollection(properties.ToArray()));

            return Metadata.s_type;
        }

        PluginResult IValidatable.Validate()
        {
            PluginResult result = new PluginResult();
            DomNode parent = DomNode.Parent;
            // The uniqueness check only runs when this node sits inside a SubCircuit. A null
            // result from CheckModulesForUniqueNames means there is nothing to add.
            if(parent != null)
            {
                if (parent.Is<SubCircuit>())
                {
                    SubCircuit subCircuit = parent.As<SubCircuit>();
                    PluginResult temp = subCircuit.CheckModulesForUniqueNames<ActionSubCircuit>(Name);
                    if (temp != null)
                    {
                        result.AddResult(temp);
                    }
                }
            }

            SubCircuit theSubCircuit = GetSubCircuit();
            if (theSubCircuit != null)
            {
                // States are the inner root's outbound connections on ActionModule.StatePin. With
                // zero connections, one fatal is tagged with the root and the sub-circuit.
                IList<Connection> states = ConnectionListHelper.GetOutBoundConnectionsFor(theSubCircuit.Root, ActionModule.StatePin, theSubCircuit.Connections);
                if (states.Count == 0)
                {
                    PluginMessage message = new PluginMessage("Actions must contain at least one state", PluginResult.PluginLevel.Error);
                    message.SetTag(theSubCircuit.Root);
                    message.SetTag(theSubCircuit.As<SubCircuit>());
                    result.Fatals.Add(message);
                }

                foreach (Connection connection in states)
                {
                    // Each locomotion-state target adds its own fatal. For example, two such
                    // states give two messages.
                    if (connection.InputModule.Is<LocomotionStateSubCircuit>())
                    {
                        PluginMessage message = new PluginMessage("Locomotion states are for use with behaviours only, please remove.", PluginResult.PluginLevel.Error);
                        message.SetTag(connection.InputModule);
                        message.SetTag(theSubCircuit.As<SubCircuit>());
                        result.Fatals.Add(message);
                    }
                }
            }

            // The unqualified call cannot reach this explicit interface implementation, so it runs
            // the Validate inherited from the base type; its result is merged into the one built
            // here.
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

        /// <summary>
        /// Unlike the list node, no Is check comes before the As, so a root of another type gives
        /// whatever As returns for a failed adaptation.
        /// </summary>
        public ActionModule GetActionModule()
        {
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null)
            {
                return subCircuit.Root.As<ActionModule>();
            }
            return null;
        }

        /// <summary>
        /// Returns an empty list when there is no inner sub-circuit, or when that sub-circuit does
        /// not adapt to ActionSubCircuit.
        /// </summary>
        public List<StateModule> GetStateModules()
        {
            List<StateModule> result = new List<StateModule>();
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null && subCircuit.Is<ActionSubCircuit>())
            {
                ActionSubCircuit actionSubCircuit = subCircuit.As<ActionSubCircuit>();
                ActionModule actionModule = actionSubCircuit.GetActionModule();
                IList<Connection> states = ConnectionListHelper.GetOutBoundConnectionsFor(actionModule, ActionModule.StatePin, subCircuit.Connections);
            }
            return result;
        }
    }
}
