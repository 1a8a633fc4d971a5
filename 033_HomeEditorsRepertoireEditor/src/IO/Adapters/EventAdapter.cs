/*
 * Maps between runtime events and EventType DOM nodes. Import records only the event's name and
 * full type name. Export does not rebuild an event from those fields; it looks the name up in the
 * RepertoireConfig registry and returns the registered RepertoireEvent, so only registered events
 * can be exported.
 */
using Belravel.Atf;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire;
using System.Collections.Generic;
using System;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Object;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class EventAdapter
    {
        public static EventType Import(IObjectDef objectDef, Event runtimeEvent)
        {
            // Creates a new eventType node that is returned to the caller; TypeName holds
            // runtimeEvent.Type.FullName.
            EventType circuitEvent = new Belravel.Atf.Dom.DomNode(Schema.eventType.Type).As<EventType>();
            circuitEvent.Name = runtimeEvent.Name;
            circuitEvent.TypeName = runtimeEvent.Type.FullName;
            return circuitEvent;
        }

        public static RepertoireEvent Export(EventType circuitEvent)
        {
            Belravel.Atf.Dom.DomNode circuitDocument = circuitEvent.DomNode.GetRoot();
            Document typed = circuitDocument.As<Document>();

            // Events that are not registered cannot be exported
            RepertoireConfig repertoireConfig = RepertoireConfig.GetInstance();
            Dictionary<string, RepertoireEvent> dict = repertoireConfig.GetEvents();
            // The lookup is by Name, while the exception message reports TypeName. An unknown name
            // throws rather than returning null.
            if (!dict.ContainsKey(circuitEvent.Name))
            {
                throw new Exception("Unregistered event "+ circuitEvent.TypeName + " unable to convert");
            }
            else
            {
                return dict[circuitEvent.Name];
            }
        }
    }
}
