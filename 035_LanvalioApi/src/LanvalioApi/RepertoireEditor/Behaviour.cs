/*
 * Wraps a behaviour sub-circuit that sits in a parent circuit and is wired from a pin of a
 * behaviour list module, and exposes its condition, outputs, states and attributes to scripts.
 * Create builds the sub-circuit node, adds it and an inbound connection to the parent circuit,
 * synchronizes it and returns the wrapper. The other members answer queries by walking
 * connections. The condition is found on the sub-circuit's input pin in the parent circuit, while
 * states and outputs are found through outbound connections of the inner behaviour module inside
 * the sub-circuit. Every public method calls IsOperationValid first, and the attribute overrides
 * all work on the inner module's Attributes list.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;
using LanvalioApi.Core.Collections;
using LanvalioApi.RepertoireEditor.Conditions;
using LanvalioApi.RepertoireEditor.Outputs;

#endregion

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// A behaviour defines repetitive behaviour in repertoire
    /// </summary>
    [LanvalioClassDoc("Behaviour", "A behaviour defines repetitive behaviour in repertoire")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioAuthor("script_author@tools.example")]
    [LanvalioVersion("1.65")]   
    [LanvalioAccess(LanvalioAccessType.Everyone)]
    [LanvalioExample("Resources/Examples/behaviour_example.py")]
    public class Behaviour : AttributeModule
    {
        #region Class memeber
       
        /// <summary>
        /// The list module's DomNode parent is taken as the Circuit that holds both the behaviour
        /// sub-circuit and its inbound connection, so condition lookups search that circuit's
        /// connections.
        /// </summary>
        private readonly BehaviourListModule m_behaviorListModule;
        /// <summary>
        /// The behaviour sub-circuit in the parent circuit. Its InPin is where a condition or the
        /// list module connects, and GetSubCircuit gives the inner circuit that holds states and
        /// outputs.
        /// </summary>
        private readonly BehaviourSubCircuit m_behaviourSubCircuit;
        /// <summary>
        /// The behaviour module inside the sub-circuit, from GetBehaviourModule. It owns StatePin,
        /// OutputPin, InitialState and Attributes, and it is also passed to the base class.
        /// </summary>
        private readonly BehaviourModule m_behaviourModule;

        /// <summary>
        /// Internal, so scripts get instances through Create. GetBehaviourModule is called once for
        /// the base constructor and once for the field.
        /// </summary>
        internal Behaviour(BehaviourListModule behaviourListModule, BehaviourSubCircuit behaviourSubCircuit)
            : base(behaviourSubCircuit, behaviourSubCircuit.GetBehaviourModule())
        {
            m_behaviorListModule = behaviourListModule;
            m_behaviourSubCircuit = behaviourSubCircuit;
            m_behaviourModule = behaviourSubCircuit.GetBehaviourModule();
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Creates a behaviour module within the current script's repertoire environment
        /// </summary>
        /// @param name: The name of the behaviour
        internal static Behaviour Create(BehaviourListModule behaviourListModule, Pin pin, string name)
        {
            // Null or empty names are rejected before any node is built, so a failed call leaves
            // the circuit untouched.
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }
        
            // The new sub-circuit and its connection are placed in the same circuit as the list
            // module.
            var circuit = behaviourListModule.DomNode.Parent.As<Circuit>();
                
            //create new node
            var behaviourSubCircuit = (new DomNode(BehaviourSubCircuit.Metadata.s_type)).As<BehaviourSubCircuit>();
            behaviourSubCircuit.Name = name;
            // Name keeps the text as given, while Id is whatever UniqueNameHelper.Namer.Name
            // returns for that text.
            behaviourSubCircuit.Id = UniqueNameHelper.Namer.Name(name);

            // The module is added before the connection that refers to it.
            circuit.Modules.Add(behaviourSubCircuit);

            // make a connection between the new behaviour and behaviour list
            Connection connection = (new DomNode(connectionType.Type)).As<Connection>();
            connection.OutputModule = behaviourListModule;
            connection.OutputPin = pin;
            connection.InputModule = behaviourSubCircuit;
            connection.InputPin = BehaviourSubCircuit.InPin;         
            circuit.Connections.Add(connection);

            // Synchronize runs after the node and its wiring are in the circuit, and before the
            // wrapper is returned.
            behaviourSubCircuit.Synchronize();
            return new Behaviour(behaviourListModule, behaviourSubCircuit);
        }

        #endregion
        
        #region Private methods
        /// <summary>
        /// Gets a specific state
        /// </summary>
        /// @param name: The name of the state
        /// @returns State: the state matching the passed in name, null otherwise
        private State GetChildState(string name)
        {
            // A null name returns null without enumerating states.
            if (name != null)
            {
                // GetStates rebuilds the list on every call. The first state whose Name equals the
                // given name wins, and any later duplicates are never returned.
                foreach (State state in GetStates())
                {
                    if (state.Name == name)
                    {
                        return state;
                    }
                }
            }

            return null;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the condition for this behaviour
        /// </summary>
        /// @returns Conditoin: the condition associated with this behaviour
        [LanvalioMethodDoc("GetCondition", "Returns the condition of this Behaviour")]
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        [return:LanvalioReturnValueDoc("Condition", "The associated condition for this Behaviour")]
        public Condition GetCondition()
        {            
            IsOperationValid();
            // The condition lives in the parent circuit, not inside the sub-circuit, so the search
            // uses the list module's parent circuit.
            var circuit = m_behaviorListModule.DomNode.Parent.As<Circuit>();
            var inBoundConnection = ConnectionListHelper.GetInBoundConnectionFor(m_behaviourSubCircuit, BehaviourSubCircuit.InPin, circuit.Connections);
            // Right after Create, InPin is fed by the list module, which is not a
            // ConditionSubCircuit, so null is returned. An unconnected InPin also gives null.
            if (inBoundConnection != null && inBoundConnection.OutputModule.Is<ConditionSubCircuit>())
            {
                var conditionSubCircuit = inBoundConnection.OutputModule.As<ConditionSubCircuit>();
                return new Condition(conditionSubCircuit);
            }

            return null;
        }

        /// <summary>
        /// Creates a new condition for the behaviour
        /// </summary>
        /// @param name: The name of the condition
        /// @Returns Condition: the newly created condition
        [LanvalioMethodDoc("CreateCondition", "Creates and associates a condition with this Behaviour")]
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        [return:LanvalioReturnValueDoc("Condition", "The associated condition for this Behaviour")]
        public Condition CreateCondition([LanvalioParameterDoc("name", "the name of the new condition")] string name)
        {
            IsOperationValid();
            
            // Only one condition per behaviour is allowed, and a second call throws before
            // anything is changed.
            if (GetCondition() != null)
            {
                throw new Exception(Condition.s_conditionAlreadyExists);
            }

            var circuit = m_behaviorListModule.DomNode.Parent.As<Circuit>();
            var connection = ConnectionListHelper.GetInBoundConnectionFor(m_behaviourSubCircuit, BehaviourSubCircuit.InPin, circuit.Connections);
            
            // Whatever still feeds InPin, such as the list module connection made by Create, is
            // removed before Condition.Create is given the circuit, the list module and this
            // sub-circuit.
            if (connection != null)
            {
                connection.DomNode.RemoveFromParent();
            }

            return Condition.Create(name, circuit, m_behaviorListModule, m_behaviourSubCircuit);            
        }        

        /// <summary>
        /// Gets the outputs currently designated for this behaviour
        /// </summary>
        /// @returns List<Output>: A list of outputs for this behaviour
        [LanvalioMethodDoc("GetOutputs", "Gets a list of outputs within this behaviour")]
	    [return: LanvalioReturnValueDoc("List<Output>", "A list of outputs for this behaviour")]        
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public List<Output> GetOutputs()
        {
            IsOperationValid();
            // Outputs are connected inside the behaviour's own sub-circuit, so these connections
            // come from the inner circuit rather than the parent circuit.
            var circuit = m_behaviourSubCircuit.GetSubCircuit();
            var connections = ConnectionListHelper.GetOutBoundConnectionsFor(m_behaviourModule, BehaviourModule.OutputPin, circuit.Connections);
            var results = new List<Output>();
            foreach (var connection in connections)
	            {
                    // Connections from OutputPin to any other kind of module are skipped.
                    if (connection.InputModule.Is<OutputSubCircuit>())
                    {
                        results.Add(new Output(connection.InputModule.As<OutputSubCircuit>()));
                    }
	            }
            return results; 
        }

        /// <summary>
        /// Creates a new output
        /// </summary>
        /// @param name: The name of the output
        /// @returns Output: A newly created output
        [LanvalioMethodDoc("CreateOutput", "Creates a new output within this behaviour")]
        [return:LanvalioReturnValueDoc("Output", "A new output")]        
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public Output CreateOutput([LanvalioParameterDoc("name", "the name of the new output")] string name)
        {
            IsOperationValid();
            // The new output is attached to the inner module's OutputPin, which is the pin
            // GetOutputs scans.
            return Output.Create(m_behaviourModule, BehaviourModule.OutputPin, name);
        }

        /// <summary>
        /// The the initial state of the behaviour
        /// </summary>
        /// @returns State: the initial state
        [LanvalioMethodDoc("GetInitialState", "Gets the initial state of the behaviour")]
	    [return: LanvalioReturnValueDoc("State", "The initial state for this behaviour")]        
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public State GetInitialState()
        {
            IsOperationValid();
            // InitialState stores only a state name. It is resolved through GetChildState, so the
            // result is null when no current state has that name.
            return GetChildState(m_behaviourModule.InitialState);
        }

        /// <summary>
        /// Sets the the initial state of the behaviour
        /// </summary>
        /// @param state: the initial state
        [LanvalioMethodDoc("SetInitialState", "Sets the initial state of the behaviour")]
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public void SetInitialState([LanvalioParameterDoc("state", "The state that the action will play initially")] State state)
        {
            IsOperationValid();
        
            // A null state is rejected explicitly with a NullReferenceException before any lookup.
            if (state == null)
            {
                throw new NullReferenceException();
            }

            // If the inner module is null, the call does nothing and throws nothing.
            if (m_behaviourModule != null)
            {
                // Membership is checked by name only, so any State whose Name matches a state of
                // this behaviour is accepted, and only that name is stored.
                if (GetChildState(state.Name) != null)
                {
                    m_behaviourModule.InitialState = state.Name;
                }
                else
                {
                    throw new Exception(string.Format("State named {0} must be a state of this behaviour", state.Name));
                }
            }
        }

        /// <summary>
        /// The states in this behvaiour
        /// </summary>
        /// @returns List<State>: a list of states
        [LanvalioMethodDoc("GetStates", "Gets a list of states within this behaviour")]
	    [return: LanvalioReturnValueDoc("List<State>", "A list of states for this behaviour")]        
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public List<State> GetStates()
        {
            IsOperationValid();
            var circuit = m_behaviourSubCircuit.GetSubCircuit();
            // States hang off StatePin either directly or behind a ConditionSubCircuit. For
            // example, StatePin to State A gives A, and StatePin to a condition whose OutStatePin
            // leads to State B gives B.
            var outBoundConnections = ConnectionListHelper.GetOutBoundConnectionsFor(m_behaviourModule, BehaviourModule.StatePin, circuit.Connections);
            var results = new List<State>();
            foreach (var connection in outBoundConnections)
            {
                // For a condition, only the single outbound connection on its OutStatePin is
                // followed. A condition with nothing on that pin, or with a non-state target, adds
                // nothing.
                if (connection.InputModule.Is<ConditionSubCircuit>())        
               {
                    Connection inBoundStateConnection = ConnectionListHelper.GetOutBoundConnectionFor(
                        connection.InputModule.As<ConditionSubCircuit>(), ConditionSubCircuit.OutStatePin, circuit.Connections);
                    if (inBoundStateConnection != null && inBoundStateConnection.InputModule.Is<StateSubCircuit>())
                    {
                        var stateSubCircuit = inBoundStateConnection.InputModule.As<StateSubCircuit>();
                        results.Add(new State(stateSubCircuit));
                    }
                }

                // This test is separate from the condition test above, so each connection is
                // checked against both cases.
                if (connection.InputModule.Is<StateSubCircuit>())
                {
                    results.Add(new State(connection.InputModule.As<StateSubCircuit>()));
                }
	        }

            return results;
         }

        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("States", "A dictionary of names to state")]
        public LanvalioDictionary<string, State> States
        {
            get
            {
                // A new dictionary is built on every read, so edits to it do not change the
                // behaviour. If two states share a name, the one later in GetStates order
                // overwrites the earlier one.
                LanvalioDictionary<string, State> result = new LanvalioDictionary<string, State>();
                foreach (State state in GetStates())
                {
                    result[state.Name] = state;
                }
                return result;
            }
        }

        /// <summary>
        /// Creates a new state in this behaviour
        /// </summary>
        /// @param name: The name of the state
        /// @returns State: The newly create state
        [LanvalioMethodDoc("CreateState", "Creates a new state within this behaviour")]
	    [return: LanvalioReturnValueDoc("State", "A new state")]        
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public State CreateState([LanvalioParameterDoc("name", "The name of the new state")] string name)
        {
            IsOperationValid();
            // Like CreateOutput, the new state is wired to StatePin, which is the pin GetStates
            // and GetLocomotionStates scan.
            return State.Create(m_behaviourModule, BehaviourModule.StatePin, name);
        }

        /// <summary>
        /// The locomotion states in this behvaiour
        /// </summary>
        /// @returns List<LocomotionState>: a list of locomotion states
        [LanvalioMethodDoc("GetLocomotionStates", "Gets a list of locomotion states within this behaviour")]
	    [return: LanvalioReturnValueDoc("List<LocomotionState>", "A list of locomotion states for this behaviour")]        
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public List<LocomotionState> GetLocomotionStates()
        {
            IsOperationValid();
            var circuit = m_behaviourSubCircuit.GetSubCircuit();
            // This is the same traversal as GetStates, but it collects LocomotionStateSubCircuit
            // targets, whether they are reached directly or behind a ConditionSubCircuit's
            // OutStatePin.
            var outBoundConnections = ConnectionListHelper.GetOutBoundConnectionsFor(m_behaviourModule, BehaviourModule.StatePin, circuit.Connections);
            var results = new List<LocomotionState>();
            foreach (var connection in outBoundConnections)
            {
                if (connection.InputModule.Is<ConditionSubCircuit>())
                {
                    Connection inBoundStateConnection = ConnectionListHelper.GetOutBoundConnectionFor(
                        connection.InputModule.As<ConditionSubCircuit>(), ConditionSubCircuit.OutStatePin, circuit.Connections);
                    if (inBoundStateConnection != null && inBoundStateConnection.InputModule.Is<LocomotionStateSubCircuit>())
                    {
                        var locomotionStateSubCircuit = inBoundStateConnection.InputModule.As<LocomotionStateSubCircuit>();
                        results.Add(new LocomotionState(locomotionStateSubCircuit));
                    }
                }

                if (connection.InputModule.Is<LocomotionStateSubCircuit>())
                {
                    results.Add(new LocomotionState(connection.InputModule.As<LocomotionStateSubCircuit>()));
                }
            }

            return results;
        }

        /// <summary>
        /// Creates a new locomotion state
        /// </summary>
        /// @param name: The name of the locomotion state
        /// @returns LocomotionState: The newly create locomotion state
        [LanvalioMethodDoc("CreateLocomotionState", "Creates a new locomotion state within this behaviour")]
        [return: LanvalioReturnValueDoc("LocomotionState", "A new lcoomotion state")]    
        [LanvalioAccess(LanvalioAccessType.Everyone)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@tools.example")]
        public LocomotionState CreateLocomotionState([LanvalioParameterDoc("name", "The name of the new locomotion state")] string name)
        {
            IsOperationValid();
            // Locomotion states share StatePin with ordinary states.
            return LocomotionState.Create(m_behaviourModule, BehaviourModule.StatePin, name);
        }

        protected override IList<RepertoireAttributeType> GetRepertoireAttributes()
        {
            // Returns the inner module's live list, not a copy.
            return m_behaviourModule.Attributes;
        }

        protected override RepertoireAttributeType GetRepertoireAttribute(string key)
        {
            // Linear scan by Name. The first match is returned, and null is returned when no
            // attribute has that key.
            foreach (var attribute in m_behaviourModule.Attributes)
            {
                if (attribute.Name == key)
                {
                    return attribute;
                }
            }
            return null;
        }

        protected override void AddRepertoireAttribute(RepertoireAttributeType attribute)
        {
            // Appends without checking for an existing attribute of the same name.
            m_behaviourModule.Attributes.Add(attribute);
        }

        protected override void RemoveRepertoireAttribute(RepertoireAttributeType attribute)
        {
            // Removes that attribute instance from the inner module's list.
            m_behaviourModule.Attributes.Remove(attribute);
        }
        #endregion
    }
}
