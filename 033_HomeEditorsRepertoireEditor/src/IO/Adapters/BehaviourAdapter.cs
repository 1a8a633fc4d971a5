/*
 * Translates a Behaviour between its runtime object form and the editor's circuit graph. Import
 * creates a BehaviourSubCircuit in the given circuit and fills the root BehaviourModule of its
 * inner sub-circuit from the behaviour. It then adds one module per state, with an optional
 * condition module in front of each, plus an optional output module, and wires them from the
 * root's StatePin and OutputPin. Export walks those same connections back from the root to rebuild
 * the Behaviour. Conversion of attributes, states, locomotions, conditions and outputs is
 * delegated to the matching adapters, so both directions must agree on this pin layout.
 */
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Aga.Controls.Tree;
using System.Collections.Generic;
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Dom;
using Belravel.Atf.VectorMath;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class BehaviourAdapter
	{
		/// <summary>
		/// The new module is added to circuit before its sub-circuit is inspected. It is therefore
		/// returned and left in circuit even when GetSubCircuit yields null or the root is not a
		/// BehaviourModule, and in those cases only the name is copied. Id comes from
		/// UniqueNameHelper.Namer, while Name keeps behaviour.Name unchanged.
		/// </summary>
		public static Module Import(IObjectDef objectDef, Behaviour behaviour, Circuit circuit)
		{
			var newModule = new DomNode(BehaviourSubCircuit.Metadata.s_type).As<BehaviourSubCircuit>();
			newModule.Id = UniqueNameHelper.Namer.Name(behaviour.Name);
			newModule.Name = behaviour.Name;
			circuit.Modules.Add(newModule);

			var subCircuit = newModule.GetSubCircuit();
			if (subCircuit != null)
			{
				// One layout helper is shared by every module placed below. The argument to
				// Request depends on the module's role: 1 for the root, 2 for a condition, an
				// output or a directly wired state, and 3 for a state that sits behind a
				// condition.
				var circuitPartition = new CircuitPartition(new System.Drawing.Size(2000, 2000), 10, 20);
                var repertoireModule = subCircuit.Root.As<BehaviourModule>();
				if (repertoireModule != null)
				{
					repertoireModule.Position = circuitPartition.Request(1);
					repertoireModule.Name = behaviour.Name;
					repertoireModule.InitialState = behaviour.InitialState;
					repertoireModule.Synchronize();

					foreach (var attribute in behaviour.Attributes)
					{
						var repertoireAttributeType = AttributeAdaptor.Import(objectDef, attribute);
						repertoireModule.Attributes.Add(repertoireAttributeType);
					}

					foreach (var state in behaviour.States)
					{
					    // A state with any locomotions becomes a LocomotionStateSubCircuit, and
					    // any other state becomes a StateSubCircuit. Export tells the two apart by
					    // adapting the connected module to each type.
					    if (state.Locomotions.Count > 0)
					    {
                            var locomotionState = LocomotionAdapter.Import(objectDef, state, subCircuit);

					        // Only a tree with a root gets a condition module. The chain then runs
					        // from the root's StatePin to the condition's InStatePin, and from its
					        // OutStatePin to the state's InPin. Each state owns its own condition
					        // module, so StatePin fans out to one connection per state.
					        if (state.ConditionTree.Root != null)
					        {
					            var conditionSubCircuit = ConditionAdapter.Import(objectDef, state.ConditionTree, subCircuit);
                                conditionSubCircuit.Position = circuitPartition.Request(2);
					            conditionSubCircuit.Synchronize();
                                locomotionState.Position = circuitPartition.Request(3);
					            locomotionState.Synchronize();

                                subCircuit.Connections.Add(repertoireModule.Connect(BehaviourModule.StatePin, conditionSubCircuit, ConditionSubCircuit.InStatePin));
                                subCircuit.Connections.Add(conditionSubCircuit.Connect(ConditionSubCircuit.OutStatePin, locomotionState, LocomotionStateSubCircuit.InPin));
					        }
					        else
					        {
					            locomotionState.Position = circuitPartition.Request(2);
					            locomotionState.Synchronize();
					            subCircuit.Connections.Add(repertoireModule.Connect(BehaviourModule.StatePin, locomotionState, LocomotionStateSubCircuit.InPin));
					        }
					    }
					    else
					    {
					        var stateModule = StateAdapter.Import(objectDef, state, subCircuit);
					        stateModule.Position = circuitPartition.Request(3);
					        stateModule.Synchronize();

					        if (state.ConditionTree.Root != null)
					        {
					            var conditionSubCircuit = ConditionAdapter.Import(objectDef, state.ConditionTree, subCircuit);
					            conditionSubCircuit.Position = circuitPartition.Request(2);
					            conditionSubCircuit.Synchronize();

					            subCircuit.Connections.Add(repertoireModule.Connect(BehaviourModule.StatePin, conditionSubCircuit, ConditionSubCircuit.InStatePin));
					            subCircuit.Connections.Add(conditionSubCircuit.Connect(ConditionSubCircuit.OutStatePin, stateModule, StateSubCircuit.InPin));
					        }
					        else
					        {
					            stateModule.Position = circuitPartition.Request(2);
					            stateModule.Synchronize();
					            subCircuit.Connections.Add(repertoireModule.Connect(BehaviourModule.StatePin, stateModule, StateSubCircuit.InPin));
					        }
					    }
					}

					// A null Output adds no module. Otherwise the output is wired from the root's
					// OutputPin, which is the only link Export follows to recover Output.
					if (behaviour.Output != null)
					{
					    var outputSubCircuit = OutputAdapter.Import(objectDef, behaviour.Output, subCircuit);
					    outputSubCircuit.Position = circuitPartition.Request(2);
					    outputSubCircuit.Synchronize();

					    subCircuit.Connections.Add(repertoireModule.Connect(BehaviourModule.OutputPin, outputSubCircuit, OutputSubCircuit.InputPin));
					}
				}
			}

			return newModule;
		}

		/// <summary>
		/// Copies only the root module's own fields and attributes, while Export fills in states
		/// and output from the connections.
		/// </summary>
		private static Behaviour AdaptBehaviour(BehaviourModule behaviourModule)
		{
			var newBehaviour = new Behaviour();
			newBehaviour.Name = behaviourModule.Name;
			newBehaviour.InitialState = behaviourModule.InitialState;

			foreach (var attribute in behaviourModule.Attributes)
			{
				RepertoireAttribute repertoireAttribute = AttributeAdaptor.Export(attribute);
				newBehaviour.Attributes.Add(repertoireAttribute);
			}

			return newBehaviour;
		}

		/// <summary>
		/// Returns null when the sub-circuit is missing or its root is not a BehaviourModule.
		/// States are appended in the order their root StatePin connections appear in
		/// subCircuit.Connections.
		/// </summary>
		public static Behaviour Export(BehaviourSubCircuit behaviourSubCircuit)
		{
			SubCircuit subCircuit = behaviourSubCircuit.GetSubCircuit();
			Behaviour newBehaviour = null;
			if (subCircuit != null)
			{
				var transformedModules = new List<DomNode>();

				transformedModules.AddRange(subCircuit.Modules.AsIEnumerable<DomNode>());

				var circuitModule = subCircuit.Root.As<BehaviourModule>();
				if (circuitModule != null)
				{
					newBehaviour = AdaptBehaviour(circuitModule);

				    foreach (var connection in subCircuit.Connections)
                    {
                        // If several connections leave OutputPin, the last one whose target is an
                        // OutputSubCircuit sets Output.
                        if (connection.OutputModule == circuitModule && connection.OutputPin == BehaviourModule.OutputPin)
                        {
                            var outputModule = connection.InputModule.As<OutputSubCircuit>();
                            if (outputModule != null)
                            {
                                newBehaviour.Output = OutputAdapter.Export(outputModule);
                            }
                        }


						// A StatePin connection leads either to a condition module or straight to
						// a state module. States behind a condition are collected with that
						// condition's tree attached, while a directly connected state is exported
						// without a tree. A target of neither kind is ignored.
						if (connection.OutputModule == circuitModule && connection.OutputPin == BehaviourModule.StatePin)
						{
					        var conditionSubCircuit = connection.InputModule.As<ConditionSubCircuit>();
						    if (conditionSubCircuit != null)
						    {
						        var conditionTree = ConditionAdapter.Export(conditionSubCircuit);

						        // Scans every connection again for those leaving this condition's
						        // OutStatePin, so the cost grows with the square of the connection
						        // count. Every state found there receives the tree exported from
						        // this condition.
						        foreach (var connection2 in subCircuit.Connections)
						        {

						            if (connection2.OutputModule == conditionSubCircuit && connection2.OutputPin == ConditionSubCircuit.OutStatePin)
						            {
						                var stateSubCircuit = connection2.InputModule.As<StateSubCircuit>();
						                if (stateSubCircuit != null)
						                {
						                    var nextState = StateAdapter.Export(stateSubCircuit);
						                    nextState.ConditionTree = conditionTree;
						                    newBehaviour.States.Add(nextState);
						                }

						                var locomotionStateSubCircuit = connection2.InputModule.As<LocomotionStateSubCircuit>();
						                if (locomotionStateSubCircuit != null)
						                {
						                    var nextState = LocomotionAdapter.Export(locomotionStateSubCircuit);
						                    nextState.ConditionTree = conditionTree;
						                    newBehaviour.States.Add(nextState);
						                }
						            }

						        }
						    }


						    // This check runs regardless of the condition case. The As calls
						    // return null for a module of another type, so a condition target adds
						    // nothing here.
						    var stateSubCircuit1 = connection.InputModule.As<StateSubCircuit>();
							if (stateSubCircuit1 != null)
							{
								var nextState = StateAdapter.Export(stateSubCircuit1);
								newBehaviour.States.Add(nextState);
							}

						    var locomotionStateSubCircuit1 = connection.InputModule.As<LocomotionStateSubCircuit>();
						    if (locomotionStateSubCircuit1 != null)
						    {
						        var nextState = LocomotionAdapter.Export(locomotionStateSubCircuit1);
						        newBehaviour.States.Add(nextState);
						    }
						}
					}
				}
			}

			return newBehaviour;
		}
	}
}
