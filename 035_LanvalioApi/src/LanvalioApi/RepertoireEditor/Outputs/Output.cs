/*
 * Wraps an output sub-circuit of a repertoire so scripts can list and create the action nodes
 * attached to its entry and exit pins. Create adds a new OutputSubCircuit to the circuit that
 * holds a given module and connects that module's pin to the sub-circuit's InputPin. The
 * constructor caches the sub-circuit's inner OutputModule as m_root. Each Create* method maps an
 * OutputType to OnEntryPin or OnExitPin on m_root and passes both to the matching wrapper's static
 * Create. GetOutputs follows m_root's outbound connections from that pin within the sub-circuit
 * and wraps each target according to its module type.
 */
using System;
using Belravel.Atf.Dom;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;

namespace LanvalioApi.RepertoireEditor.Outputs
{
    [LanvalioAccess(LanvalioAccessType.Internal)]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("author_b@mail.example")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioExample("Resources/Examples/output_example.py")]
    [LanvalioClassDoc("Output", "Outputs are a way of defining behaviour before or after an action/behaviour/state is triggered")]
    public class Output : BaseModule
    {
        /// <summary>
        /// m_root is read once here and reused by every later GetOutputs and Create* call.
        /// </summary>
        internal Output(OutputSubCircuit module)
            : base(module)
        {
            m_module = module;
            m_root = m_module.GetOutputModule();
        }

        internal static Output Create(Module module, Pin pin, string name)
        {
            // A null or empty name is rejected before any node or connection is created, so a
            // failed call leaves the circuit unchanged.
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            // The new sub-circuit is placed in the DOM parent of the source module, the same
            // circuit that the connection below is added to.
            var repertoire = module.DomNode.Parent.As<Circuit>();

            var outputModule = new DomNode(OutputSubCircuit.Metadata.s_type).As<OutputSubCircuit>();
            outputModule.Name = name;
            // Unlike ClearRegister, the caller's name is used both as the display name and as the
            // base for the generated Id.
            outputModule.Id = UniqueNameHelper.Namer.Name(name);

            repertoire.Modules.Add(outputModule);

            var connection = new DomNode(connectionType.Type).As<Connection>();
            connection.OutputModule = module;
            connection.OutputPin = pin;
            connection.InputModule = outputModule;
            // The source pin drives the sub-circuit's InputPin; the sub-circuit's own entry and
            // exit pins are reached through m_root, not through this connection.
            connection.InputPin = OutputSubCircuit.InputPin;

            repertoire.Connections.Add(connection);

            outputModule.Synchronize();

            return new Output(outputModule);
        }

        [LanvalioMethodDoc("GetOutputs", "Get the input types to this module")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("List<BaseOutput>", "A list of output nodes that are connected to the specified output type")]
        public System.Collections.Generic.List<BaseOutput> GetOutputs([LanvalioParameterDoc("type", "The type of output either on entry or on exit")] OutputType type)
        {
            // A new list is built on every call, so callers can change it freely; it is empty when
            // the pin has no connections.
            System.Collections.Generic.List<BaseOutput> outputs = new System.Collections.Generic.List<BaseOutput>();
            var subcircuit = m_module.GetSubCircuit();

            // The enum values are compared as integers, and any value other than OnEntry selects
            // OnExitPin. For example, OnEntry gives OnEntryPin, and every other value gives
            // OnExitPin.
            Pin pin = ((int) type == (int) OutputType.OnEntry) ? OutputModule.OnEntryPin : OutputModule.OnExitPin;

            // Connections are searched in the sub-circuit's connection list rather than in the
            // outer circuit's list.
            System.Collections.Generic.IList<Connection> connections = m_root.GetOutBoundConnectionsFor(pin, subcircuit.Connections);

            foreach (Connection c in connections)
            {
                // Null connections and connections without a target module are skipped.
                if (c != null && c.InputModule != null)
                {
                    // The five checks are separate ifs rather than else-ifs, so a target matching
                    // more than one type is wrapped once per match, and a target matching none of
                    // them is left out of the list.
                    if (c.InputModule.Is<ClearRegisterModule>())
                    {
                        var clearRegisterModule = c.InputModule.As<ClearRegisterModule>();

                        // The wrapper is built on the existing node, so nothing is added to the
                        // circuit here.
                        outputs.Add(new ClearRegister(clearRegisterModule));
                    }

                    if (c.InputModule.Is<SetNextBehaviourModule>())
                    {
                        var setNextBehaviourModule = c.InputModule.As<SetNextBehaviourModule>();

                        outputs.Add(new SetNextBehaviour(setNextBehaviourModule));
                    }

                    if (c.InputModule.Is<SetRegisterModule>())
                    {
                        var setRegisterModule = c.InputModule.As<SetRegisterModule>();

                        outputs.Add(new SetRegister(setRegisterModule));
                    }

                    if (c.InputModule.Is<SpawnActionModule>())
                    {
                        var spawnActionModule = c.InputModule.As<SpawnActionModule>();

                        outputs.Add(new SpawnAction(spawnActionModule));
                    }

                    if (c.InputModule.Is<TriggerEventModule>())
                    {
                        var triggerEventModule = c.InputModule.As<TriggerEventModule>();

                        outputs.Add(new TriggerEvent(triggerEventModule));
                    }
                }
            }

            return outputs;
        }

        [LanvalioMethodDoc("CreateClearRegister", "Creates a new module for clearing a register")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("CreateClearRegister", "A new clear register module")]
        public ClearRegister CreateClearRegister([LanvalioParameterDoc("type", "The type of output either on entry or on exit")] OutputType type)
        {
            // The new node is connected from m_root and added to m_root's parent circuit, using
            // the same type-to-pin mapping that GetOutputs reads.
            Pin pin = (int)type == (int)OutputType.OnEntry ? OutputModule.OnEntryPin : OutputModule.OnExitPin;
            return ClearRegister.Create(m_root, pin);
        }

        [LanvalioMethodDoc("CreateSetNextBehaviour", "Creates a new module for setting the next behaviour")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("SetNextBehaviour", "A new set next behaviour module")]
        public SetNextBehaviour CreateSetNextBehaviour([LanvalioParameterDoc("type", "The type of output either on entry or on exit")] OutputType type)
        {
            // The pin is chosen the same way as in GetOutputs, so a node created for OnExit is
            // listed by GetOutputs(OnExit).
            Pin pin = (int)type == (int)OutputType.OnEntry ? OutputModule.OnEntryPin : OutputModule.OnExitPin;

            return SetNextBehaviour.Create(m_root, pin);
        }

        [LanvalioMethodDoc("CreateSetRegister", "Creates a new module for setting a register")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("SetRegister", "A new set register module")]
        public SetRegister CreateSetRegister([LanvalioParameterDoc("type", "The type of output either on entry or on exit")] OutputType type)
        {
            Pin pin = (int)type == (int)OutputType.OnEntry ? OutputModule.OnEntryPin : OutputModule.OnExitPin;
            // A new node is added on every call, and nothing checks for an existing set-register
            // node on the same pin.
            return SetRegister.Create(m_root, pin);
        }

        [LanvalioMethodDoc("CreateSpawnAction", "Creates a new module for spawning an action")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("SpawnAction", "A new spawn action module")]
        public SpawnAction CreateSpawnAction([LanvalioParameterDoc("type", "The type of output either on entry or on exit")] OutputType type)
        {
            Pin pin = (int)type == (int)OutputType.OnEntry ? OutputModule.OnEntryPin : OutputModule.OnExitPin;
            // The spawn-action node is attached to m_root on the chosen pin, like the other
            // Create* methods.
            return SpawnAction.Create(m_root, pin);
        }

        [LanvalioMethodDoc("CreateTriggerEvent", "Creates a new module for triggering and event")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("TriggerEvent", "A new trigger event module")]
        public TriggerEvent CreateTriggerEvent([LanvalioParameterDoc("type", "The type of output either on entry or on exit")] OutputType type)
        {
            Pin pin = (int)type == (int)OutputType.OnEntry ? OutputModule.OnEntryPin : OutputModule.OnExitPin;
            // The trigger-event node is attached to m_root on the chosen pin, like the other
            // Create* methods.
            return TriggerEvent.Create(m_root, pin);
        }

        #region Private/Internal variables
        /// <summary>
        /// This is the wrapped sub-circuit, and its connection list is what GetOutputs searches.
        /// </summary>
        private OutputSubCircuit m_module;
        /// <summary>
        /// This is the sub-circuit's inner output module, which owns OnEntryPin and OnExitPin and
        /// is the source of every created node.
        /// </summary>
        private OutputModule m_root;
        #endregion
    }
}
