/*
 * Defines a logic module that holds one comparison, exposes an output value pin, and names itself
 * after the comparison. RegisterType runs once for the type and fills the shared static Metadata:
 * the output pin, the DomNodeType and the Comparison child's ChildInfo, which the Comparison
 * property relies on. OnNodeSet hooks ChildInserting, so inserting a CompareType child renames the
 * module to its operator and value text, and ForceRename does the same for the child already
 * present. The comparison editor is offered only string and string-selection value types. Validate
 * returns null when a comparison is set and an Error-level result when it is not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Controls.Comparisons;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Schema = Home.Editors.RepertoireEditor.Schema;
using Home.Plugin;
using Home.Object;
using SchemaCustom = Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;



namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
	//-----------------------------------------------------------------------------

	public class CompareCurrentBehaviourModule : ModuleType, IValidatable
	{
		//-----------------------------------------------------------------------------

		public CompareCurrentBehaviourModule()
			: base(
				       elementTypeString:     "compareCurrentBehaviourType", 
			           defaultName:           "CompareCurrentBehaviour", 
			           labelName:             "CompareCurrentBehaviour", 
					   paletteCategory:       PaletteCategory.Logic
	          )
		{}

		//-----------------------------------------------------------------------------

		protected override void OnNodeSet()
		{
			// Hooking here means each child inserted into this node is passed to ChildInserting
			// from now on.
			DomNode.ChildInserting += ChildInserting;

			base.OnNodeSet();
		}

		//-----------------------------------------------------------------------------

		private void ChildInserting(object sender, ChildEventArgs e)
		{
			// Filters on the child's type rather than the slot it goes into, so any inserted child
			// that adapts to CompareType renames the module.
			if (e.Child != null && e.Child.Is<SchemaCustom.CompareType>())
			{
				var comparison = e.Child.As<SchemaCustom.CompareType>();

				Rename(comparison);
			}
		}

		//-----------------------------------------------------------------------------

		private void Rename(SchemaCustom.CompareType comparison)
		{
			if (comparison != null)
			{
				var conv = new RepertoireValueTypeConverter();
				// The comparison's value is turned into text by the shared value converter.
				var valueString = (string)conv.ConvertTo(comparison.Value, typeof(string));

				// Example: a comparison whose Type prints as Equal, with value text Idle, gives
				// the name "Equal Idle".
				var name = string.Format("{0} {1}", comparison.Type, valueString);
				Name = name;
			}
		}

		//-----------------------------------------------------------------------------

		public void ForceRename()
		{
			// Re-derives the name from the comparison already stored; does nothing when the slot
			// is empty or the child does not adapt to CompareType.
			if (Comparison != null && Comparison.Is<SchemaCustom.CompareType>())
			{
				var comparison = Comparison.As<SchemaCustom.CompareType>();

				Rename(comparison);
			}
		}

		//-----------------------------------------------------------------------------
		#region Attributes
		//-----------------------------------------------------------------------------

		public DomNode Comparison
		{
			get { return DomNode.GetChild(Metadata.s_comparisonChild); }
			set { DomNode.SetChild(Metadata.s_comparisonChild, value); }
		}

		//-----------------------------------------------------------------------------

		public static ElementType.Pin ValuePin
		{
			get { return Metadata.s_valuePin; }
			set { Metadata.s_valuePin = value; }
		}

		//-----------------------------------------------------------------------------
		#endregion

		public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
		{
			// Output pin with an empty name at index 0, saved in Metadata and returned by the
			// static ValuePin property; that setter changes it for every instance.
			Metadata.s_valuePin = RegisterOutputPin(string.Empty, new ValuePin(), 0);

			// Prevent online renaming
			AllowRename = false;

			RegisterImage(global::Home.Editors.RepertoireEditor.Resources.ComparisonImage);

			Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

			// Defines a single, non-list Comparison slot; GetChildInfo reads it back by the same
			// name, so both strings must match.
			Metadata.s_type.Define(new ChildInfo(
				name: "Comparison",
				type: Schema.comparisonType.Type,
				isList: false
			));
			Metadata.s_comparisonChild = Metadata.s_type.GetChildInfo("Comparison");


			// These two value types are passed, along with the inherited m_config, to
			// GenericCompareTypeEditor as the ones it works with.
			var paramTypes = new List<DomNodeType>();
			paramTypes.Add( Schema.stringValueType.Type );
			paramTypes.Add( Schema.stringSelectionValueType.Type );

			var list = new List<PropertyDescriptor>();

			list.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, null, null));

			list.Add(CreateChildPropertyDescriptor("Comparison", Metadata.s_comparisonChild, "Details", "Comparison", false, new GenericCompareTypeEditor(m_config, paramTypes), new CompareTypeConverter()));

			var props = new PropertyDescriptorCollection(list.ToArray());
			// The descriptors are stored as the type's tag: Name is bound to the label attribute,
			// and Comparison is edited by the generic compare editor and shown through
			// CompareTypeConverter.
			Metadata.s_type.SetTag(props);

			return Metadata.s_type;
		}

		//-----------------------------------------------------------------------------
		#region IValidatable Members
		//-----------------------------------------------------------------------------

		public PluginResult Validate()
		{
			// The result is created only on failure, so a valid module returns null and callers
			// must allow for that. The message is Error level and is tagged with the parent
			// SubCircuit only.
			PluginResult ret = null;

			if (Comparison == null)
			{
				ret = new PluginResult();
				var m = new PluginMessage("Comparison attribute is null", PluginResult.PluginLevel.Error);
				m.SetTag(DomNode.Parent.As<SubCircuit>());
				ret.Error(m);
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
			public static ChildInfo s_comparisonChild;
			public static ElementType.Pin s_valuePin;
		}

		//-----------------------------------------------------------------------------
		#endregion
	}
}
