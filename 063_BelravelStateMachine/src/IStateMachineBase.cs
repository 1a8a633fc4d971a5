using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using Belravel.Atf;
using Belravel.Atf.VectorMath;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Common interface for Transitions and States, can be used to retrieve the state machine instance that
    /// a given transition or state might be in.</summary>
    public interface IStateMachineObject
    {
        /// <summary>
        /// Name</summary>
        string Name { get; set; }
        /// <summary>
        /// Annotation</summary>
        string Annotation { get; set; }
        /// <summary>
        /// Get the opacity to draw a state with. 0 corresponds to transparent, 1 means opaque.</summary>
        float Alpha { get; set; }
    }

    /// <summary>
    /// Holds information related to the display of a given state.</summary>
    [System.Flags]
    public enum StateIndicators
    {
        /// <summary>
        /// No special indication for this state</summary>
        None = 0,
        /// <summary>
        /// There's a break point at this state</summary>
        Breakpoint = 1,
        /// <summary>
        /// This state has been active</summary>
        Active = 2,
        /// <summary>
        /// This state has been exited</summary>
        Exiting = 4,
    };

    /// <summary>
    /// A state in a hierarchal state machine that can have sub state machines as children</summary>
    public interface IComplexState : IState
    {
        #region Properties

        /// <summary>
        /// Gets the references to the sub state machines within this complex state </summary>
        ReadOnlyCollection<IStateMachineReference> SubStateMachineReferences
        {
            // Instantiation walks this collection in order to create sub machine instances, so its
            // order decides the sub machine order and the first-match order in downward path
            // lookups.
            get;
        }

        /// <summary>
        /// Gets the color used to draw the complex state's shell before showing the subStateMachine</summary>
        int Color
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets the recommended bounds of the sub machines in this complex state</summary>
        Rectangle SubMachineBounds
        {
            get;
        }	
        #endregion

        /// <summary>
        /// Determines if the state machine is contained within this complex state </summary>
        /// <param name="stateMachine">State machine to test</param>
        /// <returns>True iff the state machine is contained within this complex state</returns>
        bool Contains(IStateMachine stateMachine);

        /// <summary>
        /// Checks if the given sub state machine ref is a child of this complex state</summary>
        /// <param name="subStateMachineReference">Reference to check</param>
        /// <returns>True iff the sub machine reference is a child of this complex state</returns>
        bool CanAdd(IStateMachineReference subStateMachineReference);

        /// <summary>
        /// Adds a sub state machine to this complex state (will throw an exception if !CanAdd)</summary>
        /// <param name="subStateMachineReference">Sub state machine to add</param>
        void AddSubStateMachineReference(IStateMachineReference subStateMachineReference);

        /// <summary>
        /// Removes a sub state machine from this complex state (will throw if null)</summary>
        /// <param name="subStateMachineReference">Sub state machine to remove</param>
        void RemoveSubStateMachineReference(IStateMachineReference subStateMachineReference);
    }

    /// <summary>
    /// A state that connects to other state machines</summary>
    public interface IConnectorState : IState
    {
        /// <summary>
        /// Gets the external transition that caused this state to be created</summary>
        IExternalTransition ExternalTransition { get; }
    }

    /// <summary>
    /// Interface for containers, such as complex states. They often restrict what types can be dropped
    /// on them and help the system manage their layout.</summary>
    public interface IContainer
    {
        /// <summary>
        /// Gets whether the container can 'accept' a dropped object.</summary>
        /// <param name="target">Object</param>
        /// <returns>True iff the container can 'accept' the dropped object</returns>
        bool CanAdd(object target);

        /// <summary>
        /// Inserts the given object into this container, if valid; otherwise throws an exception</summary>
        /// <param name="target">Object to add</param>
        void Add(object target);

        /// <summary>
        /// Removes the given object from this container, if valid; otherwise throws an exception</summary>
        /// <param name="target">Object to add</param>
        void Remove(object target);
    }

    /// <summary>
    /// A section of a hierarchal state machine that can contain states, transitions and sub state machines.
    /// A state machine can be a 'holder' or a regular state machine, with a start state or none at all</summary>
    public interface IStateMachine: IStateMachineObject
    {
        #region Properties

        /// <summary>
        /// Gets the start state for this state machine, or null if a 'holder' machine (i.e., has no start state)</summary>
        IStartState StartState { get; }

        /// <summary>
        /// Gets the final state for this state machine, or null if the machine doesn't have one</summary>
        [System.Obsolete("Use the FinalStates property instead.")]
        IFinalState FinalState { get; }

        /// <summary>
        /// Gets the final states for this state machine, or empty if the machine doesn't have one.
        /// When changed, the file referenced by this StateMachineReference is flagged to be saved.</summary>
        ReadOnlyCollection<IFinalState> FinalStates { get; }
        
        /// <summary>
        /// Gets the complex states belonging directly to this state machine</summary>
        ReadOnlyCollection<IComplexState> ComplexStates { get; }

        /// <summary>
        /// Gets the states belonging directly to this state machine</summary>
        ReadOnlyCollection<IState> States { get; }

        /// <summary>
        /// Gets the custom states belonging to this state machine</summary>
        ReadOnlyCollection<IState> CustomStates { get; }

        /// <summary>
        /// Gets or sets whether this state machine is the local state machine. A 'local'
        /// state machine is defined as the state machine that is currently active, in terms of
        /// the game's execution. Only one state machine may be local at any given moment.
        /// LocalAuthority is false by default.</summary>
        bool LocalAuthority { get; set; }

        /// <summary>
        /// Provides a way to uniquely identify this state machine (as the name is constant, but the node in the
        /// project tree will be changable by the user</summary>
        System.Guid Guid { get; }

        #endregion

        /// <summary>
        /// Whether the this state machine can accept the new state into it </summary>
        /// <param name="state">State to add</param>
        /// <returns>True iff this state machine can accept the new state</returns>
        bool CanAdd(IState state);

        /// <summary>
        /// Adds a new state to this state machine </summary>
        /// <param name="state">State to add</param>
        /// <returns>True iff the state was added</returns>
        bool AddState(IState state);

        /// <summary>
        /// Removes an existing state (throws if null is passed in) </summary>
        /// <param name="state">State that will be removed</param>
        /// <returns>True iff the state was removed</returns>
        bool RemoveState(IState state);

        /// <summary>
        /// Adds an existing external transition to this state machine </summary>
        /// <param name="externalTransition">External transition to add</param>
        /// <returns>True iff the transition was added</returns>
        bool AddExternalTransition(IExternalTransition externalTransition);

        /// <summary>
        /// Removes an existing external transition (throws if null is passed in) </summary>
        /// <param name="externalTransition">External transition that will be removed</param>
        void RemoveExternalTransition(IExternalTransition externalTransition);

        /// <summary>
        /// Returns the transitions from/to machines other than this one; getter denotes from or to based on listType. </summary>
        /// <param name="listType">Specifies which transitions to retrieve, from or to this state machine</param>
        /// <returns>List of transitions</returns>
        ReadOnlyCollection<IExternalTransition> GetExternalTransitions(ExternalTransitionListType listType);

        /// <summary>
        /// Returns the transitions from/to machines other than this one, with their other side
        /// at the given downward path; getter denotes from or to based on listType. </summary>
        /// <param name="absoluteMachinePath">Absolute path in the asset management system to an external
        /// state machine that this machine is allegedly connected to. Will ignore connections to the wrong machine.</param>
        /// <param name="listType">Specifies which transitions to retrieve, from or to this state machine</param>
        /// <returns>List of transitions</returns>
        ReadOnlyCollection<IExternalTransition> GetExternalTransitions(string absoluteMachinePath, ExternalTransitionListType listType);

        /// <summary>
        /// Returns the transitions from this machine that are located in child machines</summary>
        /// <returns>List of transitions</returns>
        ReadOnlyCollection<IExternalTransition> GetChildExternalTransitions();

        /// <summary>
        /// Gets the set of all script references in this machine, including any machines below</summary>
        /// <returns>Set of all script references in this machine, including any machines below</returns>
        ReadOnlyCollection<IScriptReference> GetAllScriptReferences();

        /// <summary>
        /// Gets or sets the parent state machine that contains this state machine (null in the case of top-level state machines)</summary>
        IComplexState Parent { get; set; }
    
        /// <summary>
        /// Gets or sets the the downward path to this machine</summary>
        string UniqueMachinePath { get; set; }

        /// <summary>
        /// Gets or sets the parent state machine reference to this state machine (i.e., our identity)</summary>
        IStateMachineReference ParentMachineReference { get; set; }

        /// <summary>
        /// Gets or sets the owner project</summary>
        IStmProject Project { get; set; }

        /// <summary>
        /// Gets or sets the pan needed to display the root states and substates in the editor window</summary>
        Point Pan { get; set; }

        /// <summary>
        /// Gets or sets the zoom needed to display the root states and substates in the editor window</summary>
        float Zoom { get; set; }
    }

    /// <summary>
    /// Determines how a state machine points to another
    /// </summary>
    public enum ExternalTransitionListType
    {
        /// <summary>
        /// Only transitions from other machines going into the current state machine
        /// </summary>
        FromThisMachine,
        /// <summary>
        /// Only transitions from the current machine going to other state machines
        /// </summary>
        ToThisMachine,
        /// <summary>
        /// Transitions going both ways, from and to the current machine
        /// </summary>
        Both
    }

    /// <summary>
    /// Interface defining a document or file that holds state machines
    /// </summary>
	public interface IStateMachineDocument
	{
        /// <summary>
        /// Gets the state machine in this document </summary>
        IStateMachine StateMachine { get; }

        /// <summary>
        /// Gets the state machine selection used by the editor</summary>
        Selection<IStateMachineObject> StateMachineObjectSelection { get; }

        /// <summary>
        /// Executes a logical command on the document</summary>
        /// <param name="command">Command to execute when updated</param>
        /// <param name="commandName">Name of the command</param>
        void DoLogicalCommand(System.Threading.ThreadStart command, string commandName);

        /// <summary>
        /// Traverses the project and checks to see if the document references the given machine</summary>
        /// <param name="machine">Machine to test if owned by the project</param>
        /// <returns>The document that owns the machine, or null if no documents own the machine (i.e., could be an 'orphan')</returns>
        IStateMachineDocument GetDocumentFromMachine(IStateMachine machine);
        
        /// <summary>
        /// Gets the project that owns this Document</summary>
        /// <returns>Owner project, or null if not part of a project (should never be null, given that we never open random state machines)</returns>
        IStmProject GetOwnerProject();
    }
}
