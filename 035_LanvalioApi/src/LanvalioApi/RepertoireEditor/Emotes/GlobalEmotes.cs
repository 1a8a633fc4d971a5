/*
 * Wraps the global emotes sub-circuit for scripts and exposes its three fixed emote contexts:
 * standing idle, sitting idle and sitting on the floor. Create adds a new node to the parent
 * module's circuit and connects the given pin to the node's InPin, in the same way as the other
 * emote wrappers. Each context property calls IsOperationValid and then wraps the matching
 * sub-circuit in a new EmoteContext.
 */
using System;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LANVALIOLibrary("Repertoire")]
    [LanvalioAuthor("script_author@studio.example")]
    [LanvalioClassDoc("GlobalEmotes", "Global emotes are emotes that are available in every region.")]
    [LanvalioExample("Resources/Examples/global_emote_example.py")]
    [LanvalioVersion("1.65")]
    [LanvalioAccess(LanvalioAccessType.ReadOnly)]
    public class GlobalEmotes : BaseModule
    {
        private GlobalEmotesSubCircuit m_module;

        internal GlobalEmotes(GlobalEmotesSubCircuit module)
            : base(module)
        {
            m_module = module;
        }

        /// <summary>
        /// An empty or null name throws before the circuit changes. Otherwise the node is given an
        /// Id from the shared namer, named, added, wired and synchronized, in that order.
        /// </summary>
        internal static GlobalEmotes Create(Module module, ElementType.Pin pin, String name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            GlobalEmotesSubCircuit newNode = new DomNode(GlobalEmotesSubCircuit.Metadata.s_type).As<GlobalEmotesSubCircuit>();
            newNode.Id = UniqueNameHelper.Namer.Name(name);
            newNode.Name = name;

            circuit.Modules.Add(newNode);

            Connection newConnection = new DomNode(connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newNode;
            // The connection runs from the parent module's chosen output pin into this node's
            // InPin.
            newConnection.InputPin = GlobalEmotesSubCircuit.InPin;

            circuit.Connections.Add(newConnection);

            // Called only after both the node and its connection are in the circuit.
            newNode.Synchronize();

            return new GlobalEmotes(newNode);
        }

        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioPropertyDoc("StandIdle", "The standidle emote context")]
        public EmoteContext StandIdle
        {
            get 
            { 
                IsOperationValid();
                // A new wrapper is built on every read, so two reads give different objects over
                // the same sub-circuit.
                return new EmoteContext(m_module.GetStandIdleModule());
            }
        }

        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioPropertyDoc("SitIdle", "The sitidle emote context")]
        public EmoteContext SitIdle
        {
            get 
            { 
                IsOperationValid();
                return new EmoteContext(m_module.GetSitIdleModule());
            }
        }

        [LanvalioPropertyDoc("SitOnFloor", "The sitonfloor emote context")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        public EmoteContext SitOnFloor
        {
            get 
            { 
                IsOperationValid();
                return new EmoteContext(m_module.GetSitOnFloorModule());
            }
        }
    }
}
