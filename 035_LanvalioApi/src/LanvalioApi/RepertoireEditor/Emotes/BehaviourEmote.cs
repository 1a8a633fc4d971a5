/*
 * Wraps a behaviour emote node of the repertoire graph for scripts and links it to a behaviour by
 * name. Create builds the node, puts it in the circuit that holds the parent module, and wires the
 * parent's given output pin to the node's input pin. SetBehaviour stores only the behaviour's name
 * in the node's Resource. GetBehaviour later turns that name back into a behaviour by searching
 * the whole document.
 */
using System;
using System.ComponentModel.Composition;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LanvalioExample("Resources/Examples/global_emote_example.py")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("script_author@studio.example")]
    [LanvalioClassDoc("BehaviourEmote", "An emote to trigger a behaviour")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioAccess(LanvalioAccessType.ReadOnly)]
    public class BehaviourEmote : BaseModule
    {
        /// <summary>
        /// The wrapped node; SetBehaviour and GetBehaviour read and write its Resource string.
        /// </summary>
        private BehaviourEmoteModule m_module;

        internal BehaviourEmote(BehaviourEmoteModule module)
            : base(module)
        {
            m_module = module;
        }

        internal static BehaviourEmote Create(Module module, ElementType.Pin pin, String name)
        {
            // An empty or null name throws before the graph is touched, so no half-built node or
            // connection is left behind.
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            // The new node goes into the same circuit as the module it hangs off, taken from that
            // module's parent DOM node.
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            BehaviourEmoteModule newNode = new DomNode(BehaviourEmoteModule.Metadata.s_type).As<BehaviourEmoteModule>();
            newNode.Name = name;
            // Name keeps the caller's text, while Id is produced from it by the shared namer.
            newNode.Id = UniqueNameHelper.Namer.Name(name);

            circuit.Modules.Add(newNode);

            Connection newConnection = new DomNode(connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newNode;
            newConnection.InputPin = BehaviourEmoteModule.InPin;

            circuit.Connections.Add(newConnection);

            // Called only once the node and its incoming connection are both in the circuit.
            newNode.Synchronize();

            return new BehaviourEmote(newNode);
        }

        [LanvalioMethodDoc("SetBehaviour", "Sets the behaviour associated with this emote")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        public void SetBehaviour([LanvalioParameterDoc("behaviour", "The behaviour to associate with this emote")]Behaviour behaviour)
        {
            IsOperationValid();

            if (behaviour == null)
            {
                throw new NullReferenceException();
            }

            // Runs before the assignment, so if it throws, Resource keeps its previous value.
            CheckCompatibleWith(behaviour);
            m_module.Resource = behaviour.Name;

        }

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@studio.example")]
        [LanvalioMethodDoc("GetBehaviour", "Gets the behaviour associated with this emote")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [return: LanvalioReturnValueDoc("GetBehaviour", "The behaviour associated with this emote")]
        public Behaviour GetBehaviour()
        {
            IsOperationValid();

            // An empty or null Resource means no behaviour is set, and the method returns null.
            if (!String.IsNullOrEmpty(m_module.Resource))
            {
                Document root = m_module.DomNode.GetRoot().As<Document>();

                // this should only ever be one but doesn't matter if there
                // are many
                Module[] modules = root.GetModulesOfNameAndType(m_module.Resource, BehaviourSubCircuit.Metadata.s_type);

                // With no match, control falls through to return null.
                if (modules.Length > 0)
                {
                    BehaviourSubCircuit subCircuit = modules[0].As<BehaviourSubCircuit>();
                    // The behaviour's list module is reached by walking up from the matched node
                    // to its parent SubCircuit and taking that sub-circuit's Root.
                    SubCircuit sc = subCircuit.DomNode.Parent.As<SubCircuit>();
                    BehaviourListModule bsm = sc.Root.As<BehaviourListModule>();
                    return new Behaviour(bsm, subCircuit);
                }

            }
            return null;

        }

    }
}
