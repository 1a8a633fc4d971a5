/*
 * Wraps a trigger-event output module, which holds one event node together with the value it is
 * triggered with. Create adds the module to the source module's circuit and wires the given output
 * pin to the module's input pin. SetEvent asks the passed event to build an event node for the
 * owning object and value, stores that node on the module, then renames and synchronizes the
 * module. GetEvent wraps the stored event node again and reads its value back as a string. It
 * returns both as a tuple, or null when no event is stored.
 */
using System;
using IronPython.Runtime;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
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
    [LanvalioClassDoc("TriggerEvent", "Trigger an event as part of an output")]
    [LanvalioExample("Resources/Examples/output_example.py")]
    [LANVALIOLibrary("Repertoire")]
    public class TriggerEvent : BaseOutput
    {
        /// <summary>
        /// Typed reference to the module given to the base constructor, used to read and replace
        /// its Event node.
        /// </summary>
        private TriggerEventModule m_module;

        internal TriggerEvent(TriggerEventModule module) : base(module)
        {
            m_module = module;
        }

        /// <summary>
        /// Requires the parent of module's DomNode to be a Circuit; the new module gets an Id from
        /// UniqueNameHelper.Namer and is connected from the given pin to its metadata input pin.
        /// </summary>
        internal static TriggerEvent Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();
            TriggerEventModule newModule = new DomNode(TriggerEventModule.Metadata.s_type).As<TriggerEventModule>();
            newModule.Name = "TriggerEvent";
            newModule.Id = UniqueNameHelper.Namer.Name(newModule.Name);
            circuit.Modules.Add(newModule);

            Connection newConnection = new DomNode(Schema.connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newModule;
            newConnection.InputPin = TriggerEventModule.Metadata.s_inPin;
            circuit.Connections.Add(newConnection);

            newModule.Synchronize();
            return new TriggerEvent(newModule);
        }

        /// <summary>
        /// Set the event that is triggered by this output module
        /// </summary>
        /// <param name="repertoireEvent">The event to be triggered</param>
        /// <param name="value">The value of the event triggered</param>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("SetEvent", "Set the event that is triggered by this output module")]
        public void SetEvent([LanvalioParameterDoc("repertoireEvent", "The event to be triggered")] RepertoireEvent repertoireEvent, [LanvalioParameterDoc("value", "The value of the event triggered")] string value)
        {
            IsOperationValid();
            // Any missing argument or module throws NullReferenceException before the stored event
            // is touched; an empty string is accepted as a value.
            if (repertoireEvent == null || value == null || m_module == null)
            {
                throw new NullReferenceException();
            }

            // The event wrapper builds the event node itself from the owning object and the string
            // value; this method only stores the result.
            EventType newEvent = repertoireEvent.GetData(GetObject(), value);
            m_module.Event = newEvent.As<DomNode>();
            // Rename and synchronize run after the new event node is in place.
            m_module.ForceRename();
            m_module.Synchronize();
        }

        /// <summary>
        /// Get the event that is triggered by this output module
        /// </summary>
        /// <returns>A tuple containing the event and the value</returns>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("GetEvent", "Get the event that is triggered by this output module")]
        [return: LanvalioReturnValueDoc("PythonTuple", "A tuple containing the event and the value")]
        public PythonTuple GetEvent()
        {
            IsOperationValid();
            // No module or no stored event returns null instead of a tuple.
            if (m_module != null && m_module.Event != null)
            {
                EventType eventType = m_module.Event.As<EventType>();
                // A new RepertoireEvent wrapper is created on each call around the stored node.
                RepertoireEvent repertoireEvent = new RepertoireEvent(eventType);

                // The value stays an empty string when the event has no value node or one that
                // does not adapt to RepertoireValueType.
                string value = string.Empty;
                if (eventType.Value != null && eventType.Value.Is<RepertoireValueType>())
                {
                    value = repertoireEvent.GetValue(eventType.Value.As<RepertoireValueType>());
                }
                // Item 0 is the event wrapper and item 1 is the value string.
                return new PythonTuple(new object[] { repertoireEvent, value });
            }
            return null;
        }
    }
}
