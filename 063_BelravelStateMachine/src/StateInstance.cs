/*
 * Instance-side node for a state, linking its definition, parent machine, nested sub-machines and
 * transitions, in lists that start empty.
 */
using System.Collections.Generic;
namespace Belravel.StateMachine
{
	public class StateInstance : StateMachineObjectInstance
	{
		public IState StateRef;
		public List<StateMachineInstance> SubMachines = new List<StateMachineInstance>();
		public List<TransitionInstance> Transitions = new List<TransitionInstance>();
		public StateMachineInstance Parent;
	}
}
