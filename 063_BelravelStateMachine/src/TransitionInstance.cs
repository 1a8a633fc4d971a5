/*
 * Instance of a transition, linking its definition to source and target state instances.
 */
namespace Belravel.StateMachine
{
	public class TransitionInstance : StateMachineObjectInstance
	{
		public ITransition TransitionRef;
		public StateInstance FromState;
		public StateInstance ToState;
	}
}
