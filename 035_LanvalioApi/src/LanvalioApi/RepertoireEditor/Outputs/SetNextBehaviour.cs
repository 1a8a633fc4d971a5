/*
 * Wraps a set-next-behaviour output module of a repertoire circuit for scripting, holding the
 * chosen behaviour only as a string name. Create builds the module, adds it to the circuit that
 * holds the source module, wires the given output pin to the module's input pin and synchronizes
 * it. SetBehaviour writes a new string value node with the behaviour's name. GetBehaviour resolves
 * that name by searching the whole document for a behaviour sub-circuit of that name, and wraps
 * the first match together with its behaviour list. Both public methods call IsOperationValid
 * before doing anything else.
 */
using System;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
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
    [LanvalioClassDoc("SetNextBehaviour", "Set the next behaviour as part of an output")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioExample("Resources/Examples/output_example.py")]
    public class SetNextBehaviour : BaseOutput
    {
        /// <summary>
        /// Typed reference to the same module handed to the base constructor, kept so the Behaviour
        /// field can be read and written directly.
        /// </summary>
        private SetNextBehaviourModule m_module;

        internal SetNextBehaviour(SetNextBehaviourModule module)
            : base(module)
        {
            m_module = module;
        }

        /// <summary>
        /// The parent of module's DomNode must adapt to Circuit, because the new module is placed
        /// in that same circuit beside it.
        /// </summary>
        internal static SetNextBehaviour Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();
            SetNextBehaviourModule newModule = new DomNode(SetNextBehaviourModule.Metadata.s_type).As<SetNextBehaviourModule>();
            newModule.Name = "SetNextBehaviour";
            // The Id comes from UniqueNameHelper.Namer given the fixed name "SetNextBehaviour", so
            // modules of this kind share a Name and differ only by Id.
            newModule.Id = UniqueNameHelper.Namer.Name(newModule.Name);
            circuit.Modules.Add(newModule);

            // The connection runs from the caller's pin on the existing module to the input pin
            // named in this module's metadata.
            Connection newConnection = new DomNode(Schema.connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newModule;
            newConnection.InputPin = SetNextBehaviourModule.Metadata.s_inPin;
            circuit.Connections.Add(newConnection);

            // Synchronize runs only after both the module and its connection are in the circuit.
            newModule.Synchronize();
            return new SetNextBehaviour(newModule);
        }

        /// <summary>
        /// Get the behaviour that this ouput module references
        /// </summary>
        /// <returns> The behaviour that this module references </returns>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("GetBehaviour", "Get the behaviour that this ouput module references")]
        [return: LanvalioReturnValueDoc("Behaviour", "The behaviour that this module references")]
        public Behaviour GetBehaviour()
        {
            IsOperationValid();
            // With no module or no stored behaviour, the method returns null rather than throwing.
            if (m_module != null && m_module.Behaviour != null)
            {
                StringValueType nameValue = m_module.Behaviour.As<StringValueType>();
                // The search starts from the document root, so a behaviour anywhere in the
                // document can match, not only one in this circuit.
                DomNode n = m_module.DomNode.GetRoot();
                Document doc = n.As<Document>();

                // If several behaviour sub-circuits share the name, only the first returned is
                // used; an empty result falls through to null.
                Module[] modules = doc.GetModulesOfNameAndType(nameValue.Value, BehaviourSubCircuit.Metadata.s_type);
                if (modules.Length > 0)
                {
                    BehaviourSubCircuit subCircuit = modules[0].As<BehaviourSubCircuit>();
                    // The sub-circuit's parent is a sub-circuit whose Root adapts to the behaviour
                    // list, which the returned Behaviour needs alongside the sub-circuit.
                    SubCircuit parent = subCircuit.DomNode.Parent.As<SubCircuit>();
                    BehaviourListModule behaviourList = parent.Root.As<BehaviourListModule>();
                    return new Behaviour(behaviourList, subCircuit);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the behaviour
        /// </summary>
        /// <param name="behaviour"> A behaviour that will be triggered next </param>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("SetBehaviour", "Sets the behaviour")]
        public void SetBehaviour([LanvalioParameterDoc("behaviour", "A behaviour that will be triggered next")] Behaviour behaviour)
        {
            IsOperationValid();
            CheckCompatibleWith(behaviour);
            // Each call creates a new string value node that replaces the previous one; a null
            // behaviour is stored as an empty name instead of clearing the field.
            StringValueType newBehaviourName = (new DomNode(Schema.stringValueType.Type)).As<StringValueType>();
            newBehaviourName.Value = (behaviour == null) ? string.Empty : behaviour.Name;
            m_module.Behaviour = newBehaviourName.DomNode;
        }
    }
}
