/*
 * A locked container node (no copy, delete or rename) whose inner sub-circuit is rooted at an
 * ActionListModule and exposes one Action input pin. GetActions walks the root's outbound OutPin
 * connections and collects the ActionSubCircuits they reach. A target is collected when the
 * connection reaches it directly, or through one ConditionSubCircuit's OutActionPin.
 */
using System.Collections.Generic;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Helpers;

using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class ActionListSubCircuit : SubCircuitModuleType
    {
        public ActionListSubCircuit() : base("actionListFacadeType", "Actions", "Actions") { }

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
            // The pin is stored in the static Metadata, so every instance shares it.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new ActionPin(), 0, false, true);
            // ActionListModule.Metadata.s_type is only set when that module's RegisterType runs,
            // so that registration has to come first, or the root type passed here is null.
            RegisterRoot(ActionListModule.Metadata.s_type, "Action");
            RegisterImage(Resources.ActionList);

            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null when there is no inner sub-circuit or when its root is not an
        /// ActionListModule.
        /// </summary>
        public ActionListModule GetActionListModule()
        {
            SubCircuit subCircuit = GetSubCircuit();
            if(subCircuit != null)
            {
                if(subCircuit.Root.Is<ActionListModule>())
                {
                    return subCircuit.Root.As<ActionListModule>();
                }
            }
            return null;
        }

        /// <summary>
        /// Always returns a list, which is empty when the sub-circuit or the ActionListModule root
        /// is missing. Entries follow the order of the root's outbound connections.
        /// </summary>
        public List<ActionSubCircuit> GetActions()
        {
            List<ActionSubCircuit> result = new List<ActionSubCircuit>();
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null)
            {
                if (subCircuit.Root.Is<ActionListModule>())
                {
                    ActionListModule actionList = subCircuit.Root.As<ActionListModule>();
                    IList<Connection> states = ConnectionListHelper.GetOutBoundConnectionsFor(actionList, ActionListModule.OutPin, subCircuit.Connections);
                    foreach (Connection state in states)
                    {
                        // A ConditionSubCircuit target is followed one hop through its
                        // OutActionPin. It contributes only if that connection exists and ends at
                        // an ActionSubCircuit.
                        if (state.InputModule.Is<ConditionSubCircuit>())
                        {
                            Connection actionCon = ConnectionListHelper.GetOutBoundConnectionFor(state.InputModule.As<ConditionSubCircuit>(), ConditionSubCircuit.OutActionPin, subCircuit.Connections);
                            if (actionCon != null)
                            {
                                if (actionCon.InputModule.Is<ActionSubCircuit>())
                                {
                                    ActionSubCircuit action = actionCon.InputModule.As<ActionSubCircuit>();
                                    result.Add(action);
                                }
                            }
                        }
                        // A direct ActionSubCircuit target is added as is. For example, root→A1
                        // and root→C→A2 gives [A1, A2]. An action reached by two routes appears
                        // twice.
                        if (state.InputModule.Is<ActionSubCircuit>())
                        {
                            ActionSubCircuit action = state.InputModule.As<ActionSubCircuit>();
                            result.Add(action);
                        }
                    }
                }
            }

            return result;
        }
    }
}
