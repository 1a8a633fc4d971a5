namespace Belravel.StateMachine
{
    /// <summary>
    /// A transition with no end states yet, made before it is wired.
    /// </summary>
    public interface IEmptyTransition : ITransition
    {
    }
}
