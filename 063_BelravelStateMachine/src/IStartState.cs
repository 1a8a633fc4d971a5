namespace Belravel.StateMachine
{
    /// <summary>
    /// The start pseudo-state of a machine; its first outgoing transition picks the state entered first.
    /// </summary>
    public interface IStartState : IState
    {
    }
}
