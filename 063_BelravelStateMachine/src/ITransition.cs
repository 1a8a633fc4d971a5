using System;
using System.Drawing;
using Belravel.Atf;
using Belravel.Atf.VectorMath;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Holds information related to the display of a given transition.</summary>
    [System.Flags]
    public enum TransitionIndicators
    {
        /// <summary>
        /// No special indication for this state</summary>
        None = 0,
        /// <summary>
        /// This state has been active</summary>
        JustTaken = 1,
    };

    /// <summary>
    /// Holds information related to the display of a given transition.</summary>
    public enum TransitionHistory
    {
        /// <summary>
        /// The order of these members fixes their numeric values; None is the default, 0.
        /// </summary>
        None,
        Shallow,
        Deep,
    };

    /// <summary>
    /// Defines that all transitions must have</summary>
	public interface ITransition : IStateMachineObject
	{
	    #region Properties

	    /// <summary>
	    /// Gets or sets the 'from' state that this transition is connected to</summary>
	    IState FromState { get; set; }

	    /// <summary>
	    /// Gets or sets the 'to' state that this transition is connected to</summary>
	    IState ToState { get; set; }

	    /// <summary>
	    /// Gets or sets the screen position on the from state that this transition is connected to</summary>
	    Point FromPosition { get; set; }
	    
        /// <summary>
	    /// Gets or sets the screen position on the to state that this transition is connected to</summary>
	    Point ToPosition { get; set; }

	    /// <summary>
	    /// Gets or sets the guard used for this transition</summary>
	    string Guard { get; set; }

	    /// <summary>
	    /// Gets or sets the position for the guard text along the transition's Bezier curve</summary>
	    float GuardTextPosition { get; set; }

	    /// <summary>
	    /// Gets or sets the on take action used for this transition</summary>
	    string OnTake { get; set; }

        #endregion

	    /// <summary>
	    /// Gets the indicators (e.g. just taken) for a particular instance of this transition</summary>
	    /// <param name="fromStatePath">Exact path of the from state</param>
	    /// <returns>Indicators for the transition instance</returns>
	    TransitionIndicators GetIndicators(string fromStatePath);

	    /// <summary>
	    /// Sets the indicators (e.g. just taken) for a particular instance of this transition</summary>
	    /// <param name="fromStatePath">Exact path of the from state</param>
	    /// <param name="indicators">Indicators for the transition instance</param>
	    void SetIndicators(string fromStatePath, TransitionIndicators indicators);

	    /// <summary>
	    /// Gets or sets the history mode of the transition</summary>
	    TransitionHistory History { get; set; }

        /// <summary>
        /// Gets or sets whether this transition is an event transition</summary>
        bool Event { get; set; }

	    /// <summary>
	    /// Gets or sets the drag point of this transition.</summary>
	    Point DragPoint { get; set; }
	}

    /// <summary>
    /// Provides methods to create new instances of the well-known transition types</summary>
    public interface ITransitionCreator
    {
        /// <summary>
        /// Creates a new internal transition</summary>
        /// <returns>New internal transition</returns>
        IInternalTransition CreateInternalTransition();

        /// <summary>
        /// Creates an internal transition</summary>
        /// <param name="fromState">From state</param>
        /// <param name="fromPosition">From position</param>
        /// <param name="toState">To state</param>
        /// <param name="toPosition">To position</param>
        /// <returns>New transition</returns>
        IInternalTransition CreateInternalTransition(IState fromState, Point fromPosition, IState toState, Point toPosition);

        /// <summary>
        /// Creates a test transition that doesn't actually get included in the document</summary>
        /// <param name="fromState">From state</param>
        /// <param name="fromPosition">From position</param>
        /// <param name="toState">To state</param>
        /// <param name="toPosition">To position</param>
        /// <returns>New test transition</returns>
        IInternalTransition CreateTestTransition(IState fromState, Point fromPosition, IState toState, Point toPosition);

        /// <summary>
        /// Creates a new transition that connects to an end point (useful for dragging)</summary>
        /// <returns>New 'empty' transition</returns>
        IEmptyTransition CreateEmptyTransition();

        /// <summary>
        /// Gets or sets whether transition guards represent events by default</summary>
        bool GuardsAreEventsByDefault { get; set; }
    }
}
