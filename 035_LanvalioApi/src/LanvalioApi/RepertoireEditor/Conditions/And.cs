/*
 * And wraps an AndModule so scripts can build condition trees. Create adds a new And module to the
 * consumer's circuit and connects the And's OutPin into the consumer's pin. Conditions therefore
 * feed forward into whatever uses them, the reverse of how blend nodes are wired. GetInputs walks
 * the connections arriving on the And's InPin and adapts each source module into a condition
 * wrapper. Every Create method hangs a new condition on that same InPin, so calls can be nested,
 * for example an And feeding an Or that is fed by a CompareRegister.
 */
using System.Collections.Generic;

using LanvalioApi.Core.Collections;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    /// <summary>
    /// Script-facing wrapper for one AndModule. Its inputs are every condition connected into its
    /// single InPin.
    /// </summary>
    [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
    [Home.Scripting.Attributes.LanvalioExample("Resources/Examples/condition_example.py")]
    [Home.Scripting.Attributes.LanvalioVersion("1.70")]
    [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
    [Home.Scripting.Attributes.LanvalioClassDoc("And", "Performs an and operation on inputs")]
    [Home.Scripting.Attributes.LANVALIOLibrary("Repertoire")]
    public class And : BaseCondition
    {
        #region Fields

        /// <summary>
        /// The wrapped module. GetInputs reads its DOM parent, and every Create method uses it as
        /// the consumer the new condition is wired into.
        /// </summary>
        private readonly Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule m_module;

        #endregion

        #region Constructor

        /// <summary>
        /// Internal constructor of and
        /// </summary>
        /// <param name="module">Module this object will be based off of</param>
        internal And(Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule module)
            : base(module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.Metadata.s_outPin)
        {
            // The base class receives the And module's output pin from metadata, alongside the
            // module.
            m_module = module;
        }

        #endregion

        #region Helper Function

        /// <summary>
        /// Takes no name. Every And made here gets the display name "And", and only the
        /// namer-generated Id tells them apart.
        /// </summary>
        internal static And Create(Home.Editors.RepertoireEditor.Module module, Home.Editors.RepertoireEditor.ElementType.Pin pin)
        {
            // The new module is placed in the consumer's circuit, so the consumer must have a
            // Circuit parent.
            Home.Editors.RepertoireEditor.Circuit circuit = module.DomNode.Parent.As<Home.Editors.RepertoireEditor.Circuit>();

            Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule andModule = new Belravel.Atf.Dom.DomNode(Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.Metadata.s_type).As<Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule>();
            andModule.Name = "And";
            andModule.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name("And");

            circuit.Modules.Add(andModule);

            // The connection runs from the And's OutPin into the consumer's pin. This is the
            // direction GetInputs expects when it reads a parent And's inbound connections.
            Home.Editors.RepertoireEditor.Connection andNodeConnection = new Belravel.Atf.Dom.DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Home.Editors.RepertoireEditor.Connection>();
            andNodeConnection.OutputModule = andModule;
            andNodeConnection.OutputPin = Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.OutPin;
            andNodeConnection.InputModule = module;
            andNodeConnection.InputPin = pin;

            // The module is added to the circuit before its connection, so the connection refers
            // to a module that is already there.
            circuit.Connections.Add(andNodeConnection);

            // Synchronize runs after both the module and its connection are in the circuit.
            andModule.Synchronize();

            return new And(andModule);
        }

        /// <summary>
        /// Returns a list of inputs to this and
        /// </summary>
        /// <returns>List of condition inputs to this and</returns>
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetInputs", "Returns a list of inputs to this and")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("List<object>", "The list of condition inputs to this and")]
        public List<object> GetInputs()
        {
            // The list is empty when the module has no circuit parent or nothing is connected to
            // InPin.
            List<object> results = new List<object>();

            Home.Editors.RepertoireEditor.Circuit parent = m_module.DomNode.Parent.As<Home.Editors.RepertoireEditor.Circuit>();

            // The null check handles a module whose parent is missing or cannot be adapted to a
            // Circuit.
            if (parent != null)
            {
                // All inbound connections on InPin are gathered, because several conditions can
                // share that one pin.
                IList<Home.Editors.RepertoireEditor.Connection> connections = Home.Editors.RepertoireEditor.Helpers.ConnectionListHelper.GetInBoundConnectionsFor(m_module,
                Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin, parent.Connections);

                foreach (Home.Editors.RepertoireEditor.Connection connection in connections)
                {
                    // Adapt maps each source module to its condition wrapper. Sources it returns
                    // null for are skipped, so the result can be shorter than the connection list.
                    BaseCondition condition = BaseCondition.Adapt(connection.OutputModule);
                    if (condition != null)
                    {
                        results.Add(condition);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Create a compare current behaviour module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateCompareCurrentBehaviour", "Creates a new module for comparing the current behaviour")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("CompareCurrentBehaviour", "A new comparison for current behaviour")]
        public CompareCurrentBehaviour CreateCompareCurrentBehaviour()
        {
            // Each Create method here connects the new condition into this And's InPin. Repeated
            // calls add more inputs rather than replacing an existing one.
            return CompareCurrentBehaviour.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a compare current network age module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateCompareCurrentNetworkAge", "Creates a new module for comparing the current network age")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("CompareCurrentNetworkAge", "A new comparison for current network age")]
        public CompareCurrentNetworkAge CreateCompareCurrentNetworkAge()
        {
            // Wires a new network-age comparison into InPin, alongside any inputs already there.
            return CompareCurrentNetworkAge.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a compare network age module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateCompareNetworkAge", "Creates a new module for comparing the network age")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("CompareNetworkAge", "A new comparison for network age")]
        public CompareNetworkAge CreateCompareNetworkAge()
        {
            // Wires a new network-age comparison into InPin. GetInputs will list it once
            // BaseCondition.Adapt maps its module.
            return CompareNetworkAge.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a compare previous behaviour module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateComparePreviousBehaviour", "Creates a new module for comparing the previous behaviour")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("ComparePreviousBehaviour", "A new comparison for the previous behaviour")]
        public ComparePreviousBehaviour CreateComparePreviousBehaviour()
        {
            // Wires a new previous-behaviour comparison into this And's InPin.
            return ComparePreviousBehaviour.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a compare previous state module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioMethodDoc("ComparePreviousState", "Creates a new module for comparing the previous state")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("CreateComparePreviousState", "A new comparison for the previous state")]
        public ComparePreviousState CreateComparePreviousState()
        {
            // Wires a new previous-state comparison into this And's InPin.
            return ComparePreviousState.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a compare register module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateCompareRegister", "Creates a new module for comparing register to values")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("CompareRegister", "A new comparison for register to values")]
        public CompareRegister CreateCompareRegister()
        {
            // Wires a new register comparison into this And's InPin.
            return CompareRegister.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a compare state age module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateCompareStateAge", "Creates a new module for comparing state age")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("CompareStateAge", "A new comparison for state age")]
        public CompareStateAge CreateCompareStateAge()
        {
            // Wires a new state-age comparison into this And's InPin.
            return CompareStateAge.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create an and module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateAnd", "Creates a new module for performing an and operation on other conditions")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("And", "A new and module")]
        public And CreateAnd()
        {
            // Calls this class's own static Create, so the new And becomes an input of this one
            // and the nesting can go to any depth.
            return Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create an or module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateOr", "Creates a new module for performing an or operation on other conditions")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("Or", "A new or module")]
        public Or CreateOr()
        {
            // Delegates to Or.Create with the same consumer and pin, so an Or can sit under this
            // And.
            return Or.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }

        /// <summary>
        /// Create a random value module as input to this and
        /// </summary>
        /// <returns>An instance of the module created</returns>
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateRandomValue", "Creates a new module for random values between a range or selection")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("RandomValue", "A new random value module")]
        public RandomValue CreateRandomValue()
        {
            // Wires a random value module into InPin like the comparisons, so GetInputs reports it
            // only if BaseCondition.Adapt maps it.
            return RandomValue.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.AndModule.InPin);
        }


        #endregion
    }
}
