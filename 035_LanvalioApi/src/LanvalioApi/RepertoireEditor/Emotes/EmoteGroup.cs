/*
 * Exposes one emote group sub-circuit to scripts: creating it under a parent module, and listing
 * or adding the action and behaviour emotes that hang off it. All emotes of a group connect from
 * the same OutPin of the group's root module, which is cached at construction. The two getters
 * scan that pin's outbound connections, and each keeps only its own node type. The create methods
 * hand the root and OutPin to ActionEmote.Create or BehaviourEmote.Create, so a new emote appears
 * in the matching getter's result. Each public member calls IsOperationValid first.
 */
using System;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LanvalioVersion("1.65")]
    [LanvalioClassDoc("EmoteGroup", "Group emotes into sub-menus")]
    [LanvalioAuthor("script_author@studio.example")]
    [LanvalioExample("Resources/Examples/global_emote_example.py")]
    [LanvalioAccess(LanvalioAccessType.ReadOnly)]
    [LANVALIOLibrary("Repertoire")]
    public class EmoteGroup : BaseModule
    {
        private EmoteGroupSubCircuit m_module;
        /// <summary>
        /// Root module inside the group's sub-circuit; its OutPin is the shared source of every
        /// emote connection.
        /// </summary>
        private EmoteGroupModule m_root;

        internal EmoteGroup(EmoteGroupSubCircuit module)
            : base(module)
        {
            m_module = module;
            m_root = m_module.GetEmoteGroupModule();
        }

        /// <summary>
        /// Builds in a fixed order: check the name, add the node to the parent's circuit, add the
        /// connection from the given pin to the node's InPin, then Synchronize.
        /// </summary>
        internal static EmoteGroup Create(Module module, ElementType.Pin pin, String name)
        {
            // Throwing here, before any DOM change, leaves the circuit untouched for an empty or
            // null name.
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            EmoteGroupSubCircuit newNode = new DomNode(EmoteGroupSubCircuit.Metadata.s_type).As<EmoteGroupSubCircuit>();
            newNode.Name = name;
            // Name keeps the caller's text; Id is produced from it by the shared namer.
            newNode.Id = UniqueNameHelper.Namer.Name(name);

            circuit.Modules.Add(newNode);

            Connection newConnection = new DomNode(connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newNode;
            newConnection.InputPin = EmoteGroupSubCircuit.InPin;

            circuit.Connections.Add(newConnection);

            newNode.Synchronize();

            return new EmoteGroup(newNode);
        }

        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("GetActionEmotes", "Gets a list of all of the associated action emotes")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioAuthor("script_author@studio.example")]
        [return: LanvalioReturnValueDoc("List<ActionEmote>", "A list of all of the associated action emotes")]
        public List<ActionEmote> GetActionEmotes()
        {
            IsOperationValid();

            var circuit = m_module.GetSubCircuit();
            // Action and behaviour emotes share this pin, so the type filter below decides which
            // ones are returned.
            var outConnections = ConnectionListHelper.GetOutBoundConnectionsFor(m_root, EmoteGroupModule.OutPin, circuit.Connections);

            var emotes = new List<ActionEmote>();

            foreach (var outConnection in outConnections)
            {
           
                // Behaviour emotes and any other node types on the pin are skipped; with no
                // matches the result is an empty list.
                if (outConnection.InputModule.Is<ActionEmoteModule>())
                {
                    emotes.Add(new ActionEmote(outConnection.InputModule.As<ActionEmoteModule>()));
                }
            }
            return emotes;
        }

        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("CreateActionEmote", "Creates a new action emote")]
        [LanvalioAuthor("script_author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [return: LanvalioReturnValueDoc("ActionEmote", "A new action emote")]
        public ActionEmote CreateActionEmote([LanvalioParameterDoc("emoteName", "the name of the new action emote")]String emoteName)
        {
            IsOperationValid();
            // The new emote is wired to the same OutPin that GetActionEmotes scans.
            return ActionEmote.Create(m_root, EmoteGroupModule.OutPin, emoteName);
        }

        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@studio.example")]
        [LanvalioMethodDoc("GetBehaviourEmotes", "Gets all of the associated behaviour emotes")]
        [return: LanvalioReturnValueDoc("List<BehaviourEmote>", "A list of all of the associated behaviour emotes")]
        public List<BehaviourEmote> GetBehaviourEmotes()
        {
            IsOperationValid();

            var circuit = m_module.GetSubCircuit();
            var outConnections = ConnectionListHelper.GetOutBoundConnectionsFor(m_root, EmoteGroupModule.OutPin, circuit.Connections);

            var emotes = new List<BehaviourEmote>();

            foreach (var outConnection in outConnections)
            {

                // The same scan as GetActionEmotes, keeping BehaviourEmoteModule targets instead.
                if (outConnection.InputModule.Is<BehaviourEmoteModule>())
                {
                    emotes.Add(new BehaviourEmote(outConnection.InputModule.As<BehaviourEmoteModule>()));
                }
            }
            return emotes;
        }

        [LanvalioAuthor("script_author@studio.example")]
        [LanvalioMethodDoc("CreateBehaviourEmote", "Creates a new behaviour emote")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioVersion("1.65")]
        [return: LanvalioReturnValueDoc("BehaviourEmote", "A new behaviour emote")]
        public BehaviourEmote CreateBehaviourEmote([LanvalioParameterDoc("emoteName", "the name of the new behaviour emote")]String emoteName)
        {
            IsOperationValid();
            // An empty or null name makes BehaviourEmote.Create throw before anything is added.
            return BehaviourEmote.Create(m_root, EmoteGroupModule.OutPin, emoteName);
        }
    }
}
