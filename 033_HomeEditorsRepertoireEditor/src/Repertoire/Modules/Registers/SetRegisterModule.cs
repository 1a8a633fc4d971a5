/*
 * Defines an output module that sets one register to a value and names itself "register = value".
 * RegisterType fills the shared static Metadata with the input pin, the DomNodeType and the
 * Register child's ChildInfo. ChildInserting renames the module whenever a child goes into the
 * Register slot, and ForceRename repeats this for the current child. Both go through Rename, which
 * shows an enum member name instead of a number for registers that declare a UIType. Validate
 * reports a fatal message when no register is set and an error when the register's name is not
 * among the registers known for the document's object definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Home.Object;



namespace Home.Editors.RepertoireEditor.Repertoire.Modules.Registers
{
	//-----------------------------------------------------------------------------

	public class SetRegisterModule : ModuleType, IValidatable
	{
		//-----------------------------------------------------------------------------

		public SetRegisterModule()
			: base(
				       elementTypeString:     "setRegisterType", 
			           defaultName:           "SetRegister", 
			           labelName:             "SetRegister", 
					   paletteCategory:       PaletteCategory.Output
	          )
		{}

		//-----------------------------------------------------------------------------

		protected override void OnNodeSet()
		{
			// From here on, every insertion into this node reaches ChildInserting.
			DomNode.ChildInserting += ChildInserting;

			base.OnNodeSet();
		}

		//-----------------------------------------------------------------------------

		private void ChildInserting(object sender, ChildEventArgs e)
		{
			// Only the Register slot is handled; a child that does not adapt to RegisterType
			// reaches Rename as null and is ignored there.
			if (e.ChildInfo == Metadata.s_registerChild)
			{
				var register = e.Child.As<RegisterType>();

				Rename(register);
			}
		}

		//-----------------------------------------------------------------------------

		private void Rename(RegisterType register)
		{
			if (register != null)
			{
				var v_conv = new RepertoireValueTypeConverter();
				// The value and the register are turned into text by separate converters, and the
				// register text also serves as the key for the register lookup below.
				var v_valueString = (string)v_conv.ConvertTo(register.Value, typeof(string));

				var r_conv = new RegisterTypeConverter();
				var r_registerString = (string)r_conv.ConvertTo(register, typeof(string));

				// The lookup passes null instead of an object definition, so enum names are shown
				// only for registers that GetAllRegisters returns for null.
				var registers = RegisterHelper.GetAllRegisters(null);
				if (registers.ContainsKey(r_registerString) &&
					registers[r_registerString].UIType != null &&
					register.Value != null && register.Value.Is<IntValueType>())
				{
					// With a UIType and an int value, the number is replaced by the name of the
					// UIType member with that value. For example, a value of 2 shows the name of
					// the member valued 2. If no member has that value, Enum.GetName returns null
					// and the name ends after "= ".
					v_valueString = Enum.GetName(registers[r_registerString].UIType, register.Value.As<IntValueType>().Value);
				}

				Name = string.Format("{0} = {1}", r_registerString, v_valueString);
			}
		}

		//-----------------------------------------------------------------------------

		public void ForceRename()
		{
			// Renames from the register already stored, but only when the slot is filled and the
			// child adapts to RegisterType.
			if (Register != null && Register.Is<RegisterType>())
			{
				var register = Register.As<RegisterType>();

				Rename(register);
			}
		}

		//-----------------------------------------------------------------------------
		#region Attributes
		//-----------------------------------------------------------------------------

		public DomNode Register
		{
			get { return DomNode.GetChild(Metadata.s_registerChild); }
			set { DomNode.SetChild(Metadata.s_registerChild, value); }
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
			// Input pin with an empty name at index 0, kept in Metadata for the static InPin
			// property shared by all instances.
			Metadata.s_inPin = RegisterInputPin(string.Empty, new OutputPin(), 0, false, true);

			// Prevent online renaming
			AllowRename = false;

			RegisterImage(global::Home.Editors.RepertoireEditor.Resources.OutputImage);

			Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

			// Defines a single, non-list Register slot and fetches its ChildInfo back by the same
			// name.
			Metadata.s_type.Define(new ChildInfo("Register", Schema.registerType.Type, false));
			Metadata.s_registerChild = Metadata.s_type.GetChildInfo("Register");


			var list = new List<PropertyDescriptor>();

			list.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, null, null));

			// The descriptors are set as the type's tag: Name is bound to the label attribute, and
			// Register is edited by SetRegisterTypeEditor and shown through RegisterTypeConverter.
			list.Add(CreateChildPropertyDescriptor("Register", Metadata.s_registerChild, "Details", "The Register to set", false, new SetRegisterTypeEditor(), new RegisterTypeConverter()));

			var props = new PropertyDescriptorCollection(list.ToArray());
			Metadata.s_type.SetTag(props);

			return Metadata.s_type;
		}

		//-----------------------------------------------------------------------------
		#region IValidatable Members
		//-----------------------------------------------------------------------------

		PluginResult IValidatable.Validate()
		{
			// Explicit interface implementation with a non-null result. A missing register adds a
			// Fatal message tagged with this module and its parent SubCircuit.
			var ret = new PluginResult();

			if (Register == null)
			{
				var m = new PluginMessage("Register attribute must not be null", PluginResult.PluginLevel.Fatal);
				m.SetTag<Module>(this);
				m.SetTag(GetParentAs<SubCircuit>());
				ret.Fatals.Add(m);
			}
			else
			{
				var register = Register.As<RegisterType>();

				var root = DomNode.GetRoot();
				var doc = root.As<Document>();

				// The object definition comes from the document's provider when one exists;
				// otherwise null is passed, the same argument Rename uses.
				var objDef = doc.DocumentProvider != null ? doc.DocumentProvider.ObjectDef : null;

				var registers = RegisterHelper.GetAllRegisters(objDef);

				// This check keys on register.Name, while Rename keys on the converter's string. A
				// miss adds an Error-level message tagged only with the parent SubCircuit.
				if (!registers.ContainsKey((register.Name)))
				{
					var m = new PluginMessage(string.Format("Register {0} does not exist", register.Name), PluginResult.PluginLevel.Error);
					m.SetTag(DomNode.Parent.As<SubCircuit>());
					ret.Error(m);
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
			public static ChildInfo s_registerChild;
			public static ElementType.Pin s_inPin;
		}

		//-----------------------------------------------------------------------------
		#endregion
	}
}
