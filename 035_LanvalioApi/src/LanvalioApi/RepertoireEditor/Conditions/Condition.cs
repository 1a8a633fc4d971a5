/*
 * Manages a condition sub-circuit inside a repertoire circuit graph: it inserts the condition
 * between two modules, removes it while trying to keep the graph joined, and attaches one
 * comparison or logic module to its result module. The static Create overloads build a
 * ConditionSubCircuit DomNode, add it to the circuit, then add one connection from a source module
 * into the condition and one from the condition into a target sub-circuit. Every public method
 * starts with IsOperationValid. Each public builder then runs CheckIsConnectedInBound on the
 * result module's InPin before creating anything there. GetInput reads that same pin back.
 */
using System;
using System.Linq;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Scripting.Attributes;
using Belravel.Atf;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    [LanvalioAccess( LanvalioAccessType.Blessed )]
    [LanvalioVersion( "1.65" )]
    [LanvalioAuthor( "lanvalio_author@studio.example" )]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioClassDoc("Condition", "Define condition logic for use with behaviours, actions and states")]
    public class Condition : BaseModule
    {
        /// <summary>
        /// Error text passed to CheckIsConnectedInBound by every public builder below, so all of
        /// them share one message.
        /// </summary>
        internal static string s_conditionAlreadyExists = "Condition already exists for this module.";
        /// <summary>
        /// Kept alongside the base module so Delete can report the sub-circuit's Name when deletion
        /// is refused.
        /// </summary>
        private readonly ConditionSubCircuit m_conditionSubCircuit;
        /// <summary>
        /// Fetched once at construction; every builder attaches to this module's InPin and GetInput
        /// reads from it, so all of them work on the same result module.
        /// </summary>
        private readonly ResultModule m_resultModule;

        /// <summary>
        /// GetResultModule is called on the argument, so module must not be null.
        /// </summary>
        internal Condition ( ConditionSubCircuit module )
            : base ( module )
        {
            this.m_conditionSubCircuit = module;
            this.m_resultModule = this.m_conditionSubCircuit.GetResultModule ( );
        }

        internal static Condition Create ( Circuit circuit, string name )
        {
            // IsNullOrEmpty rejects null and "" only; a name made of spaces still passes and
            // reaches the namer.
            if ( string.IsNullOrEmpty ( name ) )
            {
                throw new Exception ( "Name value must not be empty" );
            }

            // A fresh node of the condition sub-circuit's schema type, adapted so Name, Id and
            // Synchronize can be used on it.
            var condition = new DomNode ( ConditionSubCircuit.Metadata.s_type ).As<ConditionSubCircuit> ( );
            condition.Name = name;
            // Id comes from the shared namer rather than from name directly, so Name stays as
            // given while Id may differ from it.
            condition.Id = UniqueNameHelper.Namer.Name ( name );
            circuit.Modules.Add ( condition );
            // Synchronize runs only after the node has been added to the circuit's module list.
            condition.Synchronize ( );

            return new Condition ( condition );
        }

        /// <summary>
        /// Pins pair up by suffix: outPin0 on outModule feeds inPin0 on the new condition, and
        /// outPin1 on the condition feeds inPin1 on inModule. For the action overload this gives
        /// ActionListModule.OutPin to InActionPin, then OutActionPin to ActionSubCircuit.InPin. No
        /// existing connection between outModule and inModule is removed here.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, Module outModule, ElementType.Pin outPin0, ElementType.Pin inPin0, ElementType.Pin outPin1, ElementType.Pin inPin1, Module inModule )
        {
            var condition = Create ( circuit, name );

            // Upstream link: the condition becomes the input side, fed by the caller's source
            // module.
            var connection0 = new DomNode ( Schema.connectionType.Type ).As<Connection> ( );
            connection0.OutputModule = outModule;
            connection0.OutputPin = outPin0;
            connection0.InputModule = condition.Module;
            connection0.InputPin = inPin0;
            circuit.Connections.Add ( connection0 );

            // Downstream link: the condition becomes the output side, feeding the target
            // sub-circuit.
            var connection1 = new DomNode ( Schema.connectionType.Type ).As<Connection> ( );
            connection1.OutputModule = condition.Module;
            connection1.OutputPin = outPin1;
            connection1.InputModule = inModule;
            connection1.InputPin = inPin1;
            circuit.Connections.Add ( connection1 );

            return condition;
        }

        /// <summary>
        /// Action list to action: uses the condition's action pin pair.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, ActionListModule outModule, ActionSubCircuit inModule )
        {
            return Create ( name,
                circuit,
                outModule,
                ActionListModule.OutPin,
                ConditionSubCircuit.InActionPin,
                ConditionSubCircuit.OutActionPin,
                ActionSubCircuit.InPin,
                inModule );
        }

        /// <summary>
        /// Behaviour list to behaviour: uses the condition's behaviour pin pair.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, BehaviourListModule outModule, BehaviourSubCircuit inModule )
        {
            return Create ( name,
                circuit,
                outModule,
                BehaviourListModule.OutPin,
                ConditionSubCircuit.InBehaviourPin,
                ConditionSubCircuit.OutBehaviourPin,
                BehaviourSubCircuit.InPin,
                inModule );
        }

        /// <summary>
        /// Behaviour to state: uses the condition's state pin pair, with BehaviourListModule.OutPin
        /// as the source pin.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, BehaviourModule outModule, StateSubCircuit inModule )
        {
            return Create ( name,
                circuit,
                outModule,
                BehaviourListModule.OutPin,
                ConditionSubCircuit.InStatePin,
                ConditionSubCircuit.OutStatePin,
                StateSubCircuit.InPin,
                inModule );
        }

        /// <summary>
        /// Action to state: the source pin is ActionModule.StatePin, and the condition's state pin
        /// pair is used.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, ActionModule outModule, StateSubCircuit inModule )
        {
            return Create ( name,
                circuit,
                outModule,
                ActionModule.StatePin,
                ConditionSubCircuit.InStatePin,
                ConditionSubCircuit.OutStatePin,
                StateSubCircuit.InPin,
                inModule );
        }

        /// <summary>
        /// Same pins as the behaviour-to-state overload; only the target is a locomotion state,
        /// entered through its own InPin.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, BehaviourModule outModule, LocomotionStateSubCircuit inModule )
        {
            return Create ( name,
                circuit,
                outModule,
                BehaviourListModule.OutPin,
                ConditionSubCircuit.InStatePin,
                ConditionSubCircuit.OutStatePin,
                LocomotionStateSubCircuit.InPin,
                inModule );
        }

        /// <summary>
        /// Same pins as the action-to-state overload, ending at a locomotion state's InPin.
        /// </summary>
        internal static Condition Create ( string name, Circuit circuit, ActionModule outModule, LocomotionStateSubCircuit inModule )
        {
            return Create ( name,
                circuit,
                outModule,
                ActionModule.StatePin,
                ConditionSubCircuit.InStatePin,
                ConditionSubCircuit.OutStatePin,
                LocomotionStateSubCircuit.InPin,
                inModule );
        }

        /// <summary>
        /// Removes the condition and its connections, then reconnects its single neighbours
        /// directly when that is possible.
        /// </summary>
        public override void Delete ( )
        {
            IsOperationValid ( );

            if ( !CanDelete ( ) )
            {
                throw new Exception ( string.Format ( "Module \"{0}\" is not allowed to be deleted", m_conditionSubCircuit.Name ) );
            }

            // The owning circuit is the parent of the module's DomNode; its connection list is
            // searched and edited below.
            var circuit = Module.DomNode.Parent.As<Circuit> ( );

            var inboundConnections = ConnectionListHelper.GetInBoundConnectionsFor ( Module, circuit.Connections );
            var outboundConnections = ConnectionListHelper.GetOutBoundConnectionsFor ( Module, circuit.Connections );

            // Bridging happens only with exactly one link on each side. For example, ActionList to
            // Condition to ActionSubCircuit becomes a single ActionList.OutPin to
            // ActionSubCircuit.InPin connection, built from the upstream output pin and the
            // downstream input pin.
            if ( inboundConnections.Count == 1 && outboundConnections.Count == 1 )
            {
                var outputDomNode = inboundConnections[0].OutputModule;
                var outputDomNodePin = inboundConnections[0].OutputPin;
                var inputDomNode = outboundConnections[0].InputModule;
                var inputDomNodePin = outboundConnections[0].InputPin;

                var connection = new DomNode ( Schema.connectionType.Type ).As<Connection> ( );
                connection.OutputModule = outputDomNode;
                connection.InputModule = inputDomNode;
                connection.InputPin = inputDomNodePin;
                connection.OutputPin = outputDomNodePin;

                // Both old links are removed before the bridge is added.
                inboundConnections[0].DomNode.RemoveFromParent ( );
                outboundConnections[0].DomNode.RemoveFromParent ( );
                circuit.Connections.Add ( connection );
            }
            else
            {
                // With zero links, or more than one, on either side, there is no single pair to
                // join, so every link is dropped and neighbours are left unconnected. ToList
                // builds a separate list, so removing nodes from the circuit does not disturb this
                // loop.
                var connections = inboundConnections.Concat(outboundConnections).ToList();

                foreach ( var connection in connections )
                {
                    connection.DomNode.RemoveFromParent ( );
                }
            }

            // The module itself goes last, after all of its connections have been handled.
            Module.DomNode.RemoveFromParent ( );
        }

        [LanvalioMethodDoc("CreateCompareCurrentBehaviour", "Creates a new module for comparing the current behaviour")]
        [return: LanvalioReturnValueDoc("CompareCurrentBehaviour", "A new comparison for current behaviour")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public CompareCurrentBehaviour CreateCompareCurrentBehaviour ( )
        {
            // Validation comes first, then the guard on the result pin; only when both pass is a
            // module created and wired to ResultModule.InPin.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return CompareCurrentBehaviour.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateCompareCurrentNetworkAge", "Creates a new module for comparing the current network age")]
        [return: LanvalioReturnValueDoc("CompareCurrentNetworkAge", "A new comparison for current network age")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public CompareCurrentNetworkAge CreateCompareCurrentNetworkAge ( )
        {
            // Same guard sequence as the other builders, so only one root module can be attached
            // through these methods.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return CompareCurrentNetworkAge.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateCompareNetworkAge", "Creates a new module for comparing the network age")]
        [return: LanvalioReturnValueDoc("CompareNetworkAge", "A new comparison for network age")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public CompareNetworkAge CreateCompareNetworkAge ( )
        {
            // Checks run before Create, so a refused call leaves the circuit unchanged.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return CompareNetworkAge.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateComparePreviousBehaviour", "Creates a new module for comparing the previous behaviour")]
        [return: LanvalioReturnValueDoc("ComparePreviousBehaviour", "A new comparison for the previous behaviour")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public ComparePreviousBehaviour CreateComparePreviousBehaviour ( )
        {
            // The returned wrapper is already connected to the result module's input.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return ComparePreviousBehaviour.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("ComparePreviousState", "Creates a new module for comparing the previous state")]
        [return: LanvalioReturnValueDoc("CreateComparePreviousState", "A new comparison for the previous state")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public ComparePreviousState CreateComparePreviousState ( )
        {
            // Same guard and wiring as the sibling builders; only the created module type differs.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return ComparePreviousState.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateCompareRegister", "Creates a new module for comparing register to values")]
        [return: LanvalioReturnValueDoc("CompareRegister", "A new comparison for register to values")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public CompareRegister CreateCompareRegister ( )
        {
            // The guard runs on the result module's InPin, the same pin every sibling builder
            // checks.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return CompareRegister.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateCompareStateAge", "Creates a new module for comparing state age")]
        [return: LanvalioReturnValueDoc("CompareStateAge", "A new comparison for state age")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public CompareStateAge CreateCompareStateAge ( )
        {
            // Same validate, guard, then create-and-connect order as the other builders.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return CompareStateAge.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateAnd", "Creates a new module for performing an and operation on other conditions")]
        [return: LanvalioReturnValueDoc("And", "A new and module")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public And CreateAnd ( )
        {
            // A logic module attached as the root of the condition, in the same way as a single
            // comparison.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return And.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateOr", "Creates a new module for performing an or operation on other conditions")]
        [return: LanvalioReturnValueDoc("Or", "A new or module")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public Or CreateOr ( )
        {
            // Same guard as And, so a condition cannot hold both an And and an Or at its root
            // through these methods.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return Or.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("CreateRandomValue", "Creates a new module for random values between a range or selection")]
        [return: LanvalioReturnValueDoc("RandomValue", "A new random value module")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public RandomValue CreateRandomValue ( )
        {
            // Uses the same result pin as the comparisons.
            IsOperationValid ( );
            CheckIsConnectedInBound ( m_resultModule, ResultModule.InPin, s_conditionAlreadyExists );
            return RandomValue.Create ( m_resultModule, ResultModule.InPin );
        }

        [LanvalioMethodDoc("GetInput", "Returns the input for result module")]
        [return: LanvalioReturnValueDoc("object", "The conditional input to the result module")]
        [LanvalioAuthor("lanvalio_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Blessed)]
        [LanvalioVersion("1.70")]
        public object GetInput ( )
        {
            IsOperationValid ( );

            // A result module whose parent is not a circuit yields null from As, and the method
            // then returns null.
            var circuit = m_resultModule.DomNode.Parent.As<Circuit> ( );
            if ( circuit != null )
            {
                // Looks only at the result module's InPin, the pin every builder above connects
                // to.
                var module = ConnectionListHelper.GetInBoundConnectionFor ( m_resultModule,
                    ResultModule.InPin,
                    circuit.Connections );
                if ( module != null )
                {
                    // The source module of that connection is adapted to its condition wrapper;
                    // the return type is object because it can be any of the module kinds created
                    // above.
                    return BaseCondition.Adapt ( module.OutputModule );
                }
            }

            // Reached both when there is no circuit and when nothing feeds the result pin.
            return null;
        }
    }
}
