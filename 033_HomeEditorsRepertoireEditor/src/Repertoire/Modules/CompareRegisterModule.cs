/*
 * Defines a logic palette module that holds one register comparison as a child node and exposes a
 * single value output pin. RegisterType fills the static Metadata that every instance shares, and
 * the Comparison property and the insert handler both read it, so RegisterType must run first.
 * When a comparison child is inserted, the module renames itself from that child's register,
 * comparison type and value. User renaming is switched off. Validate reports an error when the
 * comparison is missing or when its register is not among the document's registers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Controls.Comparisons;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class CompareRegisterModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Filled by RegisterType and shared by every instance; these stay null until that call has
        /// run.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ChildInfo s_compareRegisterChild;
            public static ElementType.Pin s_valuePin;
        }

        #region Ctors

        public CompareRegisterModule()
            : base("compareRegisterType", 
                   "CompareRegister",
                   "CompareRegister",
                   PaletteCategory.Logic)
        {
        }

        protected override void OnNodeSet()
        {
            // Hooked before the base call, so from here on every child inserted into this node
            // triggers a rename.
            DomNode.ChildInserting += new EventHandler<ChildEventArgs>(ChildInserting);
            base.OnNodeSet();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Adapts whatever child is being inserted without checking its ChildInfo; Rename does
        /// nothing when the adapted value is null.
        /// </summary>
        private void ChildInserting(object sender, ChildEventArgs e)
        {
            var comparechild = e.Child.As<CompareRegisterType>();
            Rename(comparechild);
        }

        #endregion

        #region Util Methods

        /// <summary>
        /// Builds the name as register, comparison type and value, separated by spaces. For an int
        /// value on a register whose UIType is set, the number is replaced by the enum member name.
        /// A value of 2 shows as the name of the member equal to 2; if no member matches,
        /// Enum.GetName gives null and the value slot is left blank.
        /// </summary>
        private void Rename(CompareRegisterType comparison)
        {
            if (comparison != null)
            {
                TypeConverter valueConverter = new RepertoireValueTypeConverter();
                string value = (string)valueConverter.ConvertTo(comparison.Value, typeof(string));

                TypeConverter registerConverter = new RegisterTypeConverter();
                string registerName = (string)registerConverter.ConvertTo(comparison.Register, typeof(string));

                // Passes null here, whereas Validate passes the document's object definition.
                var registers = RegisterHelper.GetAllRegisters(null);
                // All three must hold: the register is known, it has a UIType, and the value is an
                // int.
                if (registers.ContainsKey(registerName) && 
                    registers[registerName].UIType != null &&
                    comparison.Value.Is<IntValueType>())
                {
                    int val = comparison.Value.As<IntValueType>().Value;
                    value = Enum.GetName(registers[registerName].UIType, val);
                }

                Name = string.Format("{0} {1} {2}", registerName, 
                         comparison.ComparisonType, value);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Rebuilds the name from the current Comparison child without an insert; nothing happens
        /// when there is no child or the type check fails.
        /// </summary>
        public void ForceRename()
        {
            if (Comparison != null && Comparison.Is<Custom.Repertoire.SchemaTypes.CompareType>())
            {
                var comparison = Comparison.As<Custom.Repertoire.SchemaTypes.CompareRegisterType>();
                Rename(comparison);
            }
        }

        public DomNode Comparison
        {
            // Uses the ChildInfo cached by RegisterType, so that call must have run first.
            get { return DomNode.GetChild(Metadata.s_compareRegisterChild); }
            set { DomNode.SetChild(Metadata.s_compareRegisterChild, value); }
        }

        public static ElementType.Pin ValuePin
        {
            get { return Metadata.s_valuePin; }
            set { Metadata.s_valuePin = value; }
        }

        #endregion

        #region Base Class Methods

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Pin, image and rename flag are set before base.RegisterType; renaming is disabled
            // because Rename derives Name.
            Metadata.s_valuePin = RegisterOutputPin(string.Empty, new ValuePin(), 0);
            AllowRename = false;
            RegisterImage(Resources.ComparisonImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // The child is defined on the type the base call returned and then looked up again by
            // the same name to cache its ChildInfo.
            Metadata.s_type.Define(new ChildInfo("Comparison", Schema.compareRegisterType.Type, false));

            Metadata.s_compareRegisterChild = Metadata.s_type.GetChildInfo("Comparison");

            // Descriptors for the Name attribute and the Comparison child are attached to the type
            // as its tag; the child descriptor has its own editor and converter.
            var descriptors = new List<PropertyDescriptor>();
            descriptors.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true,
                                                              null, null));
            descriptors.Add(CreateChildPropertyDescriptor("Comparison", Metadata.s_compareRegisterChild, "Details", "Comparison", false,
                                                          new CompareRegisterTypeEditor(), new CompareRegisterTypeConverter()));

            var descriptorCollection = new PropertyDescriptorCollection(descriptors.ToArray());
            Metadata.s_type.SetTag(descriptorCollection);

            return Metadata.s_type;
        }

        /// <summary>
        /// Always returns a result object; a missing Comparison and an unknown register are both
        /// reported at Error level, tagged with the parent SubCircuit.
        /// </summary>
        public PluginResult Validate()
        {
            var result = new PluginResult();

            if (Comparison == null)
            {
                var error = new PluginMessage("Comparison attribute is null", PluginResult.PluginLevel.Error);
                error.SetTag<SubCircuit>(DomNode.Parent.As<SubCircuit>());
                result.Error(error);
            }
            else
            {
                var comparison = Comparison.As<CompareRegisterType>();
                var reg = comparison.Register;
                var root = DomNode.GetRoot();
                var document = root.As<Document>();
                // Documents without a provider fall back to a null object definition.
                var objectDef = (document.DocumentProvider != null) ? document.DocumentProvider.ObjectDef : null;
                var registers = RegisterHelper.GetAllRegisters(objectDef);
                if (!registers.ContainsKey(reg.Name))
                {
                    var level = PluginResult.PluginLevel.Error;
                    var error = new PluginMessage(string.Format("Register {0} does not exist", reg.Name), level);
                    error.SetTag<SubCircuit>(DomNode.Parent.As<SubCircuit>());
                    result.Error(error);
                }
            }
            return result;    
        }

        #endregion
    }
}
