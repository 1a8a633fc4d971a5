namespace Belravel.StateMachine
{
    /// <summary>
    /// A final state of a machine.
    /// </summary>
    public interface IFinalState : IState
    {
    }
}
