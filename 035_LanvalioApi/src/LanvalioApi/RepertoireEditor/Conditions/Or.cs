/*
 * Wraps an Or module in a repertoire circuit for scripting and lets callers grow a condition tree
 * under it. Create adds a new Or node to the parent's circuit and records a connection from the
 * new node's output pin to a given pin of the parent. The Create* methods hand this Or's module
 * and its input pin to the factories of other condition kinds, so those factories receive this Or
 * as the attachment point. GetInputs follows the same links back: it reads the connections
 * entering the input pin and wraps the module on each one's far side. Every member works through
 * the single wrapped module held in m_module.
 */
using System;
using System.Collections.Generic;
using LanvalioApi;
using Home.Editors.RepertoireEditor;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    /// <summary>
    /// Scripting condition whose inputs are the modules connected to its input pin; the wrapper
    /// keeps no state beyond the module it wraps.
    /// </summary>
    [LANVALIOLibrary("Repertoire")]
    [LanvalioClassDoc("Or", "Performs an or operation on inputs")]
    [LanvalioExample("Resources/Examples/condition_example.py")]
    [LanvalioVersion("1.70")]
    [LanvalioAuthor("api.team@studio.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class Or : BaseCondition
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="module">The DOM node to use for this wrapper</param>
        internal Or(OrModule module) : base(module, OrModule.Metadata.s_outPin)
        {
            // Kept as the typed OrModule so the methods below can reach the module's DOM parent
            // and pass it to factories without casting.
            m_module = module;
        }

        /// <summary>
        /// Builds a new Or inside the circuit that owns module and wires its output into the given
        /// pin of module, so the new Or feeds that module. For example, CreateOr on an existing Or
        /// passes that Or's module and OrModule.InPin, which makes the new Or one of its inputs.
        /// </summary>
        internal static Or Create(Module module, ElementType.Pin pin)
        {
            // The new module joins the same circuit as module, found by reading the parent DOM
            // node of module as a Circuit.
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            OrModule newOr = new DomNode(OrModule.Metadata.s_type).As<OrModule>();
            newOr.Name = "Or";
            // Name keeps the plain literal, while Id is whatever the shared namer returns for it.
            newOr.Id = UniqueNameHelper.Namer.Name("Or");
            circuit.Modules.Add(newOr);

            // In this connection the Output side is the new Or with its OutPin, and the Input side
            // is the existing module and pin. GetInputs depends on this direction, because it
            // reads OutputModule of inbound connections as the child.
            Connection connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;
            connection.OutputModule = newOr;
            connection.OutputPin = OrModule.OutPin;

            circuit.Connections.Add(connection);

            // Synchronize runs only after both the module and its connection have been added to
            // the circuit.
            newOr.Synchronize();

            // Returns a fresh wrapper; the DOM node, not the wrapper, holds the state, so several
            // wrappers over one module see the same data.
            return new Or(newOr);
        }

        /// <summary>
        /// Collects the conditions attached to this Or from the connections the helper reports as
        /// inbound on OrModule.InPin within the owning circuit, adapting the module on each
        /// connection's output side. Modules that Adapt turns into null are left out. When the
        /// module has no Circuit parent, the result is an empty list rather than null.
        /// </summary>
        [LanvalioMethodDoc("GetInputs", "")]
        [return: LanvalioReturnValueDoc("List<object>", "")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public List<object> GetInputs()
        {
            List<object> inputs = new List<object>();

            Circuit circuit = m_module.DomNode.Parent.As<Circuit>();

            if (circuit != null)
            {
                IList<Connection> connections = ConnectionListHelper.GetInBoundConnectionsFor(m_module, OrModule.InPin, circuit.Connections);

                foreach (Connection connection in connections)
                {
                    BaseCondition condition = Adapt(connection.OutputModule);

                    if (condition != null)
                    {
                        inputs.Add(condition);
                    }
                }
            }

            return inputs;
        }

        [LanvalioMethodDoc("CreateCompareCurrentBehaviour", "Creates a new module for comparing the current behaviour")]
        [return: LanvalioReturnValueDoc("CompareCurrentBehaviour", "A new comparison for current behaviour")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public CompareCurrentBehaviour CreateCompareCurrentBehaviour()
        {
            // Each Create method below follows this pattern: the factory gets this Or's module,
            // with OrModule.InPin as the pin to attach to.
            return CompareCurrentBehaviour.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateCompareCurrentNetworkAge", "Creates a new module for comparing the current network age")]
        [return: LanvalioReturnValueDoc("CompareCurrentNetworkAge", "A new comparison for current network age")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public CompareCurrentNetworkAge CreateCompareCurrentNetworkAge()
        {
            return CompareCurrentNetworkAge.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateCompareNetworkAge", "Creates a new module for comparing the network age")]
        [return: LanvalioReturnValueDoc("CompareNetworkAge", "A new comparison for network age")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public CompareNetworkAge CreateCompareNetworkAge()
        {
            return CompareNetworkAge.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateComparePreviousBehaviour", "Creates a new module for comparing the previous behaviour")]
        [return: LanvalioReturnValueDoc("ComparePreviousBehaviour", "A new comparison for the previous behaviour")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public ComparePreviousBehaviour CreateComparePreviousBehaviour()
        {
            return ComparePreviousBehaviour.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("ComparePreviousState", "Creates a new module for comparing the previous state")]
        [return: LanvalioReturnValueDoc("CreateComparePreviousState", "A new comparison for the previous state")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public ComparePreviousState CreateComparePreviousState()
        {
            return ComparePreviousState.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateCompareRegister", "Creates a new module for comparing register to values")]
        [return: LanvalioReturnValueDoc("CompareRegister", "A new comparison for register to values")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public CompareRegister CreateCompareRegister()
        {
            return CompareRegister.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateCompareStateAge", "Creates a new module for comparing state age")]
        [return: LanvalioReturnValueDoc("CompareStateAge", "A new comparison for state age")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public CompareStateAge CreateCompareStateAge()
        {
            return CompareStateAge.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateAnd", "Creates a new module for performing an and operation on other conditions")]
        [return: LanvalioReturnValueDoc("And", "A new and module")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public And CreateAnd()
        {
            return And.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateOr", "Creates a new module for performing an or operation on other conditions")]
        [return: LanvalioReturnValueDoc("Or", "A new or module")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public Or CreateOr()
        {
            // Uses Create above, so the nested Or's output is connected to this Or's InPin and
            // shows up in GetInputs if Adapt recognises it.
            return Or.Create(m_module, OrModule.InPin);
        }

        [LanvalioMethodDoc("CreateRandomValue", "Creates a new module for random values between a range or selection")]
        [return: LanvalioReturnValueDoc("RandomValue", "A new random value module")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public RandomValue CreateRandomValue()
        {
            return RandomValue.Create(m_module, OrModule.InPin);
        }

        /// <summary>
        /// The wrapped Or module; it is set once in the constructor and read by every method.
        /// </summary>
        private OrModule m_module;
    }
}
