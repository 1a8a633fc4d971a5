namespace Belravel.StateMachine
{
    /// <summary>
    /// A transition between two states of the same machine.
    /// </summary>
    public interface IInternalTransition : ITransition
    {
    }
}
