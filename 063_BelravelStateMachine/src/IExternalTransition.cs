using System.Drawing;

namespace Belravel.StateMachine
{
    /// <summary>
    /// A transition that connects states located in different state machines</summary>
    public interface IExternalTransition : ITransition
    {
        /// <summary>
        /// Gets or sets the connector state on the source side</summary>
        IConnectorState SourceConnector { get; set; }

        /// <summary>
        /// Gets or sets the downward path to the source state</summary>
        string SourceDownwardPath { get; set; }

        /// <summary>
        /// Gets or sets the position of the source connector</summary>
        Point SourceConnectorPosition { get; set; }

        /// <summary>
        /// Gets or sets the connector state on the destination side</summary>
        IConnectorState DestinationConnector { get; set; }

        /// <summary>
        /// Gets or sets the downward path to the destination state</summary>
        string DestinationDownwardPath { get; set; }

        /// <summary>
        /// Gets or sets the position of the destination connector</summary>
        Point DestinationConnectorPosition { get; set; }

        /// <summary>
        /// Gets or sets the position for the guard text on the destination side</summary>
        float DestinationGuardTextPosition { get; set; }

        /// <summary>
        /// Gets the state machine that owns this transition</summary>
        IStateMachine ParentMachine { get; }
    }
}
