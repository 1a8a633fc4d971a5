/*
 * Wraps a regional emotes sub-circuit: a set of emote contexts tied to one region string. Create
 * builds and wires the node in the same way as the other emote wrappers. Region reads or writes
 * the region on the node. The three context properties return new EmoteContext wrappers over the
 * node's standing idle, sitting idle and sitting on floor sub-circuits. Every public member calls
 * IsOperationValid first.
 */
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Object;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;
using System;
using System.Collections.Generic;
namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LanvalioClassDoc("RegionalEmotes", "Determines which region these emotes will be used")]
    [LanvalioExample("Resources/Examples/regional_emote_example.py")]
    [LanvalioAuthor("script_author@studio.example")]
    [LanvalioVersion("1.65")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioAccess(LanvalioAccessType.ReadOnly)]
    public class RegionalEmotes : BaseModule
    {
        private RegionalEmotesSubCircuit m_module;

        internal RegionalEmotes(RegionalEmotesSubCircuit module)
            : base(module)
        {
            m_module = module;
        }

        internal static RegionalEmotes Create(Module module, ElementType.Pin pin, String name)
        {
            // An empty or null name throws before the circuit is touched.
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            RegionalEmotesSubCircuit newNode = new DomNode(RegionalEmotesSubCircuit.Metadata.s_type).As<RegionalEmotesSubCircuit>();
            // Id comes from the shared namer, and Name keeps the caller's text unchanged.
            newNode.Id = UniqueNameHelper.Namer.Name(name);
            newNode.Name = name;

            circuit.Modules.Add(newNode);

            Connection newConnection = new DomNode(connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newNode;
            newConnection.InputPin = RegionalEmotesSubCircuit.InPin;

            circuit.Connections.Add(newConnection);

            // Called once the node and its incoming connection are both in the circuit.
            newNode.Synchronize();

            return new RegionalEmotes(newNode);
        }

        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioRemark(RemarkSeverity.Notice, "Regions = \"en-GB\",\"fr-FR\",\"de-DE\",\"it-IT\",\"es-ES\",\"ja-JP\",\"ko-KR\",\"en-SG\",\"zh-HK\",\"zh-TW\",\"en-US\"")]
        [LanvalioVersion("1.65")]
        [LanvalioPropertyDoc("Region", "The region that these emotes will be for")]
        public string Region
        {
            get
            {
                IsOperationValid();
                // Returned as stored, with no check against the supported list.
                return m_module.Region;
            }
            set
            {
                IsOperationValid();
                // The supported languages are copied into a list only to use its Contains. That
                // method compares strings exactly, so a value that differs only in letter case is
                // rejected.
                var regions = new List<string>(ObjectManager.SupportedLanguages);
                if (!regions.Contains(value))
                {
                    // The message quotes the rejected value and every supported one. For example,
                    // with a list of en-GB and fr-FR and a value of xx, it reads "xx" is not a
                    // supported region, supported regions = "en-GB","fr-FR".
                    throw new Exception(String.Format("\"{0}\" is not a supported region, supported regions = \"{1}\"",value,String.Join("\",\"", ObjectManager.SupportedLanguages)));
                }

                // Written only after the check passes, so a rejected value leaves the old region
                // in place.
                m_module.Region = value;
            }
        }

        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioVersion("1.65")]
        [LanvalioPropertyDoc("StandIdle", "The standidle emote context")]
        public EmoteContext StandIdle
        {
            get
            {
                IsOperationValid();
                // Each read builds a new EmoteContext over the same sub-circuit.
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

        [LanvalioAccess(LanvalioAccessType.ReadOnly)]
        [LanvalioPropertyDoc("SitOnFloor", "The sitonfloor emote context")]
        [LanvalioVersion("1.65")]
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
