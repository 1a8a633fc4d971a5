/*
 * Defines an output module that holds one event and names itself after it. RegisterType runs once
 * for the type and stores three things in the shared static Metadata class: the DomNodeType, the
 * input pin and the Event child's ChildInfo. The Event property and ChildInserting both need that
 * ChildInfo, so registration must come before any node is used. OnNodeSet hooks ChildInserting, so
 * each event placed in the Event slot renames the module through RepertoireEventTypeConverter, and
 * ForceRename repeats that for the event already stored. Validation reports a fatal message when
 * no event is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Controls.events;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Schema = Home.Editors.RepertoireEditor.Schema;
using Home.Plugin;
using Home.Object;



namespace Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events
{
	//-----------------------------------------------------------------------------

	public class TriggerEventModule : ModuleType, IValidatable
	{
		//-----------------------------------------------------------------------------

		public TriggerEventModule()
			: base(
				       elementTypeString:     "triggerEventType", 
			           defaultName:           "TriggerEvent", 
			           labelName:             "TriggerEvent", 
					   paletteCategory:       PaletteCategory.Output
	          )
		{}

		//-----------------------------------------------------------------------------

		protected override void OnNodeSet()
		{
			// Subscribing here sends every later insertion into this node through ChildInserting,
			// although only the Event slot is acted on.
			DomNode.ChildInserting += ChildInserting;

			base.OnNodeSet();
		}

		//-----------------------------------------------------------------------------

		private void ChildInserting(object sender, ChildEventArgs e)
		{
			// Reference comparison against the ChildInfo saved by RegisterType; inserts into any
			// other child slot leave the name unchanged.
			if (e.ChildInfo == Metadata.s_eventChild)
			{
				var theEvent = e.Child.As<EventType>();

				Rename(theEvent);
			}
		}

		//-----------------------------------------------------------------------------

		private void Rename(EventType theEvent)
		{
			// A null event, for example a child that did not adapt to EventType, leaves the
			// current Name as it is.
			if (theEvent != null)
			{
				var conv = new RepertoireEventTypeConverter();
				// The converter's string form of the event becomes the module name.
				var eventString = (string)conv.ConvertTo(theEvent, typeof(string));

				Name = eventString;
			}
		}

		//-----------------------------------------------------------------------------

		public void ForceRename()
		{
			// Re-derives the name from the event already in the slot, for cases where no insertion
			// happened; does nothing when the slot is empty or the child is not an EventType.
			if (Event != null && Event.Is<EventType>())
			{
				var theEvent = Event.As<EventType>();

				Rename(theEvent);
			}
		}

		//-----------------------------------------------------------------------------
		#region Attributes
		//-----------------------------------------------------------------------------

		public DomNode Event
		{
			get { return DomNode.GetChild(Metadata.s_eventChild); }
			set { DomNode.SetChild(Metadata.s_eventChild, value); }
		}

		//-----------------------------------------------------------------------------

		public static ElementType.Pin InPin
		{
			get { return Metadata.s_inPin; }
			set { Metadata.s_inPin = value; }
		}

		//-----------------------------------------------------------------------------
		#endregion

		public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
		{
			RegisterImage(global::Home.Editors.RepertoireEditor.Resources.OutputImage);

			// Prevent online renaming
			AllowRename = false;
				
			// Input pin with an empty name at index 0; it is kept in Metadata so the static InPin
			// property can return it, and that setter replaces it for every instance.
			Metadata.s_inPin = RegisterInputPin(string.Empty, new OutputPin(), 0, false, true);

			Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

			// The child is a single, non-list slot on the type returned by the base call, and
			// GetChildInfo fetches it back by the same name, so the two "Event" strings must stay
			// equal.
			Metadata.s_type.Define(new ChildInfo("Event", Schema.eventType.Type, false));
			Metadata.s_eventChild = Metadata.s_type.GetChildInfo("Event");


			var list = new List<PropertyDescriptor>();

			list.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, null, null));

			list.Add(CreateChildPropertyDescriptor("Event", Metadata.s_eventChild, "Details", "The Event to trigger", false, new RepertoireEventTypeEditor(), new RepertoireEventTypeConverter()));
			
			var props = new PropertyDescriptorCollection(list.ToArray());
			// The descriptor collection is stored as the type's tag: Name is bound to the module
			// label attribute, and Event is edited through RepertoireEventTypeEditor and shown
			// through its converter.
			Metadata.s_type.SetTag(props);

			return Metadata.s_type;
		}

		//-----------------------------------------------------------------------------
		#region IValidatable Members
		//-----------------------------------------------------------------------------

		PluginResult IValidatable.Validate()
		{
			// Explicit interface implementation, so this is reached only through IValidatable. The
			// result is never null, and a missing event adds one Fatal message tagged with this
			// module and its parent SubCircuit.
			var ret = new PluginResult();

			if (Event == null)
			{
				var m = new PluginMessage("Event attribute must not be null", PluginResult.PluginLevel.Fatal);
				m.SetTag<Module>(this);
				m.SetTag(GetParentAs<SubCircuit>());
				ret.Fatals.Add(m);
			}

			return ret;
		}

		//-----------------------------------------------------------------------------
		#endregion


		#region Nested type: Metadata
		//-----------------------------------------------------------------------------

		public static class Metadata
		{
			public static DomNodeType s_type;
			public static ElementType.Pin s_inPin;
			public static ChildInfo s_eventChild;
		}

		//-----------------------------------------------------------------------------
		#endregion
	}
}
