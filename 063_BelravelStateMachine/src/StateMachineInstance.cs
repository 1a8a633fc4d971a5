/*
 * Holds a state machine's parent state, start state, reference and list of states, with no
 * behavior.
 */
using System.Collections.Generic;

namespace Belravel.StateMachine
{
	public class StateMachineInstance : StateMachineObjectInstance
	{
		public StateInstance Parent = null;
		public StateInstance StartState = null;
		public IStateMachineReference StateMachineRef = null;
		/// <summary>
		/// Starts as an empty list, so states can be added without a null check.
		/// </summary>
		public List<StateInstance> States = new List<StateInstance>();

	}
}
