/*
 * Converts between a runtime repertoire, which holds actions, behaviours, transitions and blend
 * trees, plus a separate emotes object, and an editor circuit graph. Import builds a root module
 * and one list sub-circuit per category. Each list is wired from its own pin on the root module,
 * and its inner circuit is filled by handing each item to a per-type adapter and placing the
 * result with a CircuitPartition. Export goes the other way: it finds each list sub-circuit in the
 * root circuit by DOM type and follows connections out of the list module to rebuild runtime
 * objects. The adapter has no state of its own; what the handlers share is the partition passed
 * down by Import and the id namer.
 */
using System.Collections.Generic;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using Home.Object;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// Stateless entry point; every member is static and works only on the arguments it is given.
    /// </summary>
    public static class RepertoireAdapter
	{
		/// <summary>
		/// Writes into the given circuit rather than returning a new one. The emotes argument may
		/// be null, because HandleEmotesImport checks it, but repertoire is dereferenced by the
		/// handlers without a check.
		/// </summary>
		public static void Import(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Repertoire repertoire, Emotes emotes, Circuit circuit)
		{
			// One partition is shared by all five handlers, so the order of their calls below
			// decides the order in which the lists take their positions.
			CircuitPartition partition = new CircuitPartition(new System.Drawing.Size(1000, 1000), 5, 10);
			RepertoireModule repertoireModule = new DomNode(RepertoireModule.Metadata.s_type).As<RepertoireModule>();
			repertoireModule.Name = "Repertoire";
			// The root id is set directly instead of going through UniqueNameHelper.Namer, unlike
			// every list id below.
			repertoireModule.Id = "Repertoire";
			repertoireModule.Position = partition.Request(1);
			// Synchronize runs after Name, Id and Position are set, and every node created in this
			// class follows that same order.
			repertoireModule.Synchronize();
			circuit.Modules.Add(repertoireModule);

			// Actions, behaviours, transitions, emotes and then blend trees each draw their list
			// position from the same partition, so reordering these calls changes where the lists
			// appear.
			HandleActionsImport(objectDef, repertoire, repertoireModule, circuit, partition);
			HandleBehavioursImport(objectDef, repertoire, repertoireModule, circuit, partition);
			HandleTransitionsImport(objectDef, repertoire, repertoireModule, circuit, partition);
			HandleEmotesImport(objectDef, emotes, repertoireModule, circuit, partition);
			HandleBlendsImport(objectDef, repertoire, repertoireModule, circuit, partition);
		}

		/// <summary>
		/// Adds the blend tree list next to the root and wires it from OutBlendPin. It then creates
		/// one BlendTreeSubCircuit per runtime blend tree inside the list's inner circuit. If there
		/// are no blend trees, the list is still created and connected but stays empty.
		/// </summary>
		private static void HandleBlendsImport(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Repertoire repertoire, RepertoireModule repertoireModule, Circuit circuit, CircuitPartition partition)
		{
			BlendTreesListSubCircuit blendTreesListSubCircuit = new DomNode(BlendTreesListSubCircuit.Metadata.s_type).As<BlendTreesListSubCircuit>();
			blendTreesListSubCircuit.Name = "BlendTrees";
			// Name is the fixed display label, while Id comes from the namer so that list ids are
			// produced the same way as item ids.
			blendTreesListSubCircuit.Id = UniqueNameHelper.Namer.Name("BlendTreesList");
			blendTreesListSubCircuit.Position = partition.Request(2);
			blendTreesListSubCircuit.Synchronize();
			circuit.Modules.Add(blendTreesListSubCircuit);
			circuit.Connections.Add(repertoireModule.Connect(RepertoireModule.OutBlendPin, blendTreesListSubCircuit, BlendTreesListSubCircuit.InPin));

			// When no inner circuit exists, the list node stays in the graph with nothing inside
			// it, and no blend trees are imported.
			var subCircuit = blendTreesListSubCircuit.GetSubCircuit();
			if(subCircuit != null)
			{
				var blendTreeListModule = subCircuit.Root.As<Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule>();
				var blendTreePartition = new CircuitPartition(new System.Drawing.Size(2000, 4000), 10, 50);
				foreach(Runtime.BlendTree blendTree in repertoire.BlendTrees)
				{
					var blendTreeSubCircuit = new DomNode(Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit.Metadata.s_type).As<Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit>();
					// The id is made from the blend tree's name through the namer, while Name
					// keeps the raw blend tree name.
					blendTreeSubCircuit.Id = UniqueNameHelper.Namer.Name(blendTree.Name);
					blendTreeSubCircuit.Name = blendTree.Name;
					// As with the other lists, Position is set before Synchronize, and the blend
					// trees are laid out on a partition of their own.
					blendTreeSubCircuit.Position = blendTreePartition.Request(3);
					blendTreeSubCircuit.Synchronize();
					subCircuit.Modules.Add(blendTreeSubCircuit);

					var connection = blendTreeListModule.Connect(Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule.OutPin, blendTreeSubCircuit, Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit.InPin);
					subCircuit.Connections.Add(connection);

					// BlendTreeAdapter fills in the sub-circuit's contents only after the node has
					// been added and connected to the list module.
					BlendTreeAdapter.Import(objectDef, repertoire, blendTree, blendTreeSubCircuit);
				}
			}
		}

		/// <summary>
		/// The emote list is always created and wired from OutEmotePin, even when emotes is null.
		/// In that case it simply has no children.
		/// </summary>
		private static void HandleEmotesImport(IObjectDef objectDef, Emotes emotes, RepertoireModule repertoireModule, Circuit circuit, CircuitPartition partition)
		{
			EmoteListSubCircuit emotesSubCircuit = new DomNode(EmoteListSubCircuit.Metadata.s_type).As<EmoteListSubCircuit>();
			emotesSubCircuit.Name = "Emotes";
			emotesSubCircuit.Id = UniqueNameHelper.Namer.Name("EmotesList");
			emotesSubCircuit.Position = partition.Request(2);
			emotesSubCircuit.Synchronize();
			circuit.Modules.Add(emotesSubCircuit);
			circuit.Connections.Add(repertoireModule.Connect(RepertoireModule.OutEmotePin, emotesSubCircuit, EmoteListSubCircuit.InPin));

			if(emotes != null)
			{
				var subCircuit = emotesSubCircuit.GetSubCircuit();
				if(subCircuit != null)
				{
					var emotesListModule = subCircuit.Root.As<EmoteListModule>();
					var emotePartition = new CircuitPartition(new System.Drawing.Size(2000, 4000), 10, 50);
					if(emotesListModule != null)
					{
						// Placement of the individual emotes is left to EmoteAdapter, which
						// receives its own partition and the list module to connect from.
						EmoteAdapter.Import(objectDef, emotes, emotesListModule, subCircuit, emotePartition);
					}
				}
			}
		}

		/// <summary>
		/// Builds the action list and one node per runtime action, in the order of
		/// repertoire.Actions. ActionAdapter creates each action node inside the inner circuit;
		/// this method then positions it and wires it up.
		/// </summary>
		private static void HandleActionsImport(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Repertoire repertoire, RepertoireModule repertoireModule, Circuit circuit, CircuitPartition partition)
		{
			ActionListSubCircuit actionsSubCircuit = new DomNode(ActionListSubCircuit.Metadata.s_type).As<ActionListSubCircuit>();
			actionsSubCircuit.Name = "Actions";
			actionsSubCircuit.Id = UniqueNameHelper.Namer.Name("ActionList");
			actionsSubCircuit.Position = partition.Request(2);
			actionsSubCircuit.Synchronize();
			circuit.Modules.Add(actionsSubCircuit);
			circuit.Connections.Add(repertoireModule.Connect(RepertoireModule.OutActionPin, actionsSubCircuit, ActionListSubCircuit.InPin));

			var subCircuit = actionsSubCircuit.GetSubCircuit();
			if(subCircuit != null)
			{
				var actionListModule = subCircuit.Root.As<ActionListModule>();
				var actionPartition = new CircuitPartition(new System.Drawing.Size(2000, 4000), 10, 50);
				if(actionListModule != null)
				{
					foreach(Runtime.Action action in repertoire.Actions)
					{
						var actionSubCircuit = ActionAdapter.Import(objectDef, action, subCircuit).As<ActionSubCircuit>();

						// An action with a condition gets a condition sub-circuit placed between
						// it and the list module: ActionListModule.OutPin goes to InActionPin, and
						// OutActionPin goes to the action's InPin. HandleActionsExport expects
						// exactly this shape when it reads the action back.
						if(action.ConditionTree.Root != null)
						{
							var conditionSubCircuit = ConditionAdapter.Import(objectDef, action.ConditionTree, subCircuit);
							// The condition is placed before the action, so it takes the earlier
							// slot from the partition.
							conditionSubCircuit.Position = actionPartition.Request(2);
							conditionSubCircuit.Synchronize();
							actionSubCircuit.Position = actionPartition.Request(3);
							actionSubCircuit.Synchronize();
							subCircuit.Connections.Add(actionListModule.Connect(ActionListModule.OutPin, conditionSubCircuit, ConditionSubCircuit.InActionPin));
							subCircuit.Connections.Add(conditionSubCircuit.Connect(ConditionSubCircuit.OutActionPin, actionSubCircuit, ActionSubCircuit.InPin));
						}
						else
						{
							// Without a condition root, the action hangs directly off the list
							// module's OutPin.
							actionSubCircuit.Position = actionPartition.Request(2);
							actionSubCircuit.Synchronize();
							subCircuit.Connections.Add(actionListModule.Connect(ActionListModule.OutPin, actionSubCircuit, ActionSubCircuit.InPin));
						}

					}
				}
			}
		}

		/// <summary>
		/// Same layout as actions, using the behaviour pins of the list and condition sub-circuits.
		/// A behaviour with a condition root is wired list, then condition, then behaviour;
		/// otherwise it connects to the list directly.
		/// </summary>
		private static void HandleBehavioursImport(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Repertoire repertoire, RepertoireModule repertoireModule, Circuit circuit, CircuitPartition partition)
		{
			BehaviourListSubCircuit behavioursSubCircuit = new DomNode(BehaviourListSubCircuit.Metadata.s_type).As<BehaviourListSubCircuit>();
			behavioursSubCircuit.Name = "Behaviours";
			behavioursSubCircuit.Id = UniqueNameHelper.Namer.Name("BehaviourList");
			behavioursSubCircuit.Position = partition.Request(2);
			behavioursSubCircuit.Synchronize();
			circuit.Modules.Add(behavioursSubCircuit);
			circuit.Connections.Add(repertoireModule.Connect(RepertoireModule.OutBehaviourPin, behavioursSubCircuit, BehaviourListSubCircuit.InPin));

			var subCircuit = behavioursSubCircuit.GetSubCircuit();
			if(subCircuit != null)
			{
				var behaviourListModule = subCircuit.Root.As<BehaviourListModule>();
				var behaviourPartition = new CircuitPartition(new System.Drawing.Size(2000, 4000), 10, 50);
				if(behaviourListModule != null)
				{
					foreach(Runtime.Behaviour behaviour in repertoire.Behaviours)
					{
						var behaviourSubCircuit = BehaviourAdapter.Import(objectDef, behaviour, subCircuit).As<BehaviourSubCircuit>();

						if(behaviour.ConditionTree.Root != null)
						{
							var conditionSubCircuit = ConditionAdapter.Import(objectDef, behaviour.ConditionTree, subCircuit);
							conditionSubCircuit.Position = behaviourPartition.Request(2);
							conditionSubCircuit.Synchronize();
							behaviourSubCircuit.Position = behaviourPartition.Request(3);
							behaviourSubCircuit.Synchronize();
							subCircuit.Connections.Add(behaviourListModule.Connect(BehaviourListModule.OutPin, conditionSubCircuit, ConditionSubCircuit.InBehaviourPin));
							subCircuit.Connections.Add(conditionSubCircuit.Connect(ConditionSubCircuit.OutBehaviourPin, behaviourSubCircuit, BehaviourSubCircuit.InPin));
						}
						else
						{
							behaviourSubCircuit.Position = behaviourPartition.Request(2);
							behaviourSubCircuit.Synchronize();
							subCircuit.Connections.Add(behaviourListModule.Connect(BehaviourListModule.OutPin, behaviourSubCircuit, BehaviourSubCircuit.InPin));
						}
					}
				}
			}
		}

		/// <summary>
		/// Transitions have no condition step, so each one is placed and connected straight to
		/// TransitionListModule.OutPin in the order of repertoire.Transitions.
		/// </summary>
		private static void HandleTransitionsImport(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Repertoire repertoire, RepertoireModule repertoireModule, Circuit circuit, CircuitPartition partition)
		{
			TransitionListSubCircuit transitionsSubCircuit = new DomNode(TransitionListSubCircuit.Metadata.s_type).As<TransitionListSubCircuit>();
			transitionsSubCircuit.Name = "Transitions";
			transitionsSubCircuit.Id = UniqueNameHelper.Namer.Name("TransitionsList");
			transitionsSubCircuit.Position = partition.Request(2);
			transitionsSubCircuit.Synchronize();
			circuit.Modules.Add(transitionsSubCircuit);
			circuit.Connections.Add(repertoireModule.Connect(RepertoireModule.OutTransitionPin, transitionsSubCircuit, TransitionListSubCircuit.InPin));

			var subCircuit = transitionsSubCircuit.GetSubCircuit();
			if(subCircuit != null)
			{
				var transitionListModule = subCircuit.Root.As<TransitionListModule>();
				var transitionPartition = new CircuitPartition(new System.Drawing.Size(2000, 4000), 10, 50);
				if(transitionListModule != null)
				{
					foreach(Runtime.Transition transition in repertoire.Transitions)
					{
						var transitionSubCircuit = TransitionAdapter.Import(objectDef, transition, subCircuit).As<TransitionSubCircuit>();
						transitionSubCircuit.Position = transitionPartition.Request(2);
						transitionSubCircuit.Synchronize();
						subCircuit.Connections.Add(transitionListModule.Connect(TransitionListModule.OutPin, transitionSubCircuit, TransitionSubCircuit.InPin));
					}
				}
			}
		}

		/// <summary>
		/// Without a DocumentProvider, objectDef stays null and the new Repertoire is constructed
		/// with null. Emotes stays null when the root holds no EmoteListSubCircuit. If there are
		/// several, the last one visited wins, whereas several action, behaviour, transition or
		/// blend tree lists all add to the same runtime lists.
		/// </summary>
		public static void Export(Document circuitDocument, out Home.Editors.RepertoireEditor.Runtime.Repertoire repertoire, out Emotes emotes)
		{
			Circuit rootCircuit = circuitDocument.DomNode.As<Circuit>();
			IObjectDef objectDef = null;
			if(circuitDocument.DocumentProvider != null)
			{
				objectDef = circuitDocument.DocumentProvider.ObjectDef;
			}
			repertoire = new Home.Editors.RepertoireEditor.Runtime.Repertoire(objectDef);
			emotes = null;

			// The loop walks a copy of the module collection, so it works on a fixed set of nodes
			// while the handlers run.
			var rootModules = new List<DomNode>();
			rootModules.AddRange(rootCircuit.Modules.AsIEnumerable<DomNode>());
			foreach(DomNode domNode in rootModules)
			{
				// These are independent checks rather than an else-if chain, but each node has one
				// DOM type, so at most one branch runs per node. Root modules of any other type,
				// such as the RepertoireModule itself, are skipped.
				if(domNode.Type == ActionListSubCircuit.Metadata.s_type)
				{
					repertoire.Actions.AddRange(HandleActionsExport(domNode.As<ActionListSubCircuit>()));
				}

				if(domNode.Type == BehaviourListSubCircuit.Metadata.s_type)
				{
					repertoire.Behaviours.AddRange(HandleBehavioursExport(domNode.As<BehaviourListSubCircuit>()));
				}

				if(domNode.Type == TransitionListSubCircuit.Metadata.s_type)
				{
					repertoire.Transitions.AddRange(HandleTransitionsExport(domNode.As<TransitionListSubCircuit>()));
				}

				if(domNode.Type == BlendTreesListSubCircuit.Metadata.s_type)
				{
					repertoire.BlendTrees.AddRange(HandleBlendTreesExport(domNode.As<BlendTreesListSubCircuit>()));
				}

				if(domNode.Type == EmoteListSubCircuit.Metadata.s_type)
				{
					emotes = EmoteAdapter.Export(domNode.As<EmoteListSubCircuit>());
				}
			}
		}

		/// <summary>
		/// Reads actions in the order of the inner circuit's connections. For example, with
		/// connections list→A1 and list→C followed by C→A2, the result is A1 without a condition
		/// and then A2 carrying C's exported tree.
		/// </summary>
		private static List<Runtime.Action> HandleActionsExport(ActionListSubCircuit actionListSubCircuit)
		{
			var subCircuit = actionListSubCircuit.GetSubCircuit();
			var actions = new List<Runtime.Action>();

			if(subCircuit != null)
			{
				// The list module is taken from the inner circuit's Root, the same node Import
				// connected from.
				var actionListModule = subCircuit.Root.As<ActionListModule>();

				foreach(Connection connection in subCircuit.Connections)
				{
					// Only connections leaving the list module count, so an action reached solely
					// through some other module is not exported.
					if(connection.OutputModule == actionListModule)
					{
						var actionSubCircuit = connection.InputModule.As<ActionSubCircuit>();
						if(actionSubCircuit != null)
						{
							var action = ActionAdapter.Export(actionSubCircuit);
							actions.Add(action);
						}
						else
						{
							var conditionSubCircuit = connection.InputModule.As<ConditionSubCircuit>();
							if(conditionSubCircuit != null)
							{
								// For every condition found, all connections are scanned again. If
								// one condition feeds several actions, each of those actions gets
								// its own ConditionAdapter.Export of that condition.
								foreach(Connection connection2 in subCircuit.Connections)
								{
									// The pin test keeps only the action output, because a
									// ConditionSubCircuit also has behaviour pins.
									if(connection2.OutputModule == conditionSubCircuit && connection2.OutputPin == ConditionSubCircuit.OutActionPin)
									{
										var actionSubCircuit2 = connection2.InputModule.As<ActionSubCircuit>();
										if(actionSubCircuit2 != null)
										{
											var action = ActionAdapter.Export(actionSubCircuit2);
											action.ConditionTree = ConditionAdapter.Export(conditionSubCircuit);
											actions.Add(action);
										}
									}
								}
							}
						}
					}
				}
			}
			return actions;
		}

		/// <summary>
		/// Unlike the action export, the list module is found by scanning the inner circuit's
		/// modules for the BehaviourListModule type rather than by reading Root. Every such module
		/// found adds its behaviours to the result.
		/// </summary>
		private static List<Runtime.Behaviour> HandleBehavioursExport(BehaviourListSubCircuit behaviourListSubCircuit)
		{
			var subCircuit = behaviourListSubCircuit.GetSubCircuit();
			var behaviours = new List<Runtime.Behaviour>();

			if(subCircuit != null)
			{
				var modules = new List<DomNode>();
				modules.AddRange(subCircuit.Modules.AsIEnumerable<DomNode>());

				foreach(DomNode domNode in modules)
				{
					if(domNode.Type == BehaviourListModule.Metadata.s_type)
					{
						var behaviourListModule = domNode.As<BehaviourListModule>();
						foreach(Connection connection in subCircuit.Connections)
						{
							if(connection.OutputModule == behaviourListModule)
							{
								var behaviourSubCircuit = connection.InputModule.As<BehaviourSubCircuit>();
								if(behaviourSubCircuit != null)
								{
									var behaviour = BehaviourAdapter.Export(behaviourSubCircuit);
									behaviours.Add(behaviour);
								}
								else
								{
									var conditionSubCircuit = connection.InputModule.As<ConditionSubCircuit>();
									if(conditionSubCircuit != null)
									{
										foreach(Connection connection2 in subCircuit.Connections)
										{
											if(connection2.OutputModule == conditionSubCircuit && connection2.OutputPin == ConditionSubCircuit.OutBehaviourPin)
											{
												// behaviourSubCircuit is reused here. It is null at
												// this point, because this branch runs only when the
												// direct lookup failed.
												behaviourSubCircuit = connection2.InputModule.As<BehaviourSubCircuit>();
												if(behaviourSubCircuit != null)
												{
													var behaviour = BehaviourAdapter.Export(behaviourSubCircuit);
													behaviour.ConditionTree = ConditionAdapter.Export(conditionSubCircuit);
													behaviours.Add(behaviour);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return behaviours;
		}

		/// <summary>
		/// Collects one transition per connection from a TransitionListModule whose target is a
		/// TransitionSubCircuit. Any other kind of target is ignored, because no condition step
		/// exists for transitions.
		/// </summary>
		private static List<Transition> HandleTransitionsExport(TransitionListSubCircuit transitionListSubCircuit)
		{
			var subCircuit = transitionListSubCircuit.GetSubCircuit();
			var transitions = new List<Transition>();

			if(subCircuit != null)
			{
				var modules = new List<DomNode>();
				modules.AddRange(subCircuit.Modules.AsIEnumerable<DomNode>());

				foreach(DomNode domNode in modules)
				{
					if(domNode.Type == TransitionListModule.Metadata.s_type)
					{
						var transitionListModule = domNode.As<TransitionListModule>();
						foreach(Connection connection in subCircuit.Connections)
						{
							if(connection.OutputModule == transitionListModule)
							{
								var transitionSubCircuit = connection.InputModule.As<TransitionSubCircuit>();
								if(transitionSubCircuit != null)
								{
									var transition = TransitionAdapter.Export(transitionSubCircuit);
									transitions.Add(transition);
								}
							}
						}
					}
				}
			}
			return transitions;
		}

		private static List<Home.Editors.RepertoireEditor.Runtime.BlendTree> HandleBlendTreesExport(BlendTreesListSubCircuit blendTreesListSubCircuit)
		{
			var subCircuit = blendTreesListSubCircuit.GetSubCircuit();
			var blendTrees = new List<Home.Editors.RepertoireEditor.Runtime.BlendTree>();

			if(subCircuit != null)
			{
				var blendTreeListModule = subCircuit.Root.As<Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule>();
				// ConnectionListHelper narrows the inner circuit's connections to those leaving
				// the list module's OutPin, which is the pin Import used for every blend tree.
				var blendTreeConnections = ConnectionListHelper.GetOutBoundConnectionsFor(blendTreeListModule, Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule.OutPin, subCircuit.Connections);
				foreach(Connection connection2 in blendTreeConnections)
				{
					// Is is checked before As, so a target that is not a blend tree sub-circuit is
					// skipped rather than cast.
					if(connection2.InputModule.Is<Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit>())
					{
						var blendTreeSubCircuit = connection2.InputModule.As<Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit>();
						var blendTree = BlendTreeAdapter.AdaptBlendTree(blendTreeSubCircuit);
						// A null result from AdaptBlendTree is dropped, so the returned list can
						// be shorter than the number of connections.
						if(blendTree != null)
						{
							blendTrees.Add(blendTree);
						}
					}
				}
			}
			return blendTrees;
		}
	}
}
