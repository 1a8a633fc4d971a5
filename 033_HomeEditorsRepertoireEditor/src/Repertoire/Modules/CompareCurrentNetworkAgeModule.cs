/*
 * Defines a logic module that holds one numeric comparison, exposes an output value pin, and names
 * itself after the comparison. RegisterType runs once for the type and fills the shared static
 * Metadata with the output pin, the DomNodeType and the Comparison child's ChildInfo; the
 * Comparison property reads the child through that ChildInfo. OnNodeSet hooks ChildInserting,
 * which passes every inserted child to Rename, and ForceRename renames from the comparison already
 * present. Validate returns null when a comparison exists and an Error-level result when it is
 * missing.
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
using CompareType = Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes.CompareType;



namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
	//-----------------------------------------------------------------------------

	public class CompareCurrentNetworkAgeModule : ModuleType, IValidatable
	{
		//-----------------------------------------------------------------------------

		public CompareCurrentNetworkAgeModule()
			: base(
				       elementTypeString:     "compareCurrentNetworkAgeType", 
			           defaultName:           "CompareCurrentNetworkAge", 
			           labelName:             "CompareCurrentNetworkAge", 
					   paletteCategory:       PaletteCategory.Logic
	          )
		{}

		//-----------------------------------------------------------------------------

		protected override void OnNodeSet()
		{
			// After this, each child inserted into the node reaches ChildInserting.
			DomNode.ChildInserting += ChildInserting;

			base.OnNodeSet();
		}

		//-----------------------------------------------------------------------------

		private void ChildInserting(object sender, ChildEventArgs e)
		{
			// There is no slot or type check here: every inserted child is adapted to CompareType,
			// and Rename ignores it when the adaptation yields null.
			var comparison = e.Child.As<CompareType>();

			Rename(comparison);
		}

		//-----------------------------------------------------------------------------

		private void Rename(CompareType comparison)
		{
			if (comparison != null)
			{
				var conv = new RepertoireValueTypeConverter();
				// The comparison value is rendered by the shared value converter before being
				// joined with the operator.
				var valueString = (string)conv.ConvertTo(comparison.Value, typeof(string));

				// Example: a Type that prints as Greater with value text 30 gives the name
				// "Greater 30".
				var name = string.Format("{0} {1}", comparison.Type, valueString);
				Name = name;
			}
		}

		//-----------------------------------------------------------------------------

		public void ForceRename()
		{
			// Renames from the stored comparison only when the slot is filled and the child adapts
			// to CompareType.
			if (Comparison != null && Comparison.Is<CompareType>())
			{
				var comparison = Comparison.As<CompareType>();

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
			// Output pin with an empty name at index 0, kept in Metadata for the static ValuePin
			// property; setting that property changes it for every instance.
			Metadata.s_valuePin = RegisterOutputPin(string.Empty, new ValuePin(), 0);

			// Prevent online renaming
			AllowRename = false;

			RegisterImage(global::Home.Editors.RepertoireEditor.Resources.ComparisonImage);

			Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

			// A single Comparison slot is defined on the type the base returned, and its ChildInfo
			// is fetched back by the same name.
			Metadata.s_type.Define(new ChildInfo("Comparison", Schema.comparisonType.Type, false));
			Metadata.s_comparisonChild = Metadata.s_type.GetChildInfo("Comparison");


			// Only integer and number value types are handed to the comparison editor with
			// m_config.
			var paramTypes = new List<DomNodeType>();
			paramTypes.Add( Schema.intValueType.Type );
			paramTypes.Add( Schema.numberValueType.Type );

			var list = new List<PropertyDescriptor>();

			list.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, null, null));

			list.Add(CreateChildPropertyDescriptor("Comparison", Metadata.s_comparisonChild, "Details", "Comparison", false, new GenericCompareTypeEditor(m_config, paramTypes), new CompareTypeConverter()));

			var props = new PropertyDescriptorCollection(list.ToArray());
			// The descriptor collection is attached as the type's tag, holding Name bound to the
			// label attribute and Comparison with its editor and converter.
			Metadata.s_type.SetTag(props);

			return Metadata.s_type;
		}

		//-----------------------------------------------------------------------------
		#region IValidatable Members
		//-----------------------------------------------------------------------------

		public PluginResult Validate()
		{
			// Stays null when the module is valid. A missing comparison yields one Error message
			// tagged with the parent SubCircuit.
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
