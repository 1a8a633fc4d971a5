/*
 * Exposes one emote context sub-circuit to scripts, letting them list and add the emote groups
 * that hang off it. The constructor caches the context's root module. Its OutPin is both where
 * CreateEmoteGroup attaches new groups and where GetEmoteGroups looks for them. Each call builds
 * fresh wrapper objects over the same DOM nodes.
 */
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LanvalioExample("Resources/Examples/global_emote_example.py")]
    [LanvalioClassDoc("EmoteContext", "Group emotes into sub-menus")]
    [LanvalioRemark(RemarkSeverity.Notice, "The available emote contexts are specified by the client and may not be created, deleted or renamed.")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("script_author@studio.example")]
    [LanvalioAccess(LanvalioAccessType.ReadOnly)]
    [LANVALIOLibrary("Repertoire")]
    public class EmoteContext : BaseModule
    {
        private EmoteContextSubCircuit m_module;
        private EmoteContextModule m_root;

        internal EmoteContext(EmoteContextSubCircuit module)
            : base(module)
        {
            m_module = module;
            // Fetched once here; every later call reuses this root and its OutPin.
            m_root = m_module.GetEmoteContextModule();
        }

        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("CreateEmoteGroup", "Creates a new emote group")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioAuthor("script_author@studio.example")]
        [return: LanvalioReturnValueDoc("EmoteGroup", "A new emote group")]
        public EmoteGroup CreateEmoteGroup([LanvalioParameterDoc("groupName", "The name of the new emote group")]string groupName)
        {
            IsOperationValid();
            // Name checks, node creation and wiring all happen in EmoteGroup.Create; an empty or
            // null name throws there before anything is added.
            return EmoteGroup.Create(m_root, EmoteContextModule.OutPin, groupName);
        }

        [LanvalioMethodDoc("GetEmoteGroups", "Gets a list of the associated emote groups")]
        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script_author@studio.example")]
        [return: LanvalioReturnValueDoc("List<EmoteGroup>","A list of he associated emote groups")]
        public List<EmoteGroup> GetEmoteGroups()
        {
            IsOperationValid();

            var groups = new List<EmoteGroup>();

            var circuit= m_module.GetSubCircuit();
            // Only connections leaving the root's OutPin, taken from the sub-circuit's connection
            // list, are considered.
            var connections = ConnectionListHelper.GetOutBoundConnectionsFor(m_root, EmoteContextModule.OutPin, circuit.Connections);

            foreach (var connection in connections)
            {
                // Connections with no input module, or whose target is any other node type, are
                // skipped. The list can therefore be shorter than the connection count, and with
                // no groups it is empty, not null.
                if (connection.InputModule != null && connection.InputModule.Is<EmoteGroupSubCircuit>())
                {
                    var sub = connection.InputModule.As<EmoteGroupSubCircuit>();
                    groups.Add(new EmoteGroup(sub));
                }
            }

            return groups;
        }
    }
}
