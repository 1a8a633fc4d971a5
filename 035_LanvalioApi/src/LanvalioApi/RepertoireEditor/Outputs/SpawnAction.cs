/*
 * Wraps a spawn-action output module, which names an action for scripts to set and read. Create
 * places the module in the circuit that holds the source module and connects the given pin to the
 * module's input pin. SetAction stores the action's name as a new string value node in the
 * module's Value field. GetAction finds an action sub-circuit with that name anywhere in the
 * document and pairs the first match with its action list. The link between module and action is
 * held only as that name.
 */
using System;
using Home.Editors.RepertoireEditor;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;
using Schema = Home.Editors.RepertoireEditor.Schema;

namespace LanvalioApi.RepertoireEditor.Outputs
{
    [LanvalioVersion("1.70")]
    [LanvalioAuthor("author@lanvalio.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioClassDoc("SpawnAction", "Spawn an action as part of an output")]
    [LanvalioExample("Resources/Examples/output_example.py")]
    [LANVALIOLibrary("Repertoire")]
    public class SpawnAction : BaseOutput
    {
        /// <summary>
        /// Typed reference to the module given to the base constructor, used to read and replace
        /// its Value node.
        /// </summary>
        private SpawnActionModule m_module;

        internal SpawnAction(SpawnActionModule module) : base(module)
        {
            m_module = module;
        }

        /// <summary>
        /// The parent of module's DomNode must adapt to Circuit; the new module and its connection
        /// are both added to that circuit.
        /// </summary>
        internal static SpawnAction Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();
            SpawnActionModule newModule = new DomNode(SpawnActionModule.Metadata.s_type).As<SpawnActionModule>();
            newModule.Name = "SpawnAction";
            // The Id comes from UniqueNameHelper.Namer given the fixed name "SpawnAction".
            newModule.Id = UniqueNameHelper.Namer.Name(newModule.Name);
            circuit.Modules.Add(newModule);

            Connection newConnection = new DomNode(Schema.connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newModule;
            newConnection.InputPin = SpawnActionModule.Metadata.s_inPin;
            circuit.Connections.Add(newConnection);

            // Synchronize runs once the module and its incoming connection are both in the
            // circuit.
            newModule.Synchronize();
            return new SpawnAction(newModule);
        }

        /// <summary>
        /// Get the action that this output module spawns
        /// </summary>
        /// <returns>The action that is spawned as part of this output module</returns>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("GetAction", "Get the action that this output module spawns")]
        [return: LanvalioReturnValueDoc("Action", "The action that is spawned as part of this output module")]
        public Action GetAction()
        {
            IsOperationValid();
            // An unset Value gives null; a stored empty name still goes through the lookup below.
            if (m_module.Value != null)
            {
                StringValueType nameValue = m_module.Value.As<StringValueType>();
                // The lookup runs from the document root, so actions outside this circuit can
                // match.
                DomNode n = m_module.DomNode.GetRoot();
                Document doc = n.As<Document>();

                // Only the first action sub-circuit with the stored name is used; no match gives
                // null.
                Module[] modules = doc.GetModulesOfNameAndType(nameValue.Value, ActionSubCircuit.Metadata.s_type);
                if (modules.Length > 0)
                {
                    ActionSubCircuit subCircuit = modules[0].As<ActionSubCircuit>();
                    // The action list is taken from the Root of the sub-circuit's parent, and the
                    // returned Action needs both it and the sub-circuit.
                    SubCircuit parent = subCircuit.DomNode.Parent.As<SubCircuit>();
                    ActionListModule actionList = parent.Root.As<ActionListModule>();
                    return new Action(actionList, subCircuit);
                }
            }
            return null;
        }

        /// <summary>
        /// Set the action that will be spawned as part of this output module
        /// </summary>
        /// <param name="action">The action to be spawned</param>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("SetAction", "Set the action that will be spawned as part of this output module")]
        public void SetAction([LanvalioParameterDoc("action", "The action to be spawned")] Action action)
        {
            IsOperationValid();
            CheckCompatibleWith(action);
            StringValueType newActionName = (new DomNode(Schema.stringValueType.Type)).As<StringValueType>();
            // A null action is stored as an empty name in a new value node rather than leaving
            // Value unset.
            newActionName.Value = (action == null) ? string.Empty : action.Name;
            m_module.Value = newActionName.DomNode;
        }
    }
}
