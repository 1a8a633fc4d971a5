using System.Collections.ObjectModel;
using System.Drawing;
using Belravel.Atf;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Base interface for all types of states.
    /// States are the nodes in a hierarchical state machine. They can connect to each other
    /// via transitions. A state can also contain sub state machines; this makes it a 'complex'
    /// state, as opposed to a regular, simple 'concrete' state.</summary>
	public interface IState : IStateMachineObject
	{
		#region Properties

        /// <summary>
        /// Gets or sets the top left position of the state</summary>
        Point TopLeft { get; set; }

		/// <summary>
		/// Gets the default size of the state</summary>
		Size DefaultStateSize { get; }

		/// <summary>
		/// Gets or sets the size of the state</summary>
		Size Size { get; set; }

        #endregion

		/// <summary>
		/// Gets the indicators (e.g. active, breakpoint) for a particular instance of this state</summary>
		/// <param name="statePath">Exact path of the state</param>
		/// <returns>Indicators for the state instance</returns>
		StateIndicators GetIndicators(string statePath);

		/// <summary>
		/// Sets the indicators (e.g. active, breakpoint) for a particular instance of this state</summary>
		/// <param name="statePath">Exact path of the state</param>
		/// <param name="indicators">Indicators for the state instance</param>
		void SetIndicators(string statePath, StateIndicators indicators);
		
		/// <summary>
		/// Gets the state machine that this state belongs to</summary>
		IStateMachine Parent { get; }

        /// <summary>
        /// Checks if the given transition can be added to this state</summary>
        /// <param name="transition">Transition to validate against this state</param>
        /// <returns>True iff the given transition can be added to this state</returns>
        bool CanAdd(ITransition transition);

        /// <summary>
        /// Checks if this state can receive the given transition</summary>
        /// <param name="transition">Transition to validate against this state</param>
        /// <returns>True iff this state can receive the given transition</returns>
        bool CanReceive(ITransition transition);

        /// <summary>
        /// Adds the transition to this state Outgoing transitions (can throw if !CanAdd)</summary>
        /// <param name="transition">Transition to add</param>
		void AddTransition(ITransition transition);

        /// <summary>
        /// Removes the transition from this state Outgoing transitions (invalid to remove null)</summary>
        /// <param name="transition">Transition to remove</param>
		void RemoveTransition(ITransition transition);

        /// <summary>
        /// Gets the transitions that belong to this state (will omit transitions that are not 'from' transitions)</summary>
		ReadOnlyCollection<ITransition> OutgoingTransitions { get; }
	}
}
