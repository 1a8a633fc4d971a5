/*
 * Converts between a runtime action and an action sub-circuit in the circuit editor. Import builds
 * an ActionSubCircuit host, fills its root ActionModule from the action, and lays out one
 * sub-circuit per state plus optional condition and output sub-circuits, wiring each one to the
 * action module. Export walks the connections that leave the action module to rebuild the states,
 * their condition trees and the output. Both directions rely on the same wiring: a condition sits
 * between the StatePin and its state, and the output hangs off the OutputPin.
 */
using System.Collections.Generic;
using System.Drawing;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Runtime = Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class ActionAdapter
    {
        public static Module Import(Home.Object.IObjectDef objectDef, Runtime.Action action, Circuit circuit)
        {
            // One partition positions every node created below. The argument to Request is 1 for
            // the action module, 2 for whatever connects straight to it, and 3 for a state placed
            // behind a condition.
            var partition = new CircuitPartition(new Size(2000, 2000), 10, 20);

            var actionHost = new DomNode(Repertoire.SubCircuits.ActionSubCircuit.Metadata.s_type).As<Repertoire.SubCircuits.ActionSubCircuit>();
            // The Id is passed through UniqueNameHelper's namer, while Name keeps the action name
            // unchanged.
            actionHost.Id = UniqueNameHelper.Namer.Name(action.Name);
            actionHost.Name = action.Name;
            // The host is added to the circuit before its sub-circuit is filled. It is returned
            // even when the sub-circuit or its root ActionModule is missing, and in that case it
            // carries only its id and name.
            circuit.Modules.Add(actionHost);

            var subCircuit = actionHost.GetSubCircuit();
            if (subCircuit != null)
            {
                // If the sub-circuit's root is not an ActionModule, nothing further is built
                // inside it.
                var actionModule = subCircuit.Root.As<Repertoire.Modules.ActionModule>();
                if (actionModule != null)
                {
                    actionModule.Name = action.Name;
                    actionModule.Position = partition.Request(1);
                    actionModule.Synchronize();

                    actionModule.Layer = action.Layer;
                    actionModule.Priority = action.Priority;
                    actionModule.Blocking = action.IsBlocking;
                    actionModule.InitialState = action.InitialState;

                    // Each runtime attribute is converted using the action's object definition and
                    // appended in order.
                    foreach (var att in action.Attributes)
                    {
                        var a = AttributeAdaptor.Import(objectDef, att);
                        actionModule.Attributes.Add(a);
                    }

                    if (action.ActionDuration != null)
                    {
                        // A duration is imported only when present, so a missing one leaves the
                        // module's Duration untouched.
                        actionModule.Duration = ValueAdapter.Import(objectDef, action.ActionDuration.Value).As<DomNode>();
                    }

                    LocomotionStateSubCircuit locomotionStateSubCircuit;

                    ConditionSubCircuit conditionSubCircuit;
                    StateSubCircuit stateSubCircuit;
                    // Each state takes one of four layouts. A state with any locomotions becomes a
                    // LocomotionStateSubCircuit, and any other state becomes a StateSubCircuit.
                    // Either one is placed behind a ConditionSubCircuit when its condition tree
                    // has a root, or wired straight to the StatePin when it has none.
                    foreach (var state in action.States)
                    {
                        if (state.Locomotions.Count > 0)
                        {
                            locomotionStateSubCircuit = LocomotionAdapter.Import(objectDef, state, subCircuit);

                            if (state.ConditionTree.Root != null)
                            {
                                conditionSubCircuit = ConditionAdapter.Import(objectDef, state.ConditionTree, subCircuit);
                                conditionSubCircuit.Position = partition.Request(2);
                                conditionSubCircuit.Synchronize();

                                locomotionStateSubCircuit.Position = partition.Request(3);
                                locomotionStateSubCircuit.Synchronize();

                                // The StatePin goes into the condition, and the condition's
                                // OutStatePin feeds the state; Export follows this same chain to
                                // reattach the condition tree.
                                subCircuit.Connections.Add(actionModule.Connect(ActionModule.StatePin, conditionSubCircuit, ConditionSubCircuit.InStatePin));
                                subCircuit.Connections.Add(conditionSubCircuit.Connect(ConditionSubCircuit.OutStatePin, locomotionStateSubCircuit, LocomotionStateSubCircuit.InPin));
                            }
                            else
                            {
                                locomotionStateSubCircuit.Position = partition.Request(2);
                                locomotionStateSubCircuit.Synchronize();

                                subCircuit.Connections.Add(actionModule.Connect(ActionModule.StatePin, locomotionStateSubCircuit, LocomotionStateSubCircuit.InPin));
                            }
                        }
                        else
                        {
                            stateSubCircuit = StateAdapter.Import(objectDef, state, subCircuit);

                            if (state.ConditionTree.Root != null)
                            {
                                conditionSubCircuit = ConditionAdapter.Import(objectDef, state.ConditionTree, subCircuit);
                                conditionSubCircuit.Position = partition.Request(2);
                                conditionSubCircuit.Synchronize();

                                stateSubCircuit.Position = partition.Request(3);
                                stateSubCircuit.Synchronize();

                                subCircuit.Connections.Add(actionModule.Connect(ActionModule.StatePin, conditionSubCircuit, ConditionSubCircuit.InStatePin));
                                subCircuit.Connections.Add(conditionSubCircuit.Connect(ConditionSubCircuit.OutStatePin, stateSubCircuit, StateSubCircuit.InPin));
                            }
                            else
                            {
                                // appoint the position
                                stateSubCircuit.Position = partition.Request(2);
                                stateSubCircuit.Synchronize();

                                subCircuit.Connections.Add(actionModule.Connect(ActionModule.StatePin, stateSubCircuit, StateSubCircuit.InPin));
                            }
                        }
                    }

                    OutputSubCircuit outputSubCircuit;
                    // Without an output, no output sub-circuit and no OutputPin connection are
                    // made.
                    if (action.Output != null)
                    {
                        outputSubCircuit = OutputAdapter.Import(objectDef, action.Output, subCircuit);
                        outputSubCircuit.Position = partition.Request(2);
                        outputSubCircuit.Synchronize();

                        subCircuit.Connections.Add(actionModule.Connect(ActionModule.OutputPin, outputSubCircuit, OutputSubCircuit.InputPin));
                    }
                }
            }
            return actionHost;
        }

        // Export the SubCircuit ActionModule into the action.
        private static Runtime.Action AdaptAction(ActionModule actionModule)
        {
            // Copies only the action module's own settings; Export fills in the states and output
            // from the connections. For example, a null Duration leaves ActionDuration unset,
            // while a set one is wrapped in a new Runtime.Duration.
            var action = new Runtime.Action();
            action.Name = actionModule.Name;
            action.Layer = actionModule.Layer;
            action.IsBlocking = actionModule.Blocking;
            action.Priority = actionModule.Priority;
            action.InitialState = actionModule.InitialState;
            if (actionModule.Duration != null)
            {
                action.ActionDuration = new Runtime.Duration();
                action.ActionDuration.Value = ValueAdapter.Export(actionModule.Duration.As<RepertoireValueType>());
            }

            // Attributes are exported in the order the module lists them.
            foreach (var att in actionModule.Attributes)
            {
                var a = AttributeAdaptor.Export(att);
                action.Attributes.Add(a);
            }
            return action;
        }

        /// <summary>
        /// Rebuilds a runtime action from an action sub-circuit, returning null when the
        /// sub-circuit is missing or its root is not an ActionModule.
        /// </summary>
        public static Runtime.Action Export(ActionSubCircuit actionSubCircuit)
        {
            var subCircuit = actionSubCircuit.GetSubCircuit();
            Runtime.Action action = null;
            if (subCircuit != null)
            {
                var nodeList = new List<DomNode>();
                nodeList.AddRange(subCircuit.Modules.AsIEnumerable<DomNode>());
                var actionModule = subCircuit.Root.As<ActionModule>();
                if (actionModule != null)
                {
                    action = AdaptAction(actionModule);
                    // States and the output are collected in connection order, so the order of
                    // Connections decides the order of action.States.
                    foreach (var conn in subCircuit.Connections)
                    {
                        // A connection from the OutputPin sets action.Output; if there are
                        // several, the last one in connection order wins.
                        if (conn.OutputModule == actionModule && conn.OutputPin == ActionModule.OutputPin)
                        {
                            var outputSubCircuit = conn.InputModule.As<OutputSubCircuit>();
                            if (outputSubCircuit != null)
                            {
                                action.Output = OutputAdapter.Export(outputSubCircuit);
                            }
                        }
                        if (conn.OutputModule == actionModule && conn.OutputPin == ActionModule.StatePin)
                        {
                            // A condition on the StatePin is exported once. The same condition
                            // tree is then attached to every state or locomotion state fed by its
                            // OutStatePin, which the inner loop finds by scanning all connections
                            // again.
                            var conditionSubCircuit = conn.InputModule.As<ConditionSubCircuit>();
                            if (conditionSubCircuit != null)
                            {
                                var conditionTree = ConditionAdapter.Export(conditionSubCircuit);
                                foreach (var c in subCircuit.Connections)
                                {
                                    if (c.OutputModule == conditionSubCircuit && c.OutputPin == ConditionSubCircuit.OutStatePin)
                                    {
                                        var stateSubCircuit = c.InputModule.As<StateSubCircuit>();
                                        if (stateSubCircuit != null)
                                        {
                                            var state = StateAdapter.Export(stateSubCircuit);
                                            state.ConditionTree = conditionTree;
                                            action.States.Add(state);
                                        }
                                        // Both casts are tried on each target, so a node that
                                        // adapts to both types would add two states.
                                        var locomotionStateSubCircuit = c.InputModule.As<LocomotionStateSubCircuit>();
                                        if (locomotionStateSubCircuit != null)
                                        {
                                            var state = LocomotionAdapter.Export(locomotionStateSubCircuit);
                                            state.ConditionTree = conditionTree;
                                            action.States.Add(state);
                                        }
                                    }
                                }
                            }

                            // A state wired straight to the StatePin is exported without a
                            // condition tree being assigned here.
                            var stateSubCircuit0 = conn.InputModule.As<StateSubCircuit>();
                            if (stateSubCircuit0 != null)
                            {
                                var state = StateAdapter.Export(stateSubCircuit0);
                                action.States.Add(state);
                            }
                            var locomotionStateSubCircuit0 = conn.InputModule.As<LocomotionStateSubCircuit>();
                            if (locomotionStateSubCircuit0 != null)
                            {
                                var state = LocomotionAdapter.Export(locomotionStateSubCircuit0);
                                action.States.Add(state);
                            }
                        }
                    }
                }
            }
            return action;
        }
    }
}
