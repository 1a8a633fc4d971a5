/*
 * Wraps a mood emote node; the class adds no public members of its own beyond what BaseModule
 * gives. Create checks the name and adds a new mood emote node to the circuit that holds the
 * parent module. It then connects the parent's given output pin to the node's InPin and calls
 * Synchronize.
 */
using System;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LanvalioVersion("1.70")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioClassDoc("MoodEmote","")]
    [LanvalioAccess(LanvalioAccessType.None)]
    [LanvalioAuthor("script_author@studio.example")]
    [LanvalioExample("Resources/Examples/global_emote_example.py")]
    public class MoodEmote : BaseModule
    {
        private MoodEmoteModule m_module;

        internal MoodEmote(MoodEmoteModule module)
            : base(module)
        {
            m_module = module;
        }

        internal static MoodEmote Create(Module module, ElementType.Pin pin, String name)
        {
            // An empty or null name throws before anything is added, leaving the circuit
            // unchanged.
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            MoodEmoteModule newNode = new DomNode(MoodEmoteModule.Metadata.s_type).As<MoodEmoteModule>();
            newNode.Name = name;
            // Name keeps the caller's text; Id is produced from it by the shared namer.
            newNode.Id = UniqueNameHelper.Namer.Name(name);

            circuit.Modules.Add(newNode);

            Connection newConnection = new DomNode(connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newNode;
            // The input pin is the mood emote module's own InPin.
            newConnection.InputPin = MoodEmoteModule.InPin;

            circuit.Connections.Add(newConnection);

            // Runs only once the node and its connection are both in the circuit.
            newNode.Synchronize();

            return new MoodEmote(newNode);
        }
    }
}
