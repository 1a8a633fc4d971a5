/*
 * A locked container node whose inner sub-circuit is rooted at a BehaviourListModule and exposes
 * one Behaviour input pin. GetBehaviours walks the root's outbound OutPin connections, collecting
 * BehaviourSubCircuits reached directly or through one ConditionSubCircuit's OutBehaviourPin. It
 * follows the same traversal as the action list, with behaviour pins and types in place of action
 * ones.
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
    public class BehaviourListSubCircuit : SubCircuitModuleType
    {
        public BehaviourListSubCircuit() : base("behaviourListFacadeType", "Behaviours", "Behaviours") { }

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
            // The input pin is kept in the static Metadata and shared by all instances.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new BehaviourPin(), 0, false, true);
            // BehaviourListModule has to be registered before this call, because its static s_type
            // is what RegisterRoot receives.
            RegisterRoot(BehaviourListModule.Metadata.s_type, "Behaviour");
            RegisterImage(Resources.BehaviourList);

            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            return Metadata.s_type;
        }

        /// <summary>
        /// Returns an empty list when the sub-circuit or its BehaviourListModule root is missing.
        /// Otherwise entries follow the root's outbound connection order.
        /// </summary>
        public List<BehaviourSubCircuit> GetBehaviours()
        {
            List<BehaviourSubCircuit> result = new List<BehaviourSubCircuit>();
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null)
            {
                if (subCircuit.Root.Is<BehaviourListModule>())
                {
                    BehaviourListModule behaviourList = subCircuit.Root.As<BehaviourListModule>();
                    IList<Connection> states = ConnectionListHelper.GetOutBoundConnectionsFor(behaviourList, BehaviourListModule.OutPin, subCircuit.Connections);
                    foreach (Connection state in states)
                    {
                        // A condition contributes only when its OutBehaviourPin connection exists
                        // and ends at a BehaviourSubCircuit. Only this one hop is followed.
                        if (state.InputModule.Is<ConditionSubCircuit>())
                        {
                            Connection actionCon = ConnectionListHelper.GetOutBoundConnectionFor(state.InputModule.As<ConditionSubCircuit>(), ConditionSubCircuit.OutBehaviourPin, subCircuit.Connections);
                            if (actionCon != null)
                            {
                                if (actionCon.InputModule.Is<BehaviourSubCircuit>())
                                {
                                    BehaviourSubCircuit behaviour = actionCon.InputModule.As<BehaviourSubCircuit>();
                                    result.Add(behaviour);
                                }
                            }
                        }
                        // Direct targets are added as well. For example, root→B1 and root→C→B1
                        // gives B1 twice.
                        if (state.InputModule.Is<BehaviourSubCircuit>())
                        {
                            result.Add(state.InputModule.As<BehaviourSubCircuit>());
                        }
                    }
                }
            }

            return result;
        }
    }
}
