/*
 * Defines an output module that holds one value naming the action or actions to spawn, as either a
 * single string or a string selection, and names itself after them. RegisterType fills the shared
 * static Metadata with the input pin, the DomNodeType and the Value child's ChildInfo;
 * ChildInserting, the Value property and Validate all depend on that ChildInfo. Inserting a value
 * into the Value slot renames the module to "Spawn " followed by the value text. Validation takes
 * every action name from the value and reports each one as fatal if no ActionModule node in the
 * same document has that name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Schema = Home.Editors.RepertoireEditor.Schema;
using Home.Plugin;
using Home.Object;



namespace Home.Editors.RepertoireEditor.Repertoire.Modules.Events
{
	//-----------------------------------------------------------------------------

	public class SpawnActionModule : ModuleType, IValidatable
	{
		//-----------------------------------------------------------------------------

		public SpawnActionModule()
			: base(
				       elementTypeString:     "spawnActionType", 
			           defaultName:           "SpawnAction", 
			           labelName:             "SpawnAction", 
					   paletteCategory:       PaletteCategory.Output
	          )
		{}

		//-----------------------------------------------------------------------------

		protected override void OnNodeSet()
		{
			// Subscribing routes each later child insertion on this node through ChildInserting.
			DomNode.ChildInserting += ChildInserting;

			base.OnNodeSet();
		}

		//-----------------------------------------------------------------------------

		private void ChildInserting(object sender, ChildEventArgs e)
		{
			// Only the Value slot is handled. The two type tests are separate ifs, not else-if, so
			// a child that adapts to both types is renamed twice, and the selection form is the
			// name that remains.
			if (e.ChildInfo == Metadata.s_valueChild)
			{
				if (e.Child.Is<StringValueType>())
				{
					var val = e.Child.As<StringValueType>();

					if (val != null)
					{
						Rename(val);
					}
				}
				if (e.Child.Is<StringSelectionValueType>())
				{
					var val = e.Child.As<StringSelectionValueType>();

					if (val != null)
					{
						Rename(val);
					}
				}
			}
		}

		//-----------------------------------------------------------------------------

		private void Rename(StringValueType val)
		{
			if (val != null)
			{
				// Example: a value of Jump gives "Spawn Jump".
				Name = string.Format("Spawn {0}", val.Value);
			}
		}

		//-----------------------------------------------------------------------------

		private void Rename(StringSelectionValueType val)
		{
			if (val != null)
			{
				// Entries are joined with commas and no spaces, so a selection of Jump and Roll
				// gives "Spawn Jump,Roll".
				Name = string.Format("Spawn {0}", string.Join(",", val.Value));
			}
		}

		//-----------------------------------------------------------------------------

		private void ForceRename()
		{
			// Private here; it renames from the stored value using the same two-test order as
			// ChildInserting, so the selection form wins if both tests match.
			if (Value != null)
			{
				if (Value.Is<StringValueType>())
				{
					Rename(Value.As<StringValueType>());
				}
				if (Value.Is<StringSelectionValueType>())
				{
					Rename(Value.As<StringSelectionValueType>());
				}
			}
		}

		//-----------------------------------------------------------------------------
		#region Attributes
		//-----------------------------------------------------------------------------

		public DomNode Value
		{
			get { return DomNode.GetChild(Metadata.s_valueChild); }
			set { DomNode.SetChild(Metadata.s_valueChild, value); }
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
			// Input pin with an empty name at index 0, stored in Metadata behind the static InPin
			// property that all instances share.
			Metadata.s_inPin = RegisterInputPin(string.Empty, new OutputPin(), 0, false, true);

			// Prevent online renaming
			AllowRename = false;

			RegisterImage(global::Home.Editors.RepertoireEditor.Resources.OutputImage);

			Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

			// A single Value slot typed to the general repertoire value type, so both string and
			// string-selection values fit; its ChildInfo is read back by the same name.
			Metadata.s_type.Define(new ChildInfo(
				name: "Value",
				type: Schema.repertoireValueType.Type,
				isList: false
			));
			Metadata.s_valueChild = Metadata.s_type.GetChildInfo("Value");

			var list = new List<PropertyDescriptor>();

			list.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, null, null));

			// Value is edited through SpawnActionTypeEditor and shown through
			// RepertoireValueTypeConverter; both descriptors are set as the type's tag below.
			list.Add(CreateChildPropertyDescriptor("Value", Metadata.s_valueChild, "Details", "The Action or list of possible Actions to be used", false, new SpawnActionTypeEditor(), new RepertoireValueTypeConverter()));
			
			var props = new PropertyDescriptorCollection(list.ToArray());
			Metadata.s_type.SetTag(props);

			return Metadata.s_type;
		}

		//-----------------------------------------------------------------------------
		#region IValidatable Members
		//-----------------------------------------------------------------------------

		PluginResult IValidatable.Validate()
		{
			// Explicit interface implementation that never returns null; each problem found is
			// added as a Fatal message tagged with this module and its parent SubCircuit.
			var ret = new PluginResult();

			if (Value == null)
			{
				var m = new PluginMessage("Value attribute must not be null", PluginResult.PluginLevel.Fatal);
				m.SetTag<Module>(this);
				m.SetTag(GetParentAs<SubCircuit>());
				ret.Fatals.Add(m);
			}
			else
			{
				// The document is found from the tree root; when the root does not adapt to
				// Document, action names are not checked at all.
				var root = DomNode.GetRoot();
				var doc = root.As<Document>();

				if (doc != null)
				{
					// The allowed set is the names of every ActionModule node in this document.
					var availableActions = new List<string>(doc.NodeNamesOfType(ActionModule.Metadata.s_type));

					var actions = new List<string>();

					if (Value.Is<StringSelectionValueType>())
					{
						var val = Value.As<StringSelectionValueType>();
						// A selection contributes all its entries, and a plain string contributes
						// one.
						actions.AddRange(val.Value);
					}
					if (Value.Is<StringValueType>())
					{
						var val = Value.As<StringValueType>();

						actions.Add(val.Value);
					}

					foreach (var action in actions)
					{
						// List.IndexOf uses default string equality, so names must match exactly,
						// including case; an action that is listed twice and missing produces two
						// messages.
						if (availableActions.IndexOf(action) < 0)
						{
							var m = new PluginMessage(string.Format("Action attribute must be a valid selection. Could not find Action '{0}'", action), PluginResult.PluginLevel.Fatal);
							m.SetTag<Module>(this);
							m.SetTag(GetParentAs<SubCircuit>());
							ret.Fatals.Add(m);
						}
					}
				}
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
			public static ChildInfo s_valueChild;
			public static ElementType.Pin s_inPin;
		}

		//-----------------------------------------------------------------------------
		#endregion
	}
}
