using System;
using System.Collections.Generic;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Functions to instantiate un-parameterized StateMachine structures held in a StateMachineReference.
    /// The difference between an instantiation of a state machine and a regular StateMachine is that the
    /// instance will be flattened so that all the sub state machines of complex states are in the
    /// master flat list of state machines.
    /// In the instantiated structure, there are StateMachineInstances which point to parent StateInstances,
    /// which point back to their StateMachineInstance, and so on. Because the flattening moves the sub
    /// StateMachineInstances to the master list and clears the sub state machine list in the complex
    /// StateInstances, then the potential recursion of the structures is not exposed when
    /// flattening the instances to an ordered list.
    /// </summary>
    public static class InstanceUtils
    {
        /// <summary>
        /// Creates an instance which can represent a set of states parametrized.</summary>
        /// <param name="machineRef">StateMachine reference</param>
        /// <returns>StateMachineInstance which is the root node of a structure corresponding to the given StateMachineReference</returns>
        public static StateMachineInstance InstantiateStateMachine(IStateMachineReference machineRef)
        {
            // The root gets empty prefixes, so its Name and EditorPath are "/" followed by the
            // master reference name.
            return InstantiateStateMachineRecursive(machineRef, string.Empty, string.Empty);
        }

        /// <summary>
        /// Extracts a flat list of parametrized state machine objects from a state machine instance</summary>
        /// <param name="rootMachineInstance">instance from which to extract the data</param>
        /// <param name="stateMachines">All the state machines, including the root and the subrootMachines</param>
        /// <param name="states">All the states, including states in sub state machines</param>
        /// <param name="transitions">Every transition, including those in sub state machines,</param>
        /// <param name="scriptRefs">Every script reference</param>
        /// <param name="properties">All the properties, of these machines, states, and transitions</param>
        public static void FlattenInstancesPreOrder(StateMachineInstance rootMachineInstance, List<StateMachineInstance> stateMachines, List<StateInstance> states, List<TransitionInstance> transitions, List<IScriptReference> scriptRefs, List<string> events, List<PropertyInstance> properties)
        {
            // These dictionaries act as sets across the whole recursion; only the keys matter and
            // every value is null.
            var uniqueScriptRefs = new Dictionary<IScriptReference, Object>();
            var uniqueEvents = new Dictionary<string, Object>();
            var uniqueSharedProps = new Dictionary<IPropertyBase, Object>();
 
            var systemProps = new CollectedProperties(); 
            var userProps = new CollectedProperties();

            // Properties are gathered into the two buckets first and appended afterwards, so the
            // output order is user before system, and within each group shared, machine, state,
            // transition, regardless of tree order.
            FlattenInstancesPreOrderRecursive(rootMachineInstance, stateMachines, states, transitions, scriptRefs, events, systemProps, userProps, uniqueSharedProps, uniqueScriptRefs, uniqueEvents);

            // User props come first so that the leading part of the list is what editors show by
            // default.
            properties.AddRange(userProps.SharedProps);
            properties.AddRange(userProps.MachineProps);
            properties.AddRange(userProps.StateProps);
            properties.AddRange(userProps.TransitionProps);
	
            // now put the system props last, so that editors can choose to hide them if they want
            properties.AddRange(systemProps.SharedProps);
            properties.AddRange(systemProps.MachineProps);
            properties.AddRange(systemProps.StateProps);
            properties.AddRange(systemProps.TransitionProps);
        }

        /// <summary>
        /// Gets the StateInstance corresponding to a state machine instance path from the StateMachineEditor, omitting the project name SM label
        ///  e.g. abc/def/ghi/
        ///  from the StmProject, ProjectName/abc/def/ghi/</summary>
        /// <param name="machineInstance">machine instance</param>
        /// <param name="path">downward path</param>
        /// <returns>StateInstance corresponding to the path from the StateMachineEditor</returns>
        public static StateInstance GetInstanceFromEditorPath(StateMachineInstance machineInstance, string path)
        {
            // Drops everything up to and including the first slash, so "Proj/abc/def/ghi/" becomes
            // "abc/def/ghi/". With no slash, IndexOf gives -1, nothing is removed and the whole
            // path is used.
            string newPath = path.Remove(0, path.IndexOf('/') + 1);
            return GetInstanceFromDownwardPath(machineInstance, newPath);
        }

        /// <summary>
        /// Gets the StateInstance corresponding to a state machine instance downward path;
        /// This function DOES NOT handle queries to out-of-this-machine states.
        /// </summary>
        /// <param name="machineInstance">machine instance</param>
        /// <param name="path">downward path</param>
        /// <returns>StateInstance corresponding to the downward path</returns>
        public static StateInstance GetInstanceFromDownwardPath(StateMachineInstance machineInstance, string path)
        {
            // Empty entries are dropped, so leading, trailing or doubled slashes do not matter. An
            // empty or all-slash path leaves no items, and the final-item lookup below then throws
            // IndexOutOfRangeException.
            string[] pathItems = path.Split(new string[] {"/"}, StringSplitOptions.RemoveEmptyEntries);
            StateMachineInstance head = machineInstance;
            
            // Every item except the last names a sub machine by ReferenceName; the last item names
            // a state in the machine reached. For "a/b/S", the loop walks a then b and then
            // searches for S.
            for (int i = 0, count = pathItems.Length - 1; i < count; i++)
            {
                string machineName = pathItems[i];
                bool foundChild = false;
                foreach (StateInstance childStateInstance in head.States)
                {
                    // The first matching sub machine in state order wins, so duplicate reference
                    // names under different states resolve to the earliest one.
                    foreach (StateMachineInstance childMachineInstance in childStateInstance.SubMachines)
                    {
                        // This relies on SubMachines still being filled in, so it only works on an
                        // instance tree as built, before any flattening moves the sub machines
                        // out.
                        if (childMachineInstance.StateMachineRef.ReferenceName == machineName)
                        {
                            head = childMachineInstance;
                            foundChild = true;
                            break;
                        }
                    }
                    
                    if (foundChild) break;
                }
                
                // Any segment that is not found ends the search with null, rather than falling
                // back to a partial match.
                if (!foundChild)
                {
                    return null;
                }
            }

            string stateName = pathItems[pathItems.Length - 1];

            for (int i = 0, count = head.States.Count; i < count; i++)
            {
                var state = head.States[i];
                var name = state.StateRef.Name;
                // States are matched by the state's Name, while machines above are matched by
                // reference name, not machine name.
                if (name == stateName)
                {
                    return state;
                }
            }

            return null;
        }

		/// <summary>
        /// Creates a flat projectProperty instanceList with a stmProject reference. 
        /// Using StateMachineInstance to get the project properties.
        /// </summary>
        /// <param name="project">stm Project</param>
        /// <returns>Lst of all projectProperties</returns>
        public static IList<PropertyInstance> GetProjectProperties(IStmProject project)
        {
            StateMachineInstance rootMachineInst = InstantiateStateMachine(project.MasterStateMachineReference);

            var stateMachineInst = new List<StateMachineInstance>();
            var stateInst = new List<StateInstance>();
            var transitionInst = new List<TransitionInstance>();
            var scriptRefs = new List<IScriptReference>();
            var projProperties = new List<PropertyInstance>();
            var currentEvents = new List<string>();

            InstanceUtils.FlattenInstancesPreOrder(rootMachineInst, stateMachineInst, stateInst, transitionInst, scriptRefs, currentEvents, projProperties);
            return projProperties;
        }

        #region Private Methods
        /// <summary>
        /// Keeps one list per owner scope, so one pass can later be concatenated in a fixed
        /// category order.
        /// </summary>
        private class CollectedProperties
        {
            public CollectedProperties()
            {
                SharedProps = new List<PropertyInstance>();
                MachineProps = new List<PropertyInstance>();
                StateProps = new List<PropertyInstance>();
                TransitionProps = new List<PropertyInstance>();
            }

            public List<PropertyInstance> SharedProps;
            public List<PropertyInstance> MachineProps;
            public List<PropertyInstance> StateProps;
            public List<PropertyInstance> TransitionProps;
        }

        private static bool IsConcrete(IState state)
        {
            // Start states are pseudo-states. They get no instance; they only choose the machine's
            // StartState below.
            return (state as IStartState) == null;
        }

        private static void GetExternalTransitionInstances(IExternalTransition transition,
            StateMachineInstance machineInstance, out StateInstance fromStateInstance,
            out StateInstance toStateInstance)
        {
            // Both paths are resolved downward from this machine, so an external transition whose
            // end lies outside it resolves to null and the caller throws.
            fromStateInstance = GetInstanceFromDownwardPath(machineInstance, transition.SourceDownwardPath);
            toStateInstance = GetInstanceFromDownwardPath(machineInstance, transition.DestinationDownwardPath);
        }

        /*
         * Recursively instantiate a machine structure.
         * It works by following the links of the StateMachineReferences to find the actual
         * StateMachine structure to instantiate.  Then for each sub state machine ref,
         * we instantiation the sub machines in the sub machines list in StateInstances.
         */
        private static StateMachineInstance InstantiateStateMachineRecursive(IStateMachineReference machineRef, string namePrefix, string editorPathPrefix)
        {
            // A null reference yields null. The caller below still dereferences the result, so a
            // null sub reference there throws NullReferenceException.
            if (machineRef == null)
            {
                return null;
            }

            StateMachineInstance stateMachineInstance = new StateMachineInstance();
            stateMachineInstance.StateMachineRef = machineRef;

            // The reference must point at a loaded machine; a null StateMachine throws at the
            // States enumeration below.
            IStateMachine stateMachine = machineRef.StateMachine;

            // define the instance's path as the component reference names separated by slashes
            stateMachineInstance.Name = namePrefix + "/" + machineRef.ReferenceName;
            stateMachineInstance.EditorPath = editorPathPrefix + "/" + machineRef.ReferenceName;

            if (stateMachine is IPropertyTableOwner && ((IPropertyTableOwner)stateMachine).PropertyTable != null)
            {
                foreach (IProperty prop in ((IPropertyTableOwner)stateMachine).PropertyTable.Properties)
                {
                    stateMachineInstance.UserProperties.Add(new PropertyInstance(prop, stateMachineInstance));
                }
            }

            // Maps each concrete source state to its instance so transitions can be wired to
            // instances instead of definitions.
            var machineStates = new Dictionary<IState, StateInstance>();
            foreach (IState state in stateMachine.States)
            {
                if (IsConcrete(state))
                {
                    var stateInst = new StateInstance();
                    stateInst.StateRef = state;
                    stateInst.Name = stateMachineInstance.Name + "/" + state.Name;
                    stateInst.EditorPath = stateMachineInstance.EditorPath + "/" + state.Name;
                    stateInst.Parent = stateMachineInstance;
                    if (state is IPropertyTableOwner && ((IPropertyTableOwner)state).PropertyTable != null)
                    {
                        foreach (IProperty prop in ((IPropertyTableOwner)state).PropertyTable.Properties)
                        {
                            stateInst.UserProperties.Add(new PropertyInstance(prop, stateInst));
                        }
                    }
                    // Dictionary.Add throws if the same state object appears twice in States.
                    machineStates.Add(state, stateInst);

                    // For the state instance, we need to recurse into the sub state machines
                    IComplexState complexState = state as IComplexState;
                    if (complexState != null)
                    {
                        var stateRefs = complexState.SubStateMachineReferences;
                        foreach (IStateMachineReference subStateMachineRef in stateRefs)
                        {
                            // recurse
                            var subMachineInst = InstantiateStateMachineRecursive(subStateMachineRef, stateInst.Name, stateMachineInstance.EditorPath);
                            subMachineInst.Parent = stateInst;
                            stateInst.SubMachines.Add(subMachineInst);
                        }
                    }
                    // States are added after their sub machines are built, so the order of States
                    // is definition order with the start state left out.
                    stateMachineInstance.States.Add(stateInst);
                }
            }  

            if (stateMachine.StartState != null &&
                stateMachine.StartState.OutgoingTransitions.Count > 0)
            {
                // Only the first outgoing transition of the start state is used. If it targets a
                // start state or a state from another machine, the indexer throws
                // KeyNotFoundException.
                IState state = stateMachine.StartState.OutgoingTransitions[0].ToState;
                var stateInst = machineStates[state];
                stateMachineInstance.StartState = stateInst;
            }

            // External transitions are resolved only after every concrete state and sub machine
            // has been instantiated, because their downward paths must reach into sub machine
            // instances.
            var extTransitions = stateMachine.GetChildExternalTransitions();

            // now create the external transitions
            foreach (IExternalTransition trans in extTransitions)
            {
                GetExternalTransitionInstances(trans, stateMachineInstance, out StateInstance stateFrom, out StateInstance stateTo);
                // An external transition whose end cannot be resolved makes the whole
                // instantiation fail instead of being skipped.
                if (stateFrom == null)
                {
                    throw new ArgumentException("Unable to resolve out-of-machine transition from state: '" + trans.SourceDownwardPath + "' in machine '" + stateMachine.Name + "'");
                }

                if (stateTo == null)
                {
                    throw new ArgumentException("Unable to resolve out-of-machine transition to state: '" + trans.DestinationDownwardPath + "' in machine '" + stateMachine.Name + "'");
                }

                var transInst = new TransitionInstance();
                transInst.FromState = stateFrom;
                transInst.ToState = stateTo;
                transInst.TransitionRef = trans;
                // External transitions are named under the machine, while internal ones below are
                // named under their source state.
                transInst.Name = stateMachineInstance.Name + "/" + trans.Name;
                transInst.EditorPath = stateMachineInstance.EditorPath + "/" + trans.Name;
                if (trans is IPropertyTableOwner && ((IPropertyTableOwner)trans).PropertyTable != null)
                {
                    foreach (IProperty prop in ((IPropertyTableOwner)trans).PropertyTable.Properties)
                    {
                        transInst.UserProperties.Add(new PropertyInstance(prop, transInst));
                    }
                }
                // The transition is attached to the resolved source state instance, which may
                // belong to a sub machine several levels down.
                stateFrom.Transitions.Add(transInst);
            }

			// for each state, for each transition, find and process
			foreach (IState state in stateMachine.States)
			{
				// only concrete states
				if (IsConcrete(state) && state.OutgoingTransitions != null)
				{
					// Every concrete state was recorded in the first loop, so this lookup cannot
					// miss.
					StateInstance fromState = machineStates[state];
					foreach (ITransition transition in state.OutgoingTransitions)
					{
                        IState toState = transition.ToState;
                        // A target that is not a concrete state of this machine, such as one
                        // reached through a connector in another machine, is skipped.
                        if (machineStates.TryGetValue(toState, out StateInstance instanceState))
                        {
                            var transInstance = new TransitionInstance
                            {
                                FromState = fromState,
                                ToState = instanceState,
                                TransitionRef = transition,
                                Name = fromState.Name + "/" + transition.Name,
                                EditorPath = fromState.EditorPath + "/" + transition.Name
                            };
                            if (transition is IPropertyTableOwner && ((IPropertyTableOwner)transition).PropertyTable != null)
                            {
                                foreach (IProperty prop in ((IPropertyTableOwner)transition).PropertyTable.Properties)
                                {
                                    transInstance.UserProperties.Add(new PropertyInstance(prop, transInstance));
                                }
                            }

                            fromState.Transitions.Add(transInstance);
                        }
                        else
                        {
                            System.Console.WriteLine("Out of machine transition encountered; ignoring temporarily.");
                        }
					}
				}
			}

            return stateMachineInstance;
        }

        /// <summary>
        /// A shared property is emitted only the first time its IPropertyBase is seen anywhere in
        /// the tree, keyed by reference identity, and it then lands in the shared list regardless
        /// of owner kind. Local properties are always emitted.
        /// </summary>
        private static void BucketPropertiesToScopeLists(IList<PropertyInstance> systemProps, IList<PropertyInstance> userProps, Dictionary<IPropertyBase, Object> uniqueSharedScopeProps, IList<PropertyInstance> sharedScopeSystemProps, IList<PropertyInstance> sharedScopeUserProps, IList<PropertyInstance> localScopeSystemProps, IList<PropertyInstance> localScopeUserProps)
        {
            // System props are bucketed before user props, so if the same shared property appears
            // in both groups on one owner, it is kept as system.
            foreach (var property in systemProps)
            {
                IPropertyBase propBase = property.PropertyRef;
                if (propBase.Scope == ScopeType.Shared)
                {
                    if (!uniqueSharedScopeProps.ContainsKey(propBase))
                    {
                        uniqueSharedScopeProps.Add(propBase, null);
                        sharedScopeSystemProps.Add(property);
                    }
                }
                else
                {
                    localScopeSystemProps.Add(property);
                }
            }

            foreach (var property in userProps)
            {
                IPropertyBase propBase = property.PropertyRef;
                if (propBase.Scope == ScopeType.Shared)
                {
                    if (!uniqueSharedScopeProps.ContainsKey(propBase))
                    {
                        uniqueSharedScopeProps.Add(propBase, null);
                        sharedScopeUserProps.Add(property);
                    }
                }
                else
                {
                    localScopeUserProps.Add(property);
                }
            }
        }

        // recursive function to collect the various parametrized parts of the tree in pre-order
        private static void FlattenInstancesPreOrderRecursive(StateMachineInstance machine, IList<StateMachineInstance> stateMachines, IList<StateInstance> states, IList<TransitionInstance> transitions, IList<IScriptReference> scriptRefs, IList<string> events, CollectedProperties systemProps, CollectedProperties userProps, Dictionary<IPropertyBase, Object> uniqueSharedScopeProps, Dictionary<IScriptReference, Object> uniqueScriptRefs, Dictionary<string, Object> uniqueEvents)
        {
            // Pre-order: the machine is added before its states, and each state's sub machines
            // directly after that state's transitions. Sub machine states then come before the
            // parent's later states.
            stateMachines.Add(machine);

            if (machine.StateMachineRef != null)
            {
                var scrRefOwner = machine.StateMachineRef.StateMachine as IScriptReferenceOwner;
                if (scrRefOwner != null && scrRefOwner.ScriptReference != null)
                {
                    var scrRef = scrRefOwner.ScriptReference;
                    if (!uniqueScriptRefs.ContainsKey(scrRef))
                    {
                        uniqueScriptRefs.Add(scrRef, null);
                        scriptRefs.Add(scrRef);
                    }
                }
            }

            BucketPropertiesToScopeLists(machine.SystemProperties, machine.UserProperties, uniqueSharedScopeProps, systemProps.SharedProps, userProps.SharedProps, systemProps.MachineProps, userProps.MachineProps);
            
            var theStates = machine.States;
            for (int i = 0, countStates = theStates.Count; i < countStates; i++)
            {
                var state = theStates[i];
                states.Add(state);

                BucketPropertiesToScopeLists(state.SystemProperties, state.UserProperties, uniqueSharedScopeProps, systemProps.SharedProps, userProps.SharedProps, systemProps.StateProps, userProps.StateProps);

                var theTransitions = state.Transitions;
                for (int j = 0, countTransitions = theTransitions.Count; j < countTransitions; j++)
                {
                    var transition = theTransitions[j];
                    transitions.Add(transition);

                    if (transition.TransitionRef != null)
                    {
                        // For event transitions the Guard text is the event name, deduplicated by
                        // exact string. A null Guard would make the dictionary lookup throw.
                        if (transition.TransitionRef.Event)
                        {
                            if (!uniqueEvents.ContainsKey(transition.TransitionRef.Guard))
                            {
                                events.Add(transition.TransitionRef.Guard);
                                uniqueEvents.Add(transition.TransitionRef.Guard, null);
                            }
                        }
                    }

                    BucketPropertiesToScopeLists(transition.SystemProperties, transition.UserProperties, uniqueSharedScopeProps, systemProps.SharedProps, userProps.SharedProps, systemProps.TransitionProps, userProps.TransitionProps);
                }

                var stateOwner = state.StateRef as IScriptReferenceOwner;
                if (stateOwner != null && stateOwner.ScriptReference != null)
                {
                    var scrRef = stateOwner.ScriptReference;
                    if (!uniqueScriptRefs.ContainsKey(scrRef))
                    {
                        uniqueScriptRefs.Add(scrRef, null);
                        scriptRefs.Add(scrRef);
                    }
                }

                // recurse to substate machines
                var subMachines = state.SubMachines;
                for (int j = 0, countMachines = subMachines.Count; j < countMachines; j++)
                {
                    var subMachine = subMachines[j];
                    // The recursion depth follows the nesting depth of complex states, and the
                    // buckets and dedupe sets are shared across all levels.
                    FlattenInstancesPreOrderRecursive(subMachine, stateMachines, states, transitions, scriptRefs, events, systemProps, userProps, uniqueSharedScopeProps, uniqueScriptRefs, uniqueEvents);
                }
            }
        }     
        #endregion
    }
}
