using System;
using System.Collections.Generic;
using Belravel.Atf;

namespace Belravel.StateMachine
{
    /// <summary>
    /// The data associated with a project of StateMachine state machines</summary>
    public interface IStmProject
    {
        /// <summary>
        /// Gets the guid associated with this project</summary>
        Guid Guid { get; }

        /// <summary>
        /// Gets the timestamp </summary>
        uint Timestamp { get; }

        /// <summary>
        /// Gets or sets the name of the project</summary>
        String Name { get; set; }

        /// <summary>
        /// Gets the absolute path on the local machine that this project was read from</summary>
        String AbsolutePath { get; }

        /// <summary>
        /// Gets or sets the master StateMachine which refers to all of the StateMachines used by this project.  External projects
        /// may import or pull states from these state machines.</summary>
        IStateMachineReference MasterStateMachineReference { get; set; }

        /// <summary>
        /// Gets a cached path to reference map from the master state machine </summary>
        /// <returns>A list of the paths in the master state machine ref</returns>
        IList<String> GetStateMachineReferencePaths();

        /// <summary>
        /// Gets the state machine reference pointing to the state machine stored at the specified path using a path to reference map </summary>
        /// <param name="machinePath">Path to the state machine in the project</param>
        /// <returns>The StateMachine reference pointing to the state machine at the specified path</returns>
        IStateMachineReference GetReferenceFromPath(String machinePath);

        /// <summary>
        /// Inserts the state machine at a certain path into the project registry.  Used when new StateMachineReference nodes
        /// are created during editing so that their state machines can be found by other views.</summary>
        /// <param name="machinePath">Path to the state machine in the project</param>
        /// <param name="reference">IStateMachineReference that points to the state machine</param>
        /// <returns>False iff the reference is already registered in the project</returns>
        bool AddMachinePath(String machinePath, IStateMachineReference reference);

        /// <summary>
        /// Removes the state machine at a certain path into the project registry.  Used when StateMachineReference nodes
        /// are removed during state machine editing</summary>
        /// <param name="machinePath">Path to the state machine in the project</param>
        void RemoveMachinePath(String machinePath);

        /// <summary>
        /// Finds the state with the path specified, if it exists, using a cached path to node node map</summary>
        /// <param name="statePath">Path of the state to find</param>
        /// <returns>The State if it exists in this project, null if it does not</returns>
        IState GetStateFromPath(String statePath);

        /// <summary>
        /// Gets a list of the external transitions of the state machine at the absolute path given</summary>
        /// <param name="absoluteMachinePath">Absolute path to the state machine</param>
        /// <param name="listType">Specifies which list of transitions to get (inbound, out bound, or both)</param>
        /// <param name="validateSrcDestState">True to check that the src/dst machine path connects to the correct machine</param>
        /// <returns>A list of the external transitions</returns>
        List<IExternalTransition> GetExternalTransitions(String absoluteMachinePath, ExternalTransitionListType listType, bool validateSrcDestState);

        /// <summary>
        /// Refreshs the cache of the absolute path of the state machine reference at the absolute path given</summary>
        /// <param name="absoluteMachinePath">Absolute path of the parent machine</param>
        void RefreshAllReferencesInPath(String absoluteMachinePath);

        /// <summary>
        /// Rebuilds the path to reference (machine) mapping of the project's master state machine </summary>
        void RebuildPathToReferenceMap();

        /// <summary>
        /// Gets all the state machines in this project in level order (breadth-first)</summary>
        /// <returns>Array of all state machines in the project</returns>
        IStateMachine[] GetAllStateMachines();

        /// <summary>
        /// Gets all the script references in this project in state machine order (breadth-first)</summary>
        /// <returns>Array of all script references in the project</returns>
        IList<IScriptReference> GetScriptReferences();
		
        /// <summary>
		/// Gets all the properties in the project (for all properties; able to return project and local scope)</summary>
		/// <returns>Array of all property table owners in the project</returns>
		IProperty[] GetAllProperties();

        /// <summary>
        /// Gets or sets whether the project is (meant to be) migrating; this is used by all transition we invoke.
        /// The transitions will receive events about their connected states' rename events, but will suppress them, instead going into
        /// a mode where they let the migration service do all the transition-state matching.</summary>
        bool IsMigrating { get; set; }
    }
}
